/*
 * Once start is set, calls Play for the named clip on the legacy animation component every frame,
 * and logs trans's position whenever timecount reaches deltaTime.
 */
using UnityEngine;

public class AttackAnimationComponent : MonoBehaviour
{
    public string name;
    public Transform trans;
    public bool start;
    float deltaTime;
    float timecount;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!start)
            return;
        animation.Play(name);
        timecount += Time.deltaTime;
        if (timecount >= deltaTime)
        {
            timecount = 0;
            UnityEngine.Debug.Log(trans.position + ".......................................................");
        }

    }
}
