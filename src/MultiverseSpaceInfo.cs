/*
 * Shows a help button while the player is in a multiverse space, and pressing P toggles a help
 * panel listing that space's reward items, with Close and Exit buttons. Check builds and wires
 * both objects once, and Show depends on it before positioning and revealing the button. Exit
 * rebuilds a teleport from the position saved on entry and loads that scene. The player's
 * multiverse module is read from role 1 and cached in _modmultiverse.
 */
using UnityEngine;

using System.Collections.Generic;

public class MultiverseSpaceInfo : GUIBase
{
	const string RES_P_KEY					= "EZGUI/MultiverseSpace/MultiverseInfo";
	const string RES_PPLANE_KEY				= "EZGUI/MultiverseSpace/MultiversHelp";
	
	const string PRODUCT_ICON				= "Icon";
	const string PRODUCT_NAME				= "Name";
	const string SPACE_ICON					= "Icon";
	const string SPACE_NAME					= "Name";

	private GameObject _Object				= null;
	private GameObject _HelpButton			= null;
	private GameObject _HelpObject			= null;
	private GameObject _CDObject			= null;
	/// <summary>
	/// Child paths of the eight reward slots in the panel prefab; slot i maps to PRODUCT_LOCAT
	/// value i+1.
	/// </summary>
	private string[] PRODUCT_KEYS 			= new string[]{
														"Products/1",
														"Products/2",
														"Products/3",
														"Products/4",
														"Products/5",
														"Products/6",
														"Products/7",
														"Products/8",
													};
	private Dictionary<MultiverseSpacePlane.PRODUCT_LOCAT,UIButton> _ProductsGroups = new Dictionary<MultiverseSpacePlane.PRODUCT_LOCAT, UIButton>();
	
	private ModMultiverseSpace _modmultiverse				= null;
	private MultiverseSpacePlane MultiversePlane {
		get {
			return null;
		}
	}
	
	private ModMultiverseSpace _ModMultiverse				{
		get {
			// While no module is found the cache stays null, so each access retries the lookup and
			// logs again.
			if(null == _modmultiverse) {
				if( null == SceneManager.RoleMan){
					return null;
				}
				Role MainRole							= SceneManager.RoleMan.GetRole(1);
				if(null != MainRole ) {
					_modmultiverse						= MainRole.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace ;
				}
				if( null == _modmultiverse ) {
					Debug.LogError(MODULE_TYPE.MT_MULTIVERSESPACE + " get error !");
				}
			}
			return _modmultiverse;
		}
	}
	
	public override bool Init()
	{
		Check();
		return true;
	}
	
	public bool Check()
	{
		if( null == _HelpButton ) {
			// The loaded prefab reference is replaced by its instance, so the field holds the
			// scene copy; each object is built only once and stays hidden until shown.
			_HelpButton							= ResourceLoader.Load( RES_P_KEY, typeof(GameObject) ) as GameObject;
			if( null != _HelpButton ) {
				_HelpButton						= Instantiate( _HelpButton) as GameObject;
				_HelpButton.SetActive(false);
			}
		}
		if( null == _HelpObject ) {
			_HelpObject							= ResourceLoader.Load( RES_PPLANE_KEY, typeof(GameObject) ) as GameObject;
			if( null != _HelpObject ) {
				_HelpObject						= Instantiate( _HelpObject ) as GameObject;
				
				_ProductsGroups.Clear();
				for( int i = 0; i < PRODUCT_KEYS.Length; ++i) {
					MultiverseSpacePlane.PRODUCT_LOCAT key	= (MultiverseSpacePlane.PRODUCT_LOCAT)(i+1);
					UIButton _Button	= _HelpObject.transform.FindChild(PRODUCT_KEYS[i]).GetComponent<UIButton>();
					// Slots without a UIButton are left out of the map.
					if( null != _Button ) {
						_ProductsGroups.Add( key, _Button);
					}
				}
				
				UIButton _CloseButton	= _HelpObject.transform.FindChild("Close").GetComponent<UIButton>();
				if( null != _CloseButton ) {
					_CloseButton.SetInputDelegate( ClosePlane );
				}
				UIButton _ExitButton	= _HelpObject.transform.FindChild("Exit").GetComponent<UIButton>();
				if( null != _ExitButton ) {
					_ExitButton.SetInputDelegate( ExitMultiverseSpace );
				}
				_HelpObject.SetActive(false);
			}
		}
		// Returns false if either prefab failed to load, which makes Show hide the button.
		if( null == _HelpButton || null == _HelpObject ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 关闭面板
	/// </summary>
	/// <param name='ptr'>
	/// Ptr.
	/// </param>
	public void ClosePlane( ref POINTER_INFO ptr) {
		// Input delegates receive every pointer event; only the release acts.
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE) {
			return;
		}
		if( _HelpObject.activeSelf ) {
			_HelpObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// 退出多元空间
	/// </summary>
	/// <param name='ptr'>
	/// Ptr.
	/// </param>
	public void ExitMultiverseSpace( ref POINTER_INFO ptr ) {
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE) {
			return;
		}
		SceneInfo targetSceneInfo		= GameData.Instance.cacheData.getSceneInfo( _ModMultiverse._lastEnter.mapID );
		// Nothing happens when the target scene is unknown or no entry was saved.
		if( targetSceneInfo == null || _ModMultiverse._lastEnter.IsNull ()) {
			return;
		}
		/// 更新传送信息
		SceneManager.currentTeleport	= new TeleportInfo();		
		SceneManager.currentTeleport.targetSceneId	= targetSceneInfo.id;
		SceneManager.currentTeleport.currentSceneId = SceneManager.scenenInfo.id;
		SceneManager.currentTeleport.playerX		= _ModMultiverse._lastEnter.atposX;
		SceneManager.currentTeleport.playerY		= _ModMultiverse._lastEnter.atposY;
		SceneManager.currentTeleport.playerZ		= _ModMultiverse._lastEnter.atposZ;
		SceneManager.currentTeleport.rotY			= _ModMultiverse._lastEnter.rotY;
		
		// scenenInfo is switched before LoadLevel, and _lastEnter is reset afterwards, so a second
		// press finds it empty and returns.
		SceneManager.scenenInfo						= targetSceneInfo;
		SceneManager.LoadLevel( _ModMultiverse._lastEnter.mapID, true, false, false );
		_ModMultiverse._lastEnter.Reset();
	}

	public override void Show()
	{
		// The button is shown only when the module exists, the current scene is a multiverse space
		// and both objects exist; otherwise it is hidden.
		if( null == _ModMultiverse || !_ModMultiverse.IsMultiverseSpace(SceneManager.scenenInfo.id) || !Check() ) {
			Hide();
			return;
		}
		Adjust();
		if( !_HelpButton.activeSelf ) {
			_HelpButton.SetActive(true);
		}
	}
	
	
	public override void Hide()
	{
		if( null != _HelpButton ) {
			_HelpButton.SetActive(false);
		}
	}
	
	
	public void Adjust()
	{
		// The height terms cancel, so x is ten times the aspect ratio minus half the button width:
		// at 16:9 with width 4 it is about 17.78 - 2 = 15.78.
		float x							= Screen.width / (float)Screen.height *((10f - _HelpButton.GetComponent<UIButton>().height/2 + _HelpButton.GetComponent<UIButton>().height/2)*2)/2 - _HelpButton.GetComponent<UIButton>().width/2;
		Vector3 pos						= new Vector3( x, 127.8469f, 30 );
		_HelpButton.transform.position	= pos;
		_HelpObject.transform.position	= Position( GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, _HelpObject.GetComponent<UIButton>().width, _HelpObject.GetComponent<UIButton>().height );
	}
	
	void Awake()
	{
		RegisterGUI();
	}
	
	/// <summary>
	/// 显示/隐藏面板
	/// </summary>
	private void ShowPlane() {
		// Each call flips the panel; opening it refills the slots, while closing returns early.
		_HelpObject.SetActive( !_HelpObject.activeSelf );
		if( !_HelpObject.activeSelf ) {
			return;
		}
		
		// All slots are hidden first so that slots from an earlier fill don't linger.
		foreach( UIButton _item in _ProductsGroups.Values ) {
			if( _item.gameObject.activeSelf ) {
				_item.gameObject.SetActive( false );
			}
		}
		
		List<ulong> dwStaticID							= _ModMultiverse.GetProductsEx( SceneManager.scenenInfo.id );
		MultiverseSpacePlane.PRODUCT_LOCAT key			= MultiverseSpacePlane.PRODUCT_LOCAT.PL_1;
		// Slots fill in list order from PL_1; the key advances even when an id has no item info,
		// so that slot stays hidden.
		for( int i = 0; i < dwStaticID.Count; ++i) {
			ItemPropertyConfig iProperty				= null;
			if( GameData.Instance.ItemStaticMan.TryGetItemInfoByID( dwStaticID[i], out iProperty ) ) {
				if( !_ProductsGroups[key].gameObject.activeSelf ) {
					_ProductsGroups[key].gameObject.SetActive( true );
				}
				Transform textTransform						= _ProductsGroups[key].transform.FindChild( PRODUCT_NAME );
				if( null != textTransform ) {
					SpriteText text							= textTransform.GetComponent<SpriteText>();
					if( null != text ) {
						text.Text							= iProperty.ITEM_NAME;
					}
				}
				Transform iconTransform						= _ProductsGroups[key].transform.FindChild( PRODUCT_ICON );
				if( null != iconTransform ) {
					Material mat							= iconTransform.renderer.material;
					// The icon material is passed by ref to the atlas manager and then assigned
					// back to the renderer.
					GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI( iProperty.ITEM_STATIC_ID, ref mat );
					iconTransform.renderer.material			= mat;
				}
			}
			key						= (MultiverseSpacePlane.PRODUCT_LOCAT)( ((int)key) + 1 );
		}
		
	}
	
	void Update()
	{
		// P only works while the help button is visible.
		if( null != _HelpButton && _HelpButton.activeSelf 
			&& Input.GetKeyDown( KeyCode.P ) ) {
			ShowPlane();
		}
	}
}
