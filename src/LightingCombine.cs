/*
 * Points every child Lighting at this component's StartTrans and EndTrans each frame, so moving
 * the pair retargets the whole set.
 */
using UnityEngine;

[AddComponentMenu(" 特效/闪电链集合")]
public class LightingCombine : MonoBehaviour
{
    public Transform StartTrans;
    public Transform EndTrans;
    Lighting[] lighting;

    // Use this for initialization
    void Start()
    {
        // Children are found once; lines that later destroy themselves are skipped by the null
        // check.
        lighting = GetComponentsInChildren<Lighting>();
    }

    // Update is called once per frame
    void Update()
    {
        if (lighting != null)
        {
            for (int i = 0; i < lighting.Length; ++i)
            {
                if (lighting[i] != null)
                {
                    lighting[i].StartTrans = StartTrans;
                    lighting[i].EndTrans = EndTrans;
                }
            }
        }
    }
}
