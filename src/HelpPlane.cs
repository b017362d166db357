/*
 * Builds and drives an on-screen help prompt from three instantiated prefabs: a centred panel with
 * front text, a key image and back text; a second panel with four direction arrows that can be
 * placed beside a target rectangle; and a background panel. Init must run first, because every
 * other method uses the objects it creates. HelpManager._instance.m_Info._HelpPrefabType picks the
 * panel in both SetImage and Show: "1" and "2" use the first panel, and "0" and "3" use the
 * second. Hide starts a 0.3 second timer that turns the background off, unless Show has run in the
 * meantime, which the static _bHide flag records.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpPlane : GUIBase
{
	/// <summary>
	/// Public and not const, unlike the child paths below, so its value can differ per instance
	/// before Init loads it.
	/// </summary>
	public string KEY_HELP_PLANE = "EZGUI/HelpPlane";
	public const string KEY_HELP_TEXT_F = "Back/info/TextF";
	public const string KEY_HELP_TEXT_B = "Back/info/TextB";
	public const string KEY_HELP_BACK = "Back";
	public const string KEY_HELP_KEY = "Back/info/Key";
	public string KEY_HELP_PLANE1 = "EZGUI/HelpPlane1";
	
	public GameObject _helpPlane;
	public GameObject _helpPlaneT;
	private GameObject _helpPlaneBK;
	
	private UIButton _helpBack;
	private GameObject _keyImage;
	private GameObject _mouseImage;
	private GameObject _spaceImage;
	private MeshRenderer _keyRender;
	private MeshRenderer _mouseRender;
	private MeshRenderer _spaceRender;
	
	private UIButton _helpBackT;
	private GameObject _keyImageT;
	private GameObject _mouseImageT;
	private GameObject _spaceImageT;
	
	public SpriteText _helStrF;
	public SpriteText _helStrB;
	public SpriteText _helStrFT;
	public SpriteText _helStrBT;
	private GameObject JT_left;
	private GameObject JT_right;
	private GameObject JT_down;
	private GameObject JT_up;
	/// <summary>
	/// Static, so it is shared by every HelpPlane. Hide sets it and Show clears it, and TimeIsOver
	/// reads it to decide whether the background may still be turned off.
	/// </summary>
	public static bool _bHide;
	/// <summary>
	/// Maps a key-type number to the image object shown for it. Init only ever adds key 1, the
	/// panel's Key child, so SetImage can only show an image for type 1.
	/// </summary>
	private Dictionary<int,GameObject> _helpKeyType = new Dictionary<int, GameObject>();
	private Dictionary<int,GameObject> _helpKeyTypeT = new Dictionary<int, GameObject>();
	
	void Awake()
	{
		RegisterGUI();
	}
	
    public override bool Init()
	{
		// Each of the three prefabs is instantiated at the origin and found by child path. A
		// missing child makes FindChild return null, and the GetComponent call then throws.
		GameObject tempPanel = ResourceLoader.Load(KEY_HELP_PLANE, typeof(GameObject)) as GameObject;
		_helpPlane = (GameObject)Instantiate(tempPanel,Vector3.zero,Quaternion.identity);
		
		_helStrF = _helpPlane.transform.FindChild(KEY_HELP_TEXT_F).GetComponent<SpriteText>();
		_helStrF.Text = string.Empty;
		
		_helStrB = _helpPlane.transform.FindChild(KEY_HELP_TEXT_B).GetComponent<SpriteText>();
		_helStrB.Text = string.Empty;
		
		_helpBack = _helpPlane.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>();
		_keyImage = _helpPlane.transform.FindChild(KEY_HELP_KEY).gameObject;
		// The ContainsKey guard keeps Add from throwing if Init runs a second time.
		if(!_helpKeyType.ContainsKey(1))
			_helpKeyType.Add(1,_keyImage);
		
		SetParentEx(_helpPlane);
		// The first panel starts inactive. Show is what turns it on.
		_helpPlane.SetActiveRecursively(false);
		
		GameObject keyPanel = ResourceLoader.Load("EZGUI/HelpPlane1", typeof(GameObject)) as GameObject;
		_helpPlaneT = (GameObject)Instantiate(keyPanel,Vector3.zero,Quaternion.identity);
		
		_helStrFT = _helpPlaneT.transform.FindChild(KEY_HELP_TEXT_F).GetComponent<SpriteText>();
		_helStrFT.Text = string.Empty;
		
		_helStrBT = _helpPlaneT.transform.FindChild(KEY_HELP_TEXT_B).GetComponent<SpriteText>();
		_helStrBT.Text = string.Empty;
		
		_helpBackT = _helpPlaneT.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>();
		_keyImageT = _helpPlaneT.transform.FindChild(KEY_HELP_KEY).gameObject;
		
		JT_down = _helpPlaneT.transform.FindChild("Back/info/Jiantou_down").gameObject;
		JT_left = _helpPlaneT.transform.FindChild("Back/info/Jiantou_left").gameObject;
		JT_right = _helpPlaneT.transform.FindChild("Back/info/Jiantou_right").gameObject;
		JT_up = _helpPlaneT.transform.FindChild("Back/info/Jiantou_up").gameObject;
		
		if(!_helpKeyTypeT.ContainsKey(1))
			_helpKeyTypeT.Add(1,_keyImageT);
		
		SetParentEx(_helpPlaneT);
		_helpPlaneT.name = "helpPlaneT";
		
		GameObject tempbk = ResourceLoader.Load("EZGUI/HelpPlaneBK", typeof(GameObject)) as GameObject;
		_helpPlaneBK = (GameObject)Instantiate(tempbk,Vector3.zero,Quaternion.identity);
		SetParentEx(_helpPlaneBK);
		_helpPlaneBK.name = "helpPlaneBK";
		
		// Positioning runs while the second panel and the background are still active, and only
		// then are they switched off.
		AdjustPosition();
		
		_helpPlaneBK.active = false;
		_helpPlaneT.SetActiveRecursively(false);
		
		return true;
	}
	
	/// <summary>
	/// Places all three objects at the UI-layer middle, then shifts the first panel by prefab type.
	/// Type "1" moves it 7.3 down and type "2" moves it 5 up, and both reduce z by 0.7. This needs
	/// Init to have run. Unlike SetImage and Show, it tolerates a missing HelpManager.
	/// </summary>
	public void AdjustPosition()
	{
		_helpPlane.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
		if(HelpManager._instance != null)
		{
			if(HelpManager._instance.m_Info._HelpPrefabType == "1")
				_helpPlane.transform.position = new Vector3(_helpPlane.transform.position.x,_helpPlane.transform.position.y - 7.3f,_helpPlane.transform.position.z - 0.7f);
			if(HelpManager._instance.m_Info._HelpPrefabType == "2")
				_helpPlane.transform.position = new Vector3(_helpPlane.transform.position.x,_helpPlane.transform.position.y + 5.0f,_helpPlane.transform.position.z - 0.7f);
		}
		
		_helpPlaneT.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
		if(HelpManager._instance != null && HelpManager._instance.m_Info._HelpPrefabType == "0")
			_helpPlaneT.transform.position = new Vector3(_helpPlaneT.transform.position.x,_helpPlaneT.transform.position.y,_helpPlaneT.transform.position.z);
		
			_helpPlaneBK.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
		// The background sits 0.5 further along z than the panels' shared base position.
		_helpPlaneBK.transform.position = new Vector3(_helpPlaneBK.transform.position.x,_helpPlaneBK.transform.position.y,_helpPlaneBK.transform.position.z + 0.5f);
	}
	
	/// <summary>
	/// A 40 by 25 collider lets the first panel's back button receive hits. A zero-size collider
	/// gives it none.
	/// </summary>
	public void SetCollider(bool isStop)
	{
		if(isStop)
		{
			_helpBack.GetComponent<BoxCollider>().size = new Vector3(40.0f,25.0f,0.0f);
		}
		else
		{
			_helpBack.GetComponent<BoxCollider>().size = new Vector3(0.0f,0.0f,0.0f);
		}
	}
	
	/// <summary>
	/// Shows the image registered for type, loads its texture from path, and lays out front text,
	/// image and back text in one row. t is subtracted from the front text's length before it is
	/// scaled into a width.
	/// </summary>
	public void SetImage(int type, string path, float t)
	{
		GameObject go;
		if(HelpManager._instance.m_Info._HelpPrefabType == "1" || HelpManager._instance.m_Info._HelpPrefabType == "2")
		{
			// Every non-matching key has its image hidden and resets the front text to x = -0.5.
			foreach(int key in _helpKeyType.Keys)
			{
				if(key != type)
				{
					if(_helpKeyType.TryGetValue(key,out go))
					{
						go.SetActiveRecursively(false);
					}
					_helStrF.transform.localPosition = new Vector3(-0.5f,0.0f,-0.3f);
				}
				else
				{
					if(_helpKeyType.TryGetValue(key,out go))
					{
						go.SetActiveRecursively(true);
						
						// nCount counts the characters outside 0x4E00–0x9FA5 in both texts. The
						// combined length minus nCount is therefore the number of characters
						// inside that range.
						int nCount = 0;
						char[] nVar = _helStrB.Text.ToCharArray();
						
						for(int i = 0; i < _helStrB.Text.Length; ++i)
						{
							if(nVar[i] >= 0x4e00 && nVar[i] <= 0x9FA5)
							{
								nCount = nCount;

							}
							else
							{
								nCount++;
							}
						}
						
						char[] value = _helStrF.Text.ToCharArray();
						for(int i = 0; i < _helStrF.Text.Length; ++i)
						{
							if(value[i] >= 0x4e00 && value[i] <= 0x9FA5)
							{
								// No character can equal two different values at once, so this
								// test is never true and this loop only adds one for each
								// character outside the range.
								if(value[i] == 0xFF1A && value[i] == 0x3002)
								{
									nCount = nCount + 1;
								}
								else
								{
									nCount = nCount;
								}
							}
							else
							{
								nCount++;
							}
						}
						
						// The count inside the range picks the front text's x. A count of 1 to 10
						// gives -2.0, 11 to 17 gives -3.5, and over 17 gives -7.5. For example, 3
						// front plus 2 back in-range characters give 5, so x is -2.0. A count of 0
						// leaves x unchanged.
						if(_helStrF.Text.Length + _helStrB.Text.Length - nCount > 0 && _helStrF.Text.Length + _helStrB.Text.Length - nCount <= 10)
						{
							_helStrF.transform.localPosition = new Vector3(-2.0f,_helStrF.transform.localPosition.y,_helStrF.transform.localPosition.z);
						}
						if(_helStrF.Text.Length + _helStrB.Text.Length - nCount > 10 && _helStrF.Text.Length + _helStrB.Text.Length - nCount <= 17)
						{
							_helStrF.transform.localPosition = new Vector3(-3.5f,_helStrF.transform.localPosition.y,_helStrF.transform.localPosition.z);
						}
						if(_helStrF.Text.Length + _helStrB.Text.Length - nCount > 17)
						{
							_helStrF.transform.localPosition = new Vector3(-7.5f,_helStrF.transform.localPosition.y,_helStrF.transform.localPosition.z);
						}


						
						go.GetComponent<MeshRenderer>().material.mainTexture = ResourceLoader.Load(path,typeof(Texture)) as Texture;

						// The image goes half the scaled front-text width past the text's x, plus
						// half its own width, plus 0.2. For example, x -2, length 5, t 1, size 1,
						// spacing 1 and width 2 give -2 + 2 + 1 + 0.2 = 1.2. The back text then
						// starts at 1.2 + 1 + 0.15 = 2.35.
						go.transform.localPosition = new Vector3(_helStrF.transform.localPosition.x + (_helStrF.Text.Length - t)*_helStrF.characterSize*_helStrF.characterSpacing/2.0f + go.GetComponent<UIButton>().width/2.0f + 0.2f,_helStrF.transform.localPosition.y,_helStrF.transform.localPosition.z - 0.2f);
						_helStrB.transform.localPosition = new Vector3(go.transform.localPosition.x + go.GetComponent<UIButton>().width/2.0f + 0.15f, _helStrB.transform.localPosition.y, _helStrB.transform.localPosition.z);
					}
				}
			}
		}
		// The second panel's arrows are all hidden here. Its image offset uses the full scaled
		// width, with no halving and no 0.2 gap.
		if(HelpManager._instance.m_Info._HelpPrefabType == "0" || HelpManager._instance.m_Info._HelpPrefabType == "3")
		{
			JT_up.active = false;
			JT_right.active = false;
			JT_left.active = false;
			JT_down.active = false;
			foreach(int key in _helpKeyTypeT.Keys)
			{
				if(key != type)
				{
					if(_helpKeyTypeT.TryGetValue(key,out go))
					{
						go.SetActiveRecursively(false);
					}
				}
				else
				{
					if(_helpKeyTypeT.TryGetValue(key,out go))
					{
						go.SetActiveRecursively(true);
						go.GetComponent<MeshRenderer>().material.mainTexture = ResourceLoader.Load(path,typeof(Texture)) as Texture;
						go.transform.localPosition = new Vector3(_helStrFT.transform.localPosition.x + (_helStrFT.Text.Length - t)*_helStrFT.characterSize*_helStrFT.characterSpacing + go.GetComponent<UIButton>().width/2.0f,_helStrFT.transform.localPosition.y,_helStrFT.transform.localPosition.z);
						_helStrBT.transform.localPosition = new Vector3(go.transform.localPosition.x + go.GetComponent<UIButton>().width/2.0f + 0.15f, _helStrBT.transform.localPosition.y, _helStrBT.transform.localPosition.z);
					}
				}
			}
		}
	}
	/// <summary>
	/// Shows the second panel beside a target centred at vec with size rect. Type picks the side
	/// and the arrow that is lit. Any other type hides all arrows and leaves the position
	/// unchanged.
	/// </summary>
	public void SetPos(Vector3 vec,Vector2 rect, int type)
	{
		_helpPlaneT.SetActiveRecursively(true);
		_helpPlaneT.transform.FindChild(KEY_HELP_KEY).active = false;
		
		// The literal text "null" hides that text object.
		if(_helStrFT.Text == "null")
		{
			_helStrFT.active = false;
		}
		else
		{
			_helStrFT.active = true;
		}
		
		if(_helStrBT.Text == "null")
		{
			_helStrBT.active = false;
		}
		else
		{
			_helStrBT.active = true;
		}
		
		JT_up.active = false;
		JT_right.active = false;
		JT_left.active = false;
		JT_down.active = false;
		
		if(type == 1)
		{
			JT_left.active = true;
			// Type 1 puts the panel to the right of the target: half the target's width plus half
			// the back button's width plus 1.5. Types 3 and 4 also use the back button's width,
			// not its height, for the vertical offset.
			_helpPlaneT.transform.position = new Vector3(vec.x + rect.x/2.0f + _helpPlaneT.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>().width/2.0f + 1.5f,vec.y,_helpPlaneT.transform.position.z);
		}
		else if(type == 2)
		{
			JT_right.active = true;
			_helpPlaneT.transform.position = new Vector3(vec.x - rect.x/2.0f - _helpPlaneT.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>().width/2.0f - 1.5f,vec.y,_helpPlaneT.transform.position.z);
		}
		else if(type == 3)
		{
			JT_up.active = true;
			_helpPlaneT.transform.position = new Vector3(vec.x,vec.y - rect.y/2.0f - _helpPlaneT.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>().width/2.0f + 1.5f,_helpPlaneT.transform.position.z);
		}
		else if(type == 4)
		{
			JT_down.active = true;
			_helpPlaneT.transform.position = new Vector3(vec.x,vec.y + rect.y/2.0f + _helpPlaneT.transform.FindChild(KEY_HELP_BACK).GetComponent<UIButton>().width/2.0f,_helpPlaneT.transform.position.z);
		}
		
	}
	/// <summary>
	/// Each active panel is revealed right before it is hidden, so Hide always runs from the
	/// revealed state.
	/// </summary>
	public override void Hide()
	{
		if(_helpPlane.active)
		{
			_bHide = true;
			_helpPlane.GetComponent<UIBistateInteractivePanel>().Reveal();
			_helpPlane.GetComponent<UIBistateInteractivePanel>().Hide();
		}
		if(_helpPlaneT.active)
		{
			_bHide = true;
			_helpPlaneT.GetComponent<UIBistateInteractivePanel>().Reveal();
			_helpPlaneT.GetComponent<UIBistateInteractivePanel>().Hide();
		}
		if(_helpPlaneBK.active)
		{
			_helpPlaneBK.transform.GetComponent<UIBistateInteractivePanel>().Hide();
		}
		// Calls TimeIsOver on this object after 0.3 seconds.
		FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(0.3f,"00000000000000",this,"TimeIsOver");
	}
	
	public void TimeIsOver()
	{
		// If Show ran during the delay, it cleared _bHide, and the background it may have
		// re-revealed stays on.
		if(_bHide && _helpPlaneBK.active)
		{
			_helpPlaneBK.active = false;
		}
	}
	/// <summary>
	/// Reveals the panel for the current prefab type and deactivates the other one. It dereferences
	/// HelpManager._instance without a null check.
	/// </summary>
	public override void Show()
	{
		_bHide = false;
		if(HelpManager._instance.m_Info._HelpPrefabType == "1" || HelpManager._instance.m_Info._HelpPrefabType == "2")
		{
			if(!_helpPlane.active)
			{
				_helpPlane.SetActiveRecursively(true);
			}
			if(_helpPlaneT.active)
				_helpPlaneT.SetActiveRecursively(false);
			_helpPlane.GetComponent<UIBistateInteractivePanel>().Reveal();
			
			// For this one id, the button and both texts are tinted grey with alpha 138 out of
			// 255. The id is then reset to 0, so the tint is applied on a single Show only, and
			// any later restore is left to other code.
			if(HelpBase._iId == 1000004)
			{
				_helpBack.GetComponent<MeshRenderer>().material.color = new Color32(138,138,138,138);
				_helStrB.GetComponent<MeshRenderer>().material.color = new Color32(138,138,138,138);
				_helStrF.GetComponent<MeshRenderer>().material.color = new Color32(138,138,138,138);
				HelpBase._iId = 0;
			}
			// The two ResetText calls pass 22 for the first panel and 23 for the second.
			if( Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
			{
				Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(_helpPlane.transform,22);
			}
		}
		if(HelpManager._instance.m_Info._HelpPrefabType == "0" || HelpManager._instance.m_Info._HelpPrefabType == "3")
		{
			if(!_helpPlaneT.active)
			{
				_helpPlaneT.SetActiveRecursively(true);
			}
			if(_helpPlane.active)
				_helpPlane.SetActiveRecursively(false);
			_helpPlaneT.GetComponent<UIBistateInteractivePanel>().Reveal();
			if( Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
			{
				Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(_helpPlaneT.transform,23);
			}
		}
        // The background is shown only when _zOffset is exactly 30 and m_Stop is set. Otherwise it
        // is turned off at once, with no Hide transition.
        if (HelpManager._instance.m_Info._zOffset == 30.0f && HelpManager._instance.m_Info.m_Stop)
		{
			_helpPlaneBK.active = true;
			_helpPlaneBK.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
		}
		else
		{
			_helpPlaneBK.active = false;
		}
		// Repositions at the end so the placement matches the prefab type read during this call.
		AdjustPosition();
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
