/*
 * Drives the player's status panel of health, mana and fu bars plus a soul value label. Init
 * instantiates EZGUI/PlayerPanel, caches the bar components, publishes itself as the static
 * Instance and positions the panel. Update then refreshes the health and mana bars and soul text
 * from role 1 each frame. Show reactivates and repositions the panel and switches the fu bar and
 * soul label by flags in Player.Instance.m_RoleGrowDatas, while SetFULUBarProgress and SaveDATE
 * write bar state back into that same data.
 */
using UnityEngine;

public class PlayerGUI : GUIBase 
{

    public GameObject _cPlayerPanel;

	public UIProgressBar _pBar;
    public UIProgressBar _pBarBK;
    public UIProgressBar _pMP;
    public UIProgressBar _pMPBK;
    public UIProgressBar _pFL;
    

    public GameObject _cBloodProtagonist;
    public GameObject __cBloodBK;

    private UIButton _cHead;

    public GameObject _cMpProtagonist;
    public GameObject _cMPBK;
    public GameObject _cFLProtagonist;
	
	private Camera _cameraGUI;

    public static bool _bPoint;

    private UIButton _cBack;
    private SpriteText QH_value;
    //计时器
    float m_fTime;
    bool m_bTime;

    /// <summary>
    /// Assigned in Init; SaveDATE reads the bars through this static rather than through its own
    /// instance.
    /// </summary>
    public static PlayerGUI Instance = null;

    public void Awake()
    {
        RegisterGUI();			
    }

	public override bool Init()
	{
        Object res = ResourceLoader.Load("EZGUI/PlayerPanel", typeof(GameObject));
        _cPlayerPanel = Instantiate(res, Vector3.zero, Quaternion.identity) as GameObject;
        _cPlayerPanel.AddComponent<UIPanelManager>();
        _cBloodProtagonist      = _cPlayerPanel.transform.FindChild("Player/BloodP").gameObject;
        __cBloodBK   = _cPlayerPanel.transform.FindChild("Player/BloodPBack").gameObject;
        _cMpProtagonist         = _cPlayerPanel.transform.FindChild("Player/BlueP").gameObject;
        _cMPBK      = _cPlayerPanel.transform.FindChild("Player/BluePBack").gameObject;
        _cFLProtagonist         = _cPlayerPanel.transform.FindChild("Player/FuP").gameObject;

        _cBack                = _cPlayerPanel.transform.FindChild("Player/Back").gameObject.GetComponent<UIButton>();
        _pBar        = _cBloodProtagonist.GetComponent<UIProgressBar>();
        _pBarBK    = __cBloodBK.GetComponent<UIProgressBar>();
        _pMP         = _cMpProtagonist.GetComponent<UIProgressBar>();
        _pMPBK     = _cMPBK.GetComponent<UIProgressBar>();
        _pFL = _cFLProtagonist.GetComponent<UIProgressBar>();
        QH_value = _cPlayerPanel.transform.FindChild("Player/Back/QH_Value").GetComponent<SpriteText>();
        Instance = this;
        SetParentEx(_cPlayerPanel);
		
		
        AdjustPosition();

		// The fu bar starts empty and its object is switched off below until Show finds bFuzhi
		// set.
		_pFL.Value = 0;

        m_fTime = GameTime.time;
        m_bTime = true;

         // Soul value text starts hidden; Show toggles it from bHunzhi on every call.
         _cPlayerPanel.transform.FindChild("Player/Back/QH_Value").gameObject.active = false;

         _cFLProtagonist.active = false;

        return true;
	}
		
	public override void Show()
	{
		if(_cPlayerPanel.active == false)
		{
			_cPlayerPanel.SetActiveRecursively(true);
		}
        
        // The back button's UVs and camera are recomputed on each Show; AdjustPosition then
        // anchors the panel from that button's width and height.
        _cBack.CalcPixelToUV();
        _cBack.SetCamera();
        AdjustPosition();

        if (Player.Instance == null)
            return;

        // When the panel was inactive, SetActiveRecursively above switched on every child, FuP and
        // QH_Value included; these checks switch each back off when its flag is clear.
        if (Player.Instance.m_RoleGrowDatas.bFuzhi)
        {
            _cFLProtagonist.SetActiveRecursively(true);

            SetFULUBarProgress(Player.Instance.m_RoleGrowDatas.FuNum, Player.Instance.m_RoleGrowDatas.MaxFuNum);
        }
        else
        {
            _cFLProtagonist.SetActiveRecursively(false);
        }

        if (Player.Instance.m_RoleGrowDatas.bHunzhi)
        {
            _cPlayerPanel.transform.FindChild("Player/Back/QH_Value").gameObject.SetActiveRecursively(true);
        }
        else
        {
            _cPlayerPanel.transform.FindChild("Player/Back/QH_Value").gameObject.SetActiveRecursively(false);
        }
	}
	 public override void Hide() 
    {
        if (_cPlayerPanel.active)
        {
            _cPlayerPanel.SetActiveRecursively(false);
        }	
    }

	public void AdjustPosition()
    {
		Vector3 vPosition = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_LEFT,_cBack.width,_cBack.height);

        // The left anchor from Position is shifted by fixed x and y offsets, with z kept.
        _cPlayerPanel.transform.position = new Vector3(vPosition.x + 3.3f, vPosition.y + 8.5f, vPosition.z);
		if(Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
		{
			Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(_cPlayerPanel.transform,12);
		}		

    }
	void Update()
	{
        if (SceneManager.RoleMan == null)
            return;

		 // When role 1 is not a Player, the bars and soul text keep their last values.
		 Player player = SceneManager.RoleMan.GetRole(1) as Player;

         if (player != null)
         {
             float curHP = player.GetCurHp();
             float maxHP = player.GetMaxHp();
             int commonHp = (int)(player.GetCurHp());

             // Each bar takes current over maximum, e.g. 60 of 240 health gives 0.25 and 30 of 60
             // mana gives 0.5.
             _pBar.Value = curHP / maxHP;


             ModAttribute playModAttribute = (ModAttribute)(player.GetModule(MODULE_TYPE.MT_ATTRIBUTE));

             float pMP = playModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP);
             float maxMP = playModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP);

             _pMP.Value = pMP / maxMP;

             QH_value.Text =  Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal)).ToString();
         }
	}
	
	  /// <summary>
	  /// Sets the fu bar to current over max, e.g. 3 of 4 gives 0.75, binds it to the camera on the
	  /// object tagged UICam and stores both numbers in m_RoleGrowDatas so the next Show redraws
	  /// the same fill.
	  /// </summary>
	  public void SetFULUBarProgress(float current,float max)
    {
        _pFL.Value = current / max;

        _pFL.SetCamera(GameObject.FindWithTag("UICam").GetComponent<Camera>());
        Player.Instance.m_RoleGrowDatas.FuNum = current;
        Player.Instance.m_RoleGrowDatas.MaxFuNum = max;

        Texture2D tex = ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture2D)) as Texture2D;
        if (Player.Instance == null)
        {
            return;
        }
        // The head is tinted only while its texture is not the lock icon: light grey 0.8 when
        // Skill_enager is at most current, else dark grey 0.3, e.g. Skill_enager 5 with current 3
        // gives the darker tint.
        if (_cPlayerPanel.transform.FindChild("Player/Back/head").gameObject.GetComponent<MeshRenderer>().material.mainTexture != tex)
        {
            if (Player.Instance.m_RoleGrowDatas.Skill_enager <= current)
            {
                _cPlayerPanel.transform.FindChild("Player/Back/head").gameObject.GetComponent<MeshRenderer>().material.color = new Color(0.8f, 0.8f, 0.8f);
            }
            else
            {
                _cPlayerPanel.transform.FindChild("Player/Back/head").gameObject.GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.3f, 0.3f);
            }
        }

    
    }

    /// <summary>
    /// Copies the width and local x position of the health, health back, mana and mana back bars
    /// into m_RoleGrowDatas; it needs Instance set by Init and Player.Instance present.
    /// </summary>
    public void SaveDATE()
    {
        Player.Instance.m_RoleGrowDatas.MP = PlayerGUI.Instance._pMP.width;
        Player.Instance.m_RoleGrowDatas.MP_pos = PlayerGUI.Instance._pMP.transform.localPosition.x;

        Player.Instance.m_RoleGrowDatas.MPBK = PlayerGUI.Instance._pMPBK.width;
        Player.Instance.m_RoleGrowDatas.MPBK_pos = PlayerGUI.Instance._cMPBK.transform.localPosition.x;

        Player.Instance.m_RoleGrowDatas.HP = PlayerGUI.Instance._pBar.width;
        Player.Instance.m_RoleGrowDatas.HP_pos = PlayerGUI.Instance._pBar.transform.localPosition.x;

        Player.Instance.m_RoleGrowDatas.HPBK = PlayerGUI.Instance._pBarBK.width;
        Player.Instance.m_RoleGrowDatas.HPBK_pos = PlayerGUI.Instance._pBarBK.transform.localPosition.x;
    }
}
