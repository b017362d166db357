/*
 * Runs a corner minimap: a prefab with its own camera, placed high at (150, 700, 150), with its
 * viewport placed near the top-right corner. Update moves the camera and the occluder horizontally
 * to follow role 1, and skips this while a movie plays. Hide and Show switch the whole prefab, and
 * MinMapEz reads map.active to decide which one to call.
 */
using UnityEngine;

public class MinMap : GUIBase
{
    public GameObject map;
    private GameObject _minMapTop;
    private static GameObject mapCasing;
    private static GameObject car;
    private static GameObject occluder;
    private static GameObject role;

    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        GameObject resMap;
        resMap = (GameObject)ResourceLoader.Load("EZGUI/Map/MinMap", typeof(GameObject));
        map = Instantiate(resMap, new Vector3(150, 700, 150), Quaternion.identity) as GameObject;

        car = map.transform.FindChild("camera").gameObject;
        occluder = map.transform.FindChild("occluder").gameObject;
        // The viewport x is 0.78 plus a tenth of the aspect ratio's excess over 1.33, so 4:3 gives
        // 0.78 and 16:9 gives about 0.825.
        car.GetComponent<Camera>().rect = new Rect(0.78f + ((float)Screen.width / (float)Screen.height - 1.33f) / 10, 0.783f, 0.21f, 0.21f);
        SetParentEx(map);

        return true;
    }

    void Update()
    {
        Player role   = (Player)SceneManager.RoleMan.GetRole(1);
        if (role != null && !MovieManager.MovieMag.IsPlaying())
        {
            // Only x and z follow the role, so the camera and the occluder keep their own heights.
            occluder.transform.position = new Vector3(role.GetPos().x, map.transform.position.y, role.GetPos().z);
            car.transform.position = new Vector3(role.GetPos().x, car.transform.position.y, role.GetPos().z);
        }
    }

    public void AdjustPosition()
    {
        car.GetComponent<Camera>().rect = new Rect(0.78f + ((float)Screen.width / (float)Screen.height - 1.33f) / 10, 0.783f, 0.21f, 0.21f);

    }

    public override void Hide()
    {
        // The recursive toggle only runs when the state actually changes.
        if (map.active)
        {
            map.SetActiveRecursively(false);
        }
    }
    public override void Show()
    {
        if (!map.active)
        {
            map.SetActiveRecursively(true);
        }
    }
}
