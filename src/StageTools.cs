using UnityEngine;

/// <summary>
/// Holds a GUID generated from the inspector context menu.
/// </summary>
public class StageTools : MonoBehaviour
{
	public string GUID;

    [ContextMenu("生成随机GUID")]
    void CreateGUID()
    {
        GUID = System.Guid.NewGuid().ToString();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
