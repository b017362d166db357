using UnityEngine;

/// <summary>
/// This has no behaviour and only serves as a scene component.
/// </summary>
public class StageGateSelectManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
