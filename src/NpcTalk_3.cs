/*
 * Shows one step of a multi-step NPC dialogue from NpcTalk3Data; the record's AniArr, FaceArr,
 * FaceWrap, SoundArr and TextArr arrays are indexed by the static Index. Exec prepares the panel
 * and portraits and plays the step's face clip, body animation and sound on the chosen role. It
 * then appends the text of steps 0 through the current one and advances Index. PlayMultiAni
 * schedules itself again through TimeOutManager and carries the step number, so its callbacks keep
 * using that step's entry.
 */
using UnityEngine;

public class NpcTalk_3 {

	/// <summary>
	/// Step counter: the entry Exec plays. It is incremented after each completed Exec and cleared
	/// when Exec finds IsPlaying set.
	/// </summary>
	public static int Index = 0;
	
	/// <summary>
	/// Shared position within a body-animation sequence from NpcTalkMultiAniMan.
	/// </summary>
	public static int AniIndex = 0;
	public static bool IsPlaying = false;
	
	/// <summary>
	/// Holds every timeout handle scheduled by PlayMultiAni.
	/// </summary>
	public static System.Collections.Generic.List<TimeOutManager> TimeOutList = new System.Collections.Generic.List<TimeOutManager>();

    public void Exec(int par,int par2)
	{
        if (PanelManager.damageText != null)
        {
			// IsPlaying is set at the end of each Exec. Unless something clears it between calls,
			// this reset puts Index back to 0 and empties the text before the next step.
			if(IsPlaying){
				Index = 0;
				AniIndex = 0;
				PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = string.Empty;
	
				PanelManager.m_headLeft.material.mainTexture = (Texture)ResourceLoader.Load("EZGUI/Main/MonsterTrans", typeof(Texture));
				PanelManager.m_headRight.material.mainTexture = (Texture)ResourceLoader.Load("EZGUI/Main/MonsterTrans", typeof(Texture));
				IsPlaying = false;
			}
			
			MouseManager.ShowCursor(true);
            if (!MovieManager.MovieMag.IsPlaying())
            {
	            KeyManager.hotKeyEnabled = false;
	            Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
	            ModControlMFS mfs = ((ModControlMFS)player.GetModule(MODULE_TYPE.MT_CONTROL_MFS));
				mfs.ChangeStateToIdle();	
            }
            if (!PanelManager.movieText.active)
            {
                PanelManager.movieText.SetActiveRecursively(true);
                PanelManager.movieText.GetComponent<UIBistateInteractivePanel>().Reveal();
            }
            PanelManager.damageText.transform.GetComponent<BoxCollider>().size = new Vector3(2000, 2000, 0);
            PanelManager._bEnabled = true;
			
			NpcTalk_3_DataMan.Talk_3_Data data = GameData.Instance.NpcTalk3Data.GetDataByID(par);
			Role Monster = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);
	        // A portrait path name of "0" hides that side. Portraits sit at x ±9.30078, and the
	        // text is not shifted here.
	        if(Monster != null && Monster.GetHeadPath() != "0"){
				if (data.PathNameLeft != "0"){
					if(PanelManager.m_talkHeadLeft != null)
						if(!PanelManager.m_talkHeadLeft.active)
							PanelManager.m_talkHeadLeft.SetActive(true);
					PanelManager.m_talkHeadLeft.transform.position = new Vector3(-9.30078f, 116.60718f, 1);
					PanelManager.m_headLeft.material.mainTexture = (Texture)ResourceLoader.Load(Monster.GetHeadPath()+"/"+data.PathNameLeft, typeof(Texture));
				}else{
					if(PanelManager.m_talkHeadLeft != null)
						if(PanelManager.m_talkHeadLeft.active)
							PanelManager.m_talkHeadLeft.SetActive(false);
				}
				if (data.PathNameRight != "0"){
					if(PanelManager.m_talkHeadRight != null)
						if(!PanelManager.m_talkHeadRight.active)
							PanelManager.m_talkHeadRight.SetActive(true);
					PanelManager.m_talkHeadRight.transform.position = new Vector3(9.30078f, 116.60718f, 1);
					PanelManager.m_headRight.material.mainTexture = (Texture)ResourceLoader.Load(Monster.GetHeadPath()+"/"+data.PathNameRight, typeof(Texture));
				}else{
					if(PanelManager.m_talkHeadRight != null)
						if(PanelManager.m_talkHeadRight.active)
							PanelManager.m_talkHeadRight.SetActive(false);
				}
			}else{
				if(PanelManager.m_talkHeadRight.active)
					PanelManager.m_talkHeadRight.SetActive(false);
				if(PanelManager.m_talkHeadLeft.active)
					PanelManager.m_talkHeadLeft.SetActive(false);
			}		    
			
			// par2 == 0 uses the record's role. Otherwise Type 1 picks the current player and
			// other types pick the record's role. Only the first branch starts the body animation
			// before the face clip.
			if(par2 == 0)
			{
				Role mon = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);
				if(mon != null)
				{
					ModAnimation ani = ((ModAnimation)mon.GetModule(MODULE_TYPE.MT_MOTION));
					
					if (data.AniArr[Index] != -1)
					{
						PlayMultiAni(data, mon,Index);
					}
					ani.PlayAnimation((ACTION_INDEX)data.FaceArr[Index], 1f, (WrapMode)data.FaceWrap[Index], true, false);
					
					// The sound table is initialized before each PlaySound, and the step's sound
					// ID is played unconditionally.
					GameData.Instance.soundTable.initialize();
					SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound,mon.GetTrans(),data.SoundArr[Index], false);
				}else{
					// Hiding the panel and returning here leaves Index unadvanced.
					PanelManager.movieText.SetActiveRecursively(false);
					return;
				}
			}
			else if (data.Type == 1)
			{
				Role player = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
				if(player != null)
				{
	                ModAnimation ani = ((ModAnimation)player.GetModule(MODULE_TYPE.MT_MOTION));
				
					ani.PlayAnimation((ACTION_INDEX)data.FaceArr[Index], 1f, (WrapMode)data.FaceWrap[Index], true, false);
					if (data.AniArr[Index] != -1)
					{
						PlayMultiAni(data, player,Index);
					}
	                GameData.Instance.soundTable.initialize();
	                SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound,player.GetTrans(),data.SoundArr[Index], false);
				}
			}
			else
			{
				Role mon = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);
				if(mon != null)
				{
					ModAnimation ani = ((ModAnimation)mon.GetModule(MODULE_TYPE.MT_MOTION));
					ani.PlayAnimation((ACTION_INDEX)data.FaceArr[Index], 1f, (WrapMode)data.FaceWrap[Index], true, false);
					if (data.AniArr[Index] != -1)
					{
						PlayMultiAni(data, mon,Index);
					}
	                GameData.Instance.soundTable.initialize();
	                SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound,mon.GetTrans(),data.SoundArr[Index], false);
				}
				else
				{
					PanelManager.movieText.SetActiveRecursively(false);
					return;
				}
			}
			
			
			SpriteText Str = PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>();
				
			// Appends the text of entries 0 through the old Index onto whatever Text already
			// holds. Example: an Index of 1 on entry becomes 2 and adds TextArr[0] then
			// TextArr[1].
			Index++;
		    for (int i = 0; i < Index; i++)
		    {
				Str.Text += data.TextArr[i];
			}
			
			PanelManager.damageText.GetComponent<UIButton>().data = par;
	        
			PanelManager.damageText.GetComponent<UIButton>().scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<PanelManager>();
			// The button carries the record ID and calls CloseTextThree; Index is not set to par
			// here.
			PanelManager.damageText.GetComponent<UIButton>().methodToInvoke = "CloseTextThree";
			
			IsPlaying = true;
		}
    }
	
	/// <summary>
	/// Plays the body animation for step curIndex. Values below 10000 are single action indices,
	/// and larger ones are NpcTalkMultiAniMan sequence IDs. A non-looping clip schedules this
	/// method again with the same curIndex, after the clip length divided by a fixed 1.2.
	/// </summary>
	public void PlayMultiAni(NpcTalk_3_DataMan.Talk_3_Data data,Role role,int curIndex)
	{
		ModAnimation ani = ((ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION));
		if (data.AniArr[curIndex] < 10000)
		{
			// This is true only in a callback after Exec has finished, so the single clip gives
			// way to looped idle.
			if(IsPlaying){
				ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1f, WrapMode.Loop, false, false);
			}else{
				ani.PlayAnimation((ACTION_INDEX)data.AniArr[curIndex], 1f, (WrapMode)data.AniWrap[curIndex], false, false);
				if ((WrapMode)data.AniWrap[curIndex] != WrapMode.Loop)
				{
					TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_3_DataMan.Talk_3_Data,Role,int>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data.AniArr[curIndex]) / 1.2f, PlayMultiAni, data, role, curIndex);
					TimeOutList.Add(time);
				}
			}
		}
		else
		{
			NpcTalk_MultiAniMan.Talk_MultiAni data2 = GameData.Instance.NpcTalkMultiAniMan.GetDataByID(data.AniArr[curIndex]);
			// The sequence ends when all GlobalCount entries have played or the panel is hidden,
			// and the shared AniIndex then rewinds. A looping entry neither schedules a callback
			// nor advances AniIndex.
			if (AniIndex >= data2.GlobalCount || !PanelManager.movieText.active)
			{
				if(IsPlaying){
					ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1f, WrapMode.Loop, false, false);
				}
				AniIndex = 0;
			}
			else
			{
				ani.PlayAnimation((ACTION_INDEX)data2.AniArr[AniIndex], 1f, (WrapMode)data2.AniWrap[AniIndex], false, false);
				if ((WrapMode)data2.AniWrap[AniIndex] != WrapMode.Loop)
				{
					TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_3_DataMan.Talk_3_Data,Role,int>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data2.AniArr[AniIndex]) / 1.2f, PlayMultiAni, data, role,curIndex);
					TimeOutList.Add(time);
					AniIndex++;
				}
			}
		}
	}

	

}
