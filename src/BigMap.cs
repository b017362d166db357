/*
 * Builds a large map panel from a prefab, keeps it parked far off-screen while hidden, and binds
 * the M key to open and close it. The panel's world y position is the open/closed state: -1000
 * means hidden, and any other value means open. Opening reloads the current scene's map textures
 * and refetches the player. Update then places and rotates the player marker every frame while
 * _bShow is set. The close button and the M key both close the panel and hide the cursor.
 */
using UnityEngine;

public class BigMap : GUIBase
{
    #region 宣告
    public const string KEY_MAP = "EZGUI/Map/BigMap";
    public const string KEY_IMAGE = "Back/MapBack/Map";
    public const string KEY_IMAGE_BACK = "Back/MapBack";
    public const string KEY_CLOSE = "Back/Close";
    public const string KEY_PALYER = "Back/MapBack/Map/Player";
    public const string KEY_TARGET = "Back/MapBack/Map/Target";
    public const string KEY_PROP = "Back/MapBack/Map/Prop";
    public const string KEY_BOSS = "Back/MapBack/Map/Boss";
    public const string KEY_WEAPON = "Back/MapBack/Map/Weapon";
    public const string KEY_SAVE = "Back/MapBack/Map/Save";
    public const string IMAGEPATH = "EZGUI/Main/Target_Trans";
    public const string KEY_MAP_IMAGE = "Back/MapBack/Map";

    /// <summary>
    /// Root instance of the map prefab; every child lookup in Init is relative to it, and its
    /// position also serves as the visibility state read by Call.
    /// </summary>
    private GameObject _bigMap;

    private GameObject _bigBack;
    private UIButton _bigMinMap;

    private UIButton _mapClose;

    private GameObject _mapImageBack;
    private GameObject _mapImage;
    public SpriteText _mapName;
    private MeshRenderer _mapRender;
    private MeshRenderer _mapBackRender;
    private GameObject _planeLeft;

    public GameObject _playerPos;

    public GameObject _savePos;
    public GameObject _propPos;
    public GameObject _bossPos;
    public GameObject _targetPos;
    public GameObject _weaponPos;

    /// <summary>
    /// World extent mapped onto the map image; Update overwrites both with 500 on every frame it
    /// runs.
    /// </summary>
    private float _fMapWeight;
    private float _fMapHeight;

    private Player _player;

    /// <summary>
    /// True only while the map is open with a real map texture; it gates the marker update in
    /// Update.
    /// </summary>
    private bool _bShow;
    #endregion

    #region 回側
    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        GameObject resGameObject;
        resGameObject = (GameObject)ResourceLoader.Load(KEY_MAP, typeof(GameObject));
        _bigMap = Instantiate(resGameObject, Vector3.zero, Quaternion.identity) as GameObject;

        _bigBack = _bigMap.transform.FindChild("Back").gameObject;
        _mapImage = _bigMap.transform.FindChild(KEY_IMAGE).gameObject;
        _mapRender = _mapImage.transform.GetComponent<MeshRenderer>();
        // Both quads start with the same texture, and Call replaces them with the scene's map
        // images each time the map opens.
        _mapRender.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
        _mapImageBack = _bigMap.transform.FindChild(KEY_IMAGE_BACK).gameObject;
        _mapBackRender = _mapImageBack.transform.GetComponent<MeshRenderer>();
        _mapBackRender.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        _mapClose = _bigMap.transform.FindChild(KEY_CLOSE).GetComponent<UIButton>();
        if (EZGUIManager._aMap != null)
        {
            _mapClose.soundOnClick = EZGUIManager._aMap;
        }
        _mapClose.AddInputDelegate(OnCallClose);

        // The map image is read as a UIButton so that its width and height give the map size used
        // for marker placement in Update.
        _bigMinMap = _bigMap.transform.FindChild(KEY_IMAGE).GetComponent<UIButton>();
        _playerPos = _bigMap.transform.FindChild(KEY_PALYER).gameObject;
        _savePos = _bigMap.transform.FindChild(KEY_SAVE).gameObject;
        _propPos = _bigMap.transform.FindChild(KEY_PROP).gameObject;
        _bossPos = _bigMap.transform.FindChild(KEY_BOSS).gameObject;
        _targetPos = _bigMap.transform.FindChild(KEY_TARGET).gameObject;
        _weaponPos = _bigMap.transform.FindChild(KEY_WEAPON).gameObject;

        SetParentEx(_bigMap);

        // Hiding here sets y to -1000, so the first M press takes the opening branch of Call.
        Hide();
        KeyManager.addUIKey(KeyCode.M, Call);

        MenuGUI("BigMap", _bigMap);

        _bShow = false;
        
        return true;
    }
    #endregion 回側

    #region 事件
    /// <summary>
    /// 回呼關閉地圖事件
    /// </summary>
    private void OnCallClose(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT inputEvent = pt.evt;
        switch (inputEvent)
        {
            // Only a release closes the map; press and other pointer events are ignored.
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                MouseManager.ShowCursor(false);
                Hide();
                break;
        }
    }

    /// <summary>
    /// 按下M鍵呼叫
    /// </summary>
    void Call()
    {
        // Outside the named scene and the level map0010, the key does nothing at all, not even the
        // sound.
        if (SceneManager.scenenInfo.mapName != "黄枫谷" && Application.loadedLevelName != "map0010")
        {
            return;
        }

        EZGUIManager.SetSoundEx(5013, EZGUIManager._aMap);
        // The exact comparison works because Hide always writes -1000. Closing is delayed 0.2
        // seconds through TimeOutManager, while the cursor is hidden at once.
        if (_bigMap.transform.position.y != -1000)
        {
            MouseManager.ShowCursor(false);
            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, new Callback(Hide));
        }
        else
        {
            Show();
            MouseManager.ShowCursor(true);
            
            _mapRender.material.mainTexture = (Texture)ResourceLoader.Load(SceneManager.scenenInfo.mapPath, typeof(Texture));
            _mapBackRender.material.mainTexture = (Texture)ResourceLoader.Load(SceneManager.scenenInfo.mapBackPath, typeof(Texture));
                        
            // A scene whose map path is the AlphaTrans texture has no real map, so marker tracking
            // stays off and the marker is moved out to z 100.
            if (SceneManager.scenenInfo.mapPath != "EZGUI/Main/AlphaTrans")
            {
                _bShow = true;
            }
            else
            {
                _bShow = false;
                _playerPos.transform.position = new Vector3(0, 0, 100);
            }
        }
    }
    #endregion 事件

    #region 邏輯
    void Update()
    {
        if (_player != null && _bShow)
        {
            if (_playerPos == null)
            {
                _playerPos = _bigMap.transform.FindChild(KEY_PALYER).gameObject;
            }

            if (_playerPos != null)
            {
                _fMapHeight = 500;
                _fMapWeight = 500;

                // World x from 0 to 500 maps onto -width/2 to +width/2; with a width of 400, x =
                // 250 gives 200 - 200 = 0, the centre, and x = 0 gives -200, the left edge.
                float width = _player.GetPos().x / _fMapWeight * _bigMinMap.width;
                width = width - _bigMinMap.width / 2;

                float height = _player.GetPos().z / _fMapHeight * _bigMinMap.height;
                height = height - _bigMinMap.height / 2;

                // The z of -0.3 keeps the marker off the map quad's plane.
                _playerPos.transform.localPosition = new Vector3(width, height, -0.3f);
                // World yaw becomes a screen-plane z rotation of 180 minus yaw; yaw 0 gives 180
                // and yaw 90 gives 90.
                Vector3 angle = new Vector3(0, 0, 180 - _player.GetTrans().rotation.eulerAngles.y);
                _playerPos.transform.rotation = Quaternion.Euler(angle);
            }
        }
    }

    public void AdjustPosition()
    {
        _bigMap.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0, 0);
        // After anchoring to the middle of the main layer, the panel is shifted 0.7 along -z.
        _bigMap.transform.position = new Vector3(_bigMap.transform.position.x, _bigMap.transform.position.y, _bigMap.transform.position.z - 0.7f);
    }

    public override void Hide()
    {
        _bigMap.transform.position = new Vector3(1000, -1000, 2000);
        _bShow = false;
    }


    public override void Show()
    {

        // The player is looked up on every Show, so Update follows whichever id is current when
        // the map opens.
        _player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);

        AdjustPosition();

        if (_player == null)
        {
            _player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        }

    }
    #endregion 邏輯
}
