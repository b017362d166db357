/*
 * Builds and runs the shop menu: Init loads the plane prefab, wires its buy, sell and leave
 * buttons, then parks it inactive. ShowPlane stores the current ShopProp and calls Show, which
 * pauses GameTime, activates and reveals the plane and plays an open sound. Buy and sell presses
 * hand that ShopProp to the matching sub-plane. Leave plays the panel's hide animation, then Hide
 * restarts GameTime and reactivates hotkeys. Show reads planeObj directly, so Init must run first.
 */
using UnityEngine;

public class ShopPlane : GUIBase
{
    public const string KEY_OBJ = "EZGUI/ShopPlane";
    public GameObject planeObj;
    /// <summary>
    /// Picks the backdrop: 0 hides E_back, and any other value hides P_back.
    /// </summary>
    public int _type;
    private UIButton shopBuyBtn;
    private UIButton shopSellBtn;
    private UIButton leaveShopBtn;
    /// <summary>
    /// Set by ShowPlane and copied to the buy or sell plane when the matching button is pressed.
    /// </summary>
    public ShopProp _shopProp;
    public bool isShowing;	
	public ShopPlane()
	{
	}
    public override bool Init()
    {
        Object obj = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        planeObj = Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
        shopBuyBtn = planeObj.transform.FindChild("ShopBuyBtn").GetComponent<UIButton>();
        shopSellBtn = planeObj.transform.FindChild("ShopSellBtn").GetComponent<UIButton>();
        leaveShopBtn = planeObj.transform.FindChild("LeaveShopBtn").GetComponent<UIButton>();
        if (null != shopBuyBtn)
        {
            shopBuyBtn.soundOnOver = EZGUIManager._aButtonTwoOver;
            shopBuyBtn.AddInputDelegate(ShopBuyClick);
        }
        if (null != shopSellBtn)
        {
            shopSellBtn.soundOnOver = EZGUIManager._aButtonTwoOver;
            shopSellBtn.AddInputDelegate(ShopSellClick);
        }
        if (null != leaveShopBtn)
        {
            leaveShopBtn.soundOnOver = EZGUIManager._aButtonTwoOver;
            leaveShopBtn.AddInputDelegate(LeaveShopClick);
        }
        // Parenting and positioning run while the plane is active, and it is switched off only
        // afterwards, so it stays hidden until Show.
        SetParentEx(planeObj);
        AdjustPosition();
        planeObj.SetActiveRecursively(false);
        return true;
    }
    public override void Show()
    {
        // Returning when already active keeps GameTime from being stopped twice and the reveal
        // from replaying.
        if (planeObj.active)
        {
            return;
        }
        GameTime.Stop();
        isShowing = true;
        planeObj.SetActiveRecursively(true);
        planeObj.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
        if (_type == 0)
        {
            planeObj.transform.FindChild("E_back").active = false;
        }
        else {
            planeObj.transform.FindChild("P_back").active = false;
        }
        // The SystemPlane lookup by name guards the typed fetch, so the text reset is skipped when
        // that GUI is not registered.
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(planeObj.transform, 7);
        }
        MenuGUI("ShopPlane", planeObj);
        EZGUIManager.SetSoundEx(5004, EZGUIManager._aEscOpen);
    }
    public override void Hide()
    {
        // Only an active plane is torn down, so GameTime.Start pairs with the single Stop made in
        // Show.
        if (planeObj.active)
        {
            GameTime.Start();
            isShowing = false;
            planeObj.SetActiveRecursively(false);
            MouseManager.ShowCursor(false);
            KeyManager.hotKeyEnabled = true;
        }
    }
    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
    {
        // A null key or target returns 0 without reaching the base handler; the switch below does
        // nothing, so every other message goes to the base.
        if (key == null)
        {
            return 0;
        }
        if (pt.targetObj == null)
        {
            return 0;
        }
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
               
                break;
            default:
               
                break;
        }
        return base.OnChildEZMessage(type, key, pt);
    }
	void Awake () 
	{
        RegisterGUI();
	}
    private void AdjustPosition()
    {
        if (null == planeObj)
        {
            return;
        }       
        // The size comes from the plane root's own UIButton and is used to center it on LAYER2.
        float width = planeObj.transform.GetComponent<UIButton>().width;
        float height = planeObj.transform.GetComponent<UIButton>().height;
        planeObj.transform.position = Position(GUI_LAYER.LAYER2, GUI_POS.UIPOS_MIDDLE, width, height);      
    }
    public void ShowPlane(ShopProp shopProp)
    {
        // Before Init creates planeObj, the ShopProp is not stored and nothing is shown.
        if (null == planeObj)
        {
            return;
        }
        _shopProp = shopProp;
        Show();
    }
    private void ShopBuyClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                // Acts only on PRESS, and the ShopProp is handed over before the HideActiveGO
                // call.
                Singleton<EZGUIManager>.GetInstance().GetGUI<ShopBuyPlane>()._shopProp = _shopProp;
                Singleton<EZGUIManager>.GetInstance().HideActiveGO("ShopBuyPlane",0);
                break;
            default:
                break;
        }			
    }
    private void ShopSellClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                // Same flow as the buy button, but aimed at ShopSellPlane.
                Singleton<EZGUIManager>.GetInstance().GetGUI<ShopSellPlane>()._shopProp = _shopProp;
                Singleton<EZGUIManager>.GetInstance().HideActiveGO("ShopSellPlane",0);
                break;
            default:
                break;
        }		
    }
    private void LeaveShopClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                // This only starts the panel's hide animation; planeObj stays active until the
                // deferred Hide runs.
                planeObj.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                // Defers Hide by 0.4 seconds so the panel's hide animation can play first;
                // Hide runs this class's Hide override.
                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.4f, Hide);
                EZGUIManager.SetSoundEx(5026, EZGUIManager._aPickAllPick);
                break;
            default:
                break;
        }	
    }
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
