/*
 * Builds the header bar above the minimap from a prefab. It holds a button that toggles the MinMap
 * GUI through EZGUIManager and a label with the current scene's map name. The header places itself
 * from the size of its MapTop button, and it refreshes the name on each Show, so a scene change
 * shows up the next time it appears.
 */
using UnityEngine;

public class MinMapEz : GUIBase
{
    public const string KEY_SCALE_BUTTON = "MapTop/MapButton";
    public const string KEY_MAP_NAME = "MapTop/MapName";
    private GameObject _minMapTop;
    private UIButton _scale;
    public SpriteText _mapName;

    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        GameObject resMiniMapTtop;
        resMiniMapTtop = (GameObject)ResourceLoader.Load("EZGUI/Map/MapTop", typeof(GameObject));
        _minMapTop = Instantiate(resMiniMapTtop, Vector3.zero, Quaternion.identity) as GameObject;
        _scale = _minMapTop.transform.FindChild(KEY_SCALE_BUTTON).GetComponent<UIButton>();
        _scale.AddInputDelegate(OnCallBackScale);
        _mapName = _minMapTop.transform.FindChild(KEY_MAP_NAME).GetComponent<SpriteText>();
        _mapName.Text = SceneManager.scenenInfo.mapName;
        SetParentEx(_minMapTop);

        AdjustPosition();
        return true;
    }

    private void OnCallBackScale(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT inputEvent = pt.evt;
        switch (inputEvent)
        {
            // Only a release toggles the minimap.
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    // The choice is read from MinMap's own map.active, so the button always does
                    // the opposite of the minimap's current state, whoever changed it last.
                    if (Singleton<EZGUIManager>.GetInstance().GetGUI<MinMap>().map.active)
                    {
                        Singleton<EZGUIManager>.GetInstance().GetGUI("MinMap").Hide();
                    }
                    else
                    {
                        Singleton<EZGUIManager>.GetInstance().GetGUI("MinMap").Show();
                    }
                }
                break;
        }

    }
    public void AdjustPosition()
    {
        // The MapTop button's width and height are used as the offset from the right-side anchor.
        float x = _minMapTop.transform.FindChild("MapTop").GetComponent<UIButton>().width;
        float y = _minMapTop.transform.FindChild("MapTop").GetComponent<UIButton>().height;
        _minMapTop.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_RIGHT, x, y);
        // Fixed offsets of -0.7 on x and +9.381383 on y are applied after the anchored layout.
        _minMapTop.transform.position = new Vector3(_minMapTop.transform.position.x - 0.7f, _minMapTop.transform.position.y + 9.381383f, _minMapTop.transform.position.z);
    }

    public override void Hide()
    {
        if (_minMapTop.active)
        {
            _minMapTop.SetActiveRecursively(false);
        }
    }
    public override void Show()
    {
        if (!_minMapTop.active)
        {
            _minMapTop.SetActiveRecursively(true);
        }
        // The name is rewritten on every Show, not only in Init, so it tracks the current scene.
        _mapName.Text = SceneManager.scenenInfo.mapName;
    }
}
