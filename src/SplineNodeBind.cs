/*
 * Lets a spline node pick up the SplineController on its parent object when the component is reset
 * in the editor.
 */
using UnityEngine;

public class SplineNodeBind : MonoBehaviour
{
    public SplineController controller;
    private void Reset()
    {
        if (!Application.isEditor) return;
        this.controller = transform.parent.GetComponent<SplineController>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
