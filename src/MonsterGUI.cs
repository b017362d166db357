/*
 * Keeps a health bar for the player's current enemy on screen. Init builds the panel from a prefab
 * once and leaves it hidden. After that, Update runs Blood every frame, which picks the target
 * through GetTargetMonster, shows or hides the panel and sets the bar's fill. AdjustPosition does
 * nothing while the panel is inactive, so Show and Blood call it right after activating.
 */
using UnityEngine;

public class MonsterGUI : GUIBase {

	public GameObject _cMonsterPanel;
	public Monster _monster;
	/// <summary>
	/// Static, so every instance shares the bar found by the latest Init.
	/// </summary>
	static GameObject _gMonsterBarGo;
	public SpriteText  _monsterName;
	public bool  _bMonsterPanel = false;
	GameObject		  	 _background;
	
	public void Awake()
	{
		RegisterGUI();
	}
	
	public override bool Init()
	{	
		Object objRes = ResourceLoader.Load("EZGUI/MonsterPanel",typeof(GameObject));
		
		_cMonsterPanel = (GameObject)Instantiate(
			objRes,
            Vector3.zero,
            Quaternion.identity);
		_gMonsterBarGo = _cMonsterPanel.transform.FindChild("MonsterPanel/BloodM").gameObject;
		_background = _cMonsterPanel.transform.FindChild("MonsterPanel").gameObject;
		
		_cMonsterPanel.AddComponent<UIPanelManager>();
		
		SetParentEx(_cMonsterPanel);
		AdjustPosition();
		// Starts hidden; Blood activates it once a target exists.
		_cMonsterPanel.SetActiveRecursively(false);
		return true;
	}
	
	
	public override void Show()
	{
		if( _cMonsterPanel.active == false)
		{
			Monster curMonster = GetTargetMonster();
			if( curMonster == null )
				return;
			
			_cMonsterPanel.SetActiveRecursively(true);
			AdjustPosition();
		}
	}
	
	public override void Hide()
	{
		if(_cMonsterPanel.active)
		{
			_cMonsterPanel.SetActiveRecursively(false);
		}
	}
	
	
	public void AdjustPosition()
	{
		if( _cMonsterPanel.active == false)
		{
			return;
		}
		// adjust position
		_cMonsterPanel.transform.position = Position(GUI_LAYER.UILAYER_MAIN,GUI_POS.UIPOS_MIDDLE,0,0);
		// The panel is centred on the main layer, then moved 9.5 units down.
		_cMonsterPanel.transform.position = new Vector3( _cMonsterPanel.transform.position.x,_cMonsterPanel.transform.position.y - 9.5f,_cMonsterPanel.transform.position.z);
	}
	
	void Update()
	{
		Blood();
	}
	
	void Blood()
	{
		
		if (MovieManager.MovieMag.IsPlaying() == true) 
		{
			Hide();
			return;
		}
		Monster curMonster = GetTargetMonster();
		if( curMonster == null )
		{
			Hide();
			return;			
		}
		
		if( _cMonsterPanel.active == false )
		{
			_cMonsterPanel.SetActiveRecursively(true);
			AdjustPosition();
		}
		
		
		if (curMonster.IsDieing() || curMonster.IsDead())
		{
			Hide();
			return;
		}
		float curHp = curMonster.GetCurHp();
		float maxHp = curMonster.GetMaxHp();
		
		if(_cMonsterPanel != null)
		{
			UIProgressBar hpBar = _gMonsterBarGo.GetComponent<UIProgressBar>();
			// Fill is the health fraction, e.g. 30 of 120 gives 0.25.
			hpBar.Value = curHp/maxHp;
			
		}
	}
	
	Monster GetTargetMonster()
	{
		if (SceneManager.RoleMan == null) 
		{
			return null;
		}

		// Role 1 is cast to Player and its enmity list is scanned. The first Monster whose blood
		// type is BT_MONSTER becomes the target, and null means there is no target.
		Player Player = (Player)SceneManager.RoleMan.GetRole(1);
		if (Player == null) 
		{
			return null;
		}
		Role MyDear = null;
		System.Collections.Generic.List<Role> RoleList = SceneManager.RoleMan.GetEnmityRole(Player);
		if(RoleList == null){	return null;}
		foreach(Role role in RoleList)
		{
			if (role is Monster && role.GetBloodType() == Role.BLOODTYPE.BT_MONSTER) 
			{
				MyDear = role;
				break;
			}
		}
		if (MyDear != null) 
		{
			return MyDear as Monster;
		}
		return null;
	}
}
