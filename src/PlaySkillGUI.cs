/*
 * Mirrors the player role's health and mana onto a skill panel's two progress bars each frame.
 * _skillPanel is static and is not created here, so it must be set before Init. Init caches the
 * UIProgressBar components of the Top/BloodP and Top/BlueP children and reparents through
 * SetParentEx, and Show and Hide switch the whole panel tree on or off.
 */
using UnityEngine;

public class PlaySkillGUI : GUIBase
{
	
	public static GameObject _skillPanel;
	
	UIProgressBar _pBar;
    UIProgressBar _pMP;
    
	GameObject _cHpGameObject;
	GameObject _cMpGameObject;
	
	GameObject _cBloodProtagonist;
    GameObject _cMpProtagonist;
	
	void Awake()
	{
	    RegisterGUI();			
	}
	
	public override bool Init()
	{
		_cBloodProtagonist    = _skillPanel.transform.FindChild("Top/BloodP").gameObject;
        _cMpProtagonist    = _skillPanel.transform.Find("Top/BlueP").gameObject;
        _pBar                 = _cBloodProtagonist.GetComponent<UIProgressBar>();
        _pMP                  = _cMpProtagonist.GetComponent<UIProgressBar>();
		
        SetParentEx(_skillPanel);
		
		return true;
	}
	
	 public override void Hide() 
    {
        if( _skillPanel.active)
        {
            _skillPanel.SetActiveRecursively(false);
        }	
    }
	
	public override void Show() 
    {
        if( _skillPanel.active == false)
        {
            _skillPanel.SetActiveRecursively(true);
        }	


    }
	
	void Update()
	{
		 // Role id 1 is looked up afresh every frame; when it is missing or not a Player, both
		 // bars keep their last values.
		 Player player = SceneManager.RoleMan.GetRole(1) as Player;

         if (player != null)
         {
            float curHP = player.GetCurHp();
            float maxHP = player.GetMaxHp();
            int commonHp = (int)(player.GetCurHp());

            // Health fraction, e.g. 45 of 180 gives 0.25.
            _pBar.Value = curHP / maxHP;

            ModAttribute playModAttribute = (ModAttribute)(player.GetModule(MODULE_TYPE.MT_ATTRIBUTE));

            float pMP = playModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP);
            float maxMP = playModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP);

            
            int commonMP  = (int)(playModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP));
            

            // Same fraction for mana, e.g. 30 of 120 gives 0.25; a zero maximum shows an empty bar.
            _pMP.Value = maxMP > 0f ? pMP / maxMP : 0f;
         }
	}
	
	
}
