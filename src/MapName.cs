/*
 * Shows an area-name image banner after a set delay and hides it six seconds after it appears.
 * UpdateImage sets the texture and the delay, Show starts the delay clock, and Update does the
 * actual reveal. The two flags make a two-stage timer: _bStart waits for the reveal, then _bOnce
 * waits for the hide.
 */
using UnityEngine;

public class MapName : GUIBase
{
    public const string KEY_MAP = "EZGUI/Map/MapName";
    public const string KEY_NAME = "Name";
    public const string IMAGEPATH = "EZGUI/Main/Target_Trans";
    private GameObject _mapName;
    private UIButton _nameButton;
    private UIBistateInteractivePanel _namePlane;
    private MeshRenderer _nameRender;

    /// <summary>
    /// GameTime at which the banner was revealed; the six-second hide countdown starts from it.
    /// </summary>
    private float _fTime;

    private float _fStartTime;
    private float _fDelTime;

    private bool _bOnce;
    private bool _bStart;

    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        GameObject resGameObject;
        resGameObject = (GameObject)ResourceLoader.Load(KEY_MAP, typeof(GameObject));
        _mapName = Instantiate(resGameObject, Vector3.zero, Quaternion.identity) as GameObject;

        _namePlane = _mapName.transform.GetComponent<UIBistateInteractivePanel>();
        _nameButton = _mapName.transform.FindChild(KEY_NAME).GetComponent<UIButton>();

        _nameRender = _mapName.transform.FindChild(KEY_NAME).GetComponent<MeshRenderer>();
        _nameRender.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
        SetParentEx(_mapName);


        AdjustPosition();

        return true;
    }

    public void AdjustPosition()
    {
        // Works out to aspect × (height + 5) − width/2; at 1920×1080 with a button 40 high and 100
        // wide, that is 45 × 1.78 − 50 ≈ 30.
        float x = ((float)Screen.width / (float)Screen.height * ((_nameButton.height / 2 + 5 + _nameButton.height / 2) * 2) / 2) - _nameButton.width / 2;

        _mapName.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_RIGHT, x, -(_nameButton.height / 2 + 5));
        _mapName.transform.position = new Vector3(_mapName.transform.position.x, _mapName.transform.position.y + 5, _mapName.transform.position.z - 0.7f);
    }

    /// <summary>
    /// The delay only applies to a Show that comes afterwards, because Show records the start time
    /// and Update compares against this value.
    /// </summary>
    public void UpdateImage(string path, float del)
    {
        _nameRender.material.mainTexture = (Texture)ResourceLoader.Load(path, typeof(Texture));
        _fDelTime = del;
    }

    public override void Hide()
    {
        _namePlane.Hide();
        _bOnce = false;
    }

    public override void Show()
    {
        _fStartTime = GameTime.time;
        _bStart = true;
    }

    void Update()
    {
        if (_bOnce)
        {
            // The banner stays up for six seconds of GameTime after its reveal.
            if (GameTime.time > _fTime + 6)
            {
                Hide();
            }
        }

        if (_bStart)
        {


            // The position is recomputed at reveal time, so it uses the screen size current at
            // that moment.
            if (GameTime.time > _fStartTime + _fDelTime)
            {
                AdjustPosition();
                _namePlane.Reveal();
                _fTime = GameTime.time;
                _bOnce = true;
                _bStart = false;
            }

        }

    }

}
