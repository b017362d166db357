/*
 * Shows one line of NPC dialogue from the NpcTalk2Data table. Exec clears any dialogue still
 * marked as playing, stops the player, reveals the panel and portraits, starts the speaker's body
 * and face animations and sound, then splits the text into a green speaker label and up to four
 * body lines. PlayMultiAni and PlayFaceMultiAni play either one clip or a sequence from
 * NpcTalkMultiAniMan, and schedule themselves again through TimeOutManager after each non-looping
 * clip. They share the static IsPlaying, AniIndex, FaceIndex and TimeOutList with Exec, and Exec
 * sets IsPlaying only at its end.
 */
using UnityEngine;

public class NpcTalk_2
{
    /// <summary>
    /// Set to the shown record's ID at the end of Exec, and cleared when a playing dialogue is
    /// reset.
    /// </summary>
    public static int Index;

    /// <summary>
    /// Position in the current body-animation sequence. PlayMultiAni advances it after each
    /// non-looping step, and it is reset to 0 when the sequence ends or when Exec replaces a
    /// playing dialogue.
    /// </summary>
    public static int AniIndex = 0;
    /// <summary>
    /// Same as AniIndex, but for the face sequence driven by PlayFaceMultiAni.
    /// </summary>
    public static int FaceIndex = 0;
    /// <summary>
    /// True from the end of a completed Exec until the next Exec resets it. The animation methods
    /// read it to choose between the scripted clip and the fallback loop.
    /// </summary>
    public static bool IsPlaying = false;

    /// <summary>
    /// Index of the last colon in the dialogue string, recomputed on every Exec; 0 means no speaker
    /// label.
    /// </summary>
    private int m;

    /// <summary>
    /// Every timeout handle scheduled by the two animation methods is appended here.
    /// </summary>
    public static System.Collections.Generic.List<TimeOutManager> TimeOutList = new System.Collections.Generic.List<TimeOutManager>();

    /// <summary>
    /// par is the NpcTalk2Data record ID. par2 == 0 makes the record's Type/MonsterID role the
    /// speaker. Otherwise Type 1 selects the current player, and any other Type selects the
    /// looked-up role, which may also turn to face the player. Nothing happens when damageText is
    /// null.
    /// </summary>
    public void Exec(int par, int par2)
    {
        if (PanelManager.damageText != null)
        {
            // Tears down a dialogue still on screen: its speaker label is cleared and both
            // portraits are blanked with the MonsterTrans texture.
            if (IsPlaying)
            {
                Index = 0;
                AniIndex = 0;
                FaceIndex = 0;
                PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = string.Empty;

                PanelManager.m_headLeft.material.mainTexture = (Texture)ResourceLoader.Load("EZGUI/Main/MonsterTrans", typeof(Texture));
                PanelManager.m_headRight.material.mainTexture = (Texture)ResourceLoader.Load("EZGUI/Main/MonsterTrans", typeof(Texture));
                IsPlaying = false;
            }

            MouseManager.ShowCursor(true);
            // While a movie plays, hotkeys and the player's control state are left as they are.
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
            // Enlarges the collider of the text button, which is wired to CloseText below, to 2000
            // by 2000, giving it a large hit area.
            PanelManager.damageText.transform.GetComponent<BoxCollider>().size = new Vector3(2000, 2000, 0);
            PanelManager._bEnabled = true;

            if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(PanelManager.damageText.transform, 15);
            }
            // The record's Type and MonsterID pick the role. A head path of "0" means the role has
            // no portraits.
            NpcTalk_2_DataMan.Talk_2_Data data = GameData.Instance.NpcTalk2Data.GetDataByID(par);
            Role Monster = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);
            // Each side's portrait is shown only when its path name is not "0"; its texture loads
            // from the role's head path plus that name.
            if (Monster != null && Monster.GetHeadPath() != "0")
            {
                // left role talkting
                if (data.PathNameLeft != "0")
                {
                    if (PanelManager.m_talkHeadLeft != null)
                        if (!PanelManager.m_talkHeadLeft.active)
                            PanelManager.m_talkHeadLeft.SetActive(true);

                    PanelManager.m_talkHeadLeft.transform.position = new Vector3(-9.50078f, 116.60718f, 1);

                    // A left portrait offsets the text 1.8 to the right of the panel's x.
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x + 1.8f, PanelManager.damageText.transform.position.y,
                        PanelManager.movieText.transform.position.z - 1);

                    PanelManager.m_headLeft.material.mainTexture = (Texture)ResourceLoader.Load(Monster.GetHeadPath() + "/" + data.PathNameLeft, typeof(Texture));
                }
                else
                {
                    if (PanelManager.m_talkHeadLeft != null)
                        if (PanelManager.m_talkHeadLeft.active)
                            PanelManager.m_talkHeadLeft.SetActive(false);
                }
                // right role talkting	
                if (data.PathNameRight != "0")
                {
                    if (PanelManager.m_talkHeadRight != null)
                        if (!PanelManager.m_talkHeadRight.active)
                            PanelManager.m_talkHeadRight.SetActive(true);

                    PanelManager.m_talkHeadRight.transform.position = new Vector3(9.50078f, 116.60718f, 1);

                    // A right portrait alone offsets the text 1.6 to the left of the panel's x.
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x - 1.6f, PanelManager.damageText.transform.position.y,
                        PanelManager.movieText.transform.position.z - 1);

                    PanelManager.m_headRight.material.mainTexture = (Texture)ResourceLoader.Load(Monster.GetHeadPath() + "/" + data.PathNameRight, typeof(Texture));
                }
                else
                {
                    if (PanelManager.m_talkHeadRight != null)
                        if (PanelManager.m_talkHeadRight.active)
                            PanelManager.m_talkHeadRight.SetActive(false);
                }
                // With both portraits shown, the +1.8 left offset replaces the right offset set
                // just above.
                if (data.PathNameRight != "0" && data.PathNameLeft != "0")
                {
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x + 1.8f, PanelManager.damageText.transform.position.y,
                        PanelManager.movieText.transform.position.z - 1);
                }
            }
            else
            {
                // No role or no head path: hide both portraits.
                if (PanelManager.m_talkHeadRight.active)
                    PanelManager.m_talkHeadRight.SetActive(false);
                if (PanelManager.m_talkHeadLeft.active)
                    PanelManager.m_talkHeadLeft.SetActive(false);
            }

            if (par2 == 0)
            {
                Role mon = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);

                if (mon != null)
                {
                    ModAnimation ani = ((ModAnimation)mon.GetModule(MODULE_TYPE.MT_MOTION));

                    if (data.AniIndex != -1)
                    {
                        PlayMultiAni(data, mon);
                    }

                    if (data.FaceName != -1)
                    {
                        PlayFaceMultiAni(data, mon);
                    }

                    if (data.SoundID != 0)
                    {
                        SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, mon.GetTrans(), data.SoundID, false);
                    }
                }
                else
                {
                    // Without the speaking role the panel is hidden and Exec returns before the
                    // text is filled, so IsPlaying stays false.
                    PanelManager.movieText.SetActiveRecursively(false);
                    return;
                }
            }
            else if (data.Type == 1)
            {
                Role player = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                if (player != null)
                {
                    ModAnimation ani = ((ModAnimation)player.GetModule(MODULE_TYPE.MT_MOTION));
                    if (data.AniIndex != -1)
                    {
                        PlayMultiAni(data, player);
                    }
                    if (data.FaceName != -1)
                    {
                        PlayFaceMultiAni(data, player);
                    }
                    if (data.SoundID != 0)
                    {
                        SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, player.GetTrans(), data.SoundID, false);
                    }
                }
            }
            else
            {
                Role mon = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)data.Type, data.MonsterID);
                if (mon != null)
                {
                    ModAnimation ani = ((ModAnimation)mon.GetModule(MODULE_TYPE.MT_MOTION));
                    if (data.AniIndex != -1)
                    {
                        PlayMultiAni(data, mon);
                    }

                    if (data.FaceName != -1)
                    {
                        PlayFaceMultiAni(data, mon);
                    }

                    // An fSpeedRotation of -1 disables turning. srcRotation is stored only while
                    // it is still identity, so a repeated Exec keeps the first rotation. The
                    // target takes the role's own height, so LookAt turns the role only around the
                    // vertical axis.
                    if (data.fSpeedRotation != -1)
                    {
                        if (data.srcRotation == Quaternion.identity)
                            data.srcRotation = mon.GetRat();

                        // 转向玩家
                        Vector3 targetPos = Player.Instance.GetPos();

                        targetPos[1] = mon.GetPos().y;
                        mon.GetTrans().LookAt(targetPos);
                    }
                    if (data.SoundID != 0)
                    {
                        SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, mon.GetTrans(), data.SoundID, false);
                    }
                }
                else
                {
                    PanelManager.movieText.SetActiveRecursively(false);
                    return;
                }
            }

            // All five text lines are blanked before the new text is split into them.
            SpriteText StrOrig = PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>();
            StrOrig.Text = string.Empty;

            SpriteText Str1 = PanelManager.damageText.transform.FindChild("Text1").GetComponent<SpriteText>();
            Str1.Text = string.Empty;

            SpriteText Str2 = PanelManager.damageText.transform.FindChild("Text2").GetComponent<SpriteText>();
            Str2.Text = string.Empty;

            SpriteText Str3 = PanelManager.damageText.transform.FindChild("Text3").GetComponent<SpriteText>();
            Str3.Text = string.Empty;

            SpriteText Str4 = PanelManager.damageText.transform.FindChild("Text4").GetComponent<SpriteText>();
            Str4.Text = string.Empty;


            string tmpStr = string.Empty;
            string tmpStr1 = string.Empty;
            string tmpStr2 = string.Empty;
            string tmpStr3 = string.Empty;
            string tmpStr4 = string.Empty;
            string tmpStr5 = string.Empty;

            m = 0;
            char[] cname = data.Str2.ToCharArray();

            // The loop keeps the last full-width or ASCII colon, so with several colons everything
            // up to the final one goes into the speaker label.
            for (int i = 0; i < data.Str2.Length; i++)
            {
                if (cname[i] == '：' || cname[i] == ':')
                {
                    m = i;
                }
            }

            // A colon at index 0 gives m == 0, and the whole string is then treated as body text.
            if (m > 0)
            {
                for (int i = 0; i < data.Str2.Length; ++i)
                {
                    if (i <= m)
                        tmpStr += cname[i];
                    else
                        tmpStr1 += cname[i];
                }

                char[] cname1 = tmpStr1.ToCharArray();
                // Body text is cut by character index: 0–20 (21 chars) go to the first line, and
                // 21–43, 44–66 and 67–89 (23 each) go to the next three. Characters past index 89
                // are dropped. Example: a 30-char string with its colon at index 4 gives 5 chars
                // to the label, 21 to line one and 4 to line two.
                for (int i = 0; i < tmpStr1.Length; ++i)
                {
                    if (i <= 20)
                        tmpStr2 += cname1[i];
                    else if (20 < i && i <= 43)
                        tmpStr3 += cname1[i];
                    else if (43 < i && i <= 66)
                        tmpStr4 += cname1[i];
                    else if (66 < i && i <= 89)
                        tmpStr5 += cname1[i];
                }

                StrOrig.Text = tmpStr;
                // The first body line gets eight leading spaces; the other three start flush.
                Str1.Text = "        " + tmpStr2;

                Str2.Text = tmpStr3;
                Str3.Text = tmpStr4;
                Str4.Text = tmpStr5;

            }
            else
            {
                char[] cname1 = data.Str2.ToCharArray();
                for (int i = 0; i < data.Str2.Length; ++i)
                {
                    if (i <= 20)
                        tmpStr2 += cname1[i];
                    else if (20 < i && i <= 43)
                        tmpStr3 += cname1[i];
                    else if (43 < i && i <= 66)
                        tmpStr4 += cname1[i];
                    else if (66 < i && i <= 89)
                        tmpStr5 += cname1[i];
                }

                Str1.Text = "        " + tmpStr2;

                Str2.Text = tmpStr3;
                Str3.Text = tmpStr4;
                Str4.Text = tmpStr5;

                // With no speaker label, the block's x depends on total length. Length 16 or more
                // aligns it with the panel, 0–10 shifts it 4 right, and 11–15 shifts it 2 right.
                // This overrides the portrait offsets set above.
                if (data.Str2.Length >= 16)
                {
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x, PanelManager.damageText.transform.position.y,
                    PanelManager.movieText.transform.position.z - 1);
                }
                else if (0 <= data.Str2.Length && data.Str2.Length <= 10)
                {
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x + 4, PanelManager.damageText.transform.position.y,
                    PanelManager.movieText.transform.position.z - 1);
                }
                else if (10 < data.Str2.Length && data.Str2.Length <= 15)
                {
                    PanelManager.damageText.transform.position = new Vector3(PanelManager.movieText.transform.position.x + 2, PanelManager.damageText.transform.position.y,
                    PanelManager.movieText.transform.position.z - 1);
                }
            }

            // Fixed line slots: the label sits at 1.53 and the body lines at 0.84, 0.24, -0.36 and
            // -0.96. The first gap is 0.69 and the rest are 0.6.
            StrOrig.transform.localPosition = new Vector3(-7.1f, 1.53f, -0.1f);
            Str1.transform.localPosition = new Vector3(-7.1f, 0.84f, -0.1f);
            Str2.transform.localPosition = new Vector3(-7.1f, 0.24f, -0.1f);
            Str3.transform.localPosition = new Vector3(-7.1f, -0.36f, -0.1f);
            Str4.transform.localPosition = new Vector3(-7.1f, -0.96f, -0.1f);

            // The button carries the record ID and calls CloseText on the PanelManager of the
            // object tagged UICam.
            Index = par;
            PanelManager.damageText.GetComponent<UIButton>().data = par;

            PanelManager.damageText.GetComponent<UIButton>().scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<PanelManager>();
            PanelManager.damageText.GetComponent<UIButton>().methodToInvoke = "CloseText";

            // Default colours are a green speaker label and white body lines; two record IDs
            // override them below.
            StrOrig.Color = Color.green;
            Str1.Color = Color.white;
            Str2.Color = Color.white;
            Str3.Color = Color.white;
            Str4.Color = Color.white;

            if (data.ID == 1107009)
            {
                StrOrig.Color = Color.green;
                Str1.Color = Color.green;
                Str2.Color = Color.green;
                Str3.Color = Color.green;
                Str4.Color = Color.green;
            }

            if (data.ID == 1110033)
            {
                StrOrig.Color = Color.green;
                Str1.Color = Color.red;
                Str2.Color = Color.red;
                Str3.Color = Color.red;
                Str4.Color = Color.red;
            }

            // Set last, so the animation calls made during this Exec saw false and played their
            // scripted clips.
            IsPlaying = true;
        }
    }

    /// <summary>
    /// Plays the record's body animation. An AniIndex below 10000 is a single action index;
    /// otherwise it is an NpcTalkMultiAniMan ID whose AniArr/AniWrap entries play in turn. Each
    /// non-looping clip schedules this method again after GetAnimationLength / (SpeedRateBase *
    /// m_fAniSpeed).
    /// </summary>
    public void PlayMultiAni(NpcTalk_2_DataMan.Talk_2_Data data, Role role)
    {
        ModAnimation ani = ((ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION));
        if (data.AniIndex < 10000)
        {
            // This is true only in a timed callback after Exec has finished, so a single clip is
            // followed by looped idle.
            if (IsPlaying)
            {
                ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1f, WrapMode.Loop, false, false);
            }
            else
            {
                AniInfo.AniInfoNode node = ani.GetAniInfoNodeByIdx((ACTION_INDEX)data.AniIndex);
                // An action with no info node plays nothing and schedules no callback.
                if (node == null)
                    return;

                // Action 100 is forced to loop, and the change is written back into the record, so
                // this action schedules no callback.
                if (data.AniIndex == 100)
                    data.AniWrap = (int)WrapMode.Loop;

                ani.PlayAnimation((ACTION_INDEX)data.AniIndex, 1f, (WrapMode)data.AniWrap, false, false);
                if ((WrapMode)data.AniWrap != WrapMode.Loop)
                {
                    TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_2_DataMan.Talk_2_Data, Role>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data.AniIndex) / (node.SpeedRateBase * ani.m_fAniSpeed), PlayMultiAni, data, role);
                    TimeOutList.Add(time);
                }
            }
        }
        else
        {
            NpcTalk_MultiAniMan.Talk_MultiAni data2 = GameData.Instance.NpcTalkMultiAniMan.GetDataByID(data.AniIndex);
            // The sequence ends when every entry has played or the panel has been hidden. Idle
            // resumes only if a dialogue is still marked playing, and the shared AniIndex rewinds.
            // Example with GlobalCount 3 and non-looping entries: successive calls play entries 0,
            // 1 and 2, and the fourth call ends the sequence.
            if (AniIndex >= data2.GlobalCount || !PanelManager.movieText.active)
            {
                if (IsPlaying)
                {
                    ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1f, WrapMode.Loop, false, false);
                }
                AniIndex = 0;
            }
            else
            {
                AniInfo.AniInfoNode node = ani.GetAniInfoNodeByIdx((ACTION_INDEX)data2.AniArr[AniIndex]);
                if (node == null)
                    return;

                if (data2.AniArr[AniIndex] == 100)
                    data2.AniWrap[AniIndex] = (int)WrapMode.Loop;

                ani.PlayAnimation((ACTION_INDEX)data2.AniArr[AniIndex], 1f, (WrapMode)data2.AniWrap[AniIndex], false, false);

                // A looping entry schedules nothing and does not advance AniIndex, so the sequence
                // stays on that entry.
                if ((WrapMode)data2.AniWrap[AniIndex] != WrapMode.Loop)
                {
                    TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_2_DataMan.Talk_2_Data, Role>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data2.AniArr[AniIndex]) / (node.SpeedRateBase * ani.m_fAniSpeed), PlayMultiAni, data, role);
                    TimeOutList.Add(time);

                    AniIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Face version of PlayMultiAni, driven by FaceName and FaceIndex. It passes true as the fourth
    /// PlayAnimation argument and falls back to the looped AN_FACE action instead of idle. A single
    /// face clip takes its wrap mode from the record's AniWrap, and action 100 is not forced to
    /// loop here.
    /// </summary>
    public void PlayFaceMultiAni(NpcTalk_2_DataMan.Talk_2_Data data, Role role)
    {
        ModAnimation ani = ((ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION));
        if (data.FaceName < 10000)
        {
            if (IsPlaying)
            {
                ani.PlayAnimation(ACTION_INDEX.AN_FACE, 1f, WrapMode.Loop, true, false);
            }
            else
            {
                AniInfo.AniInfoNode node = ani.GetAniInfoNodeByIdx((ACTION_INDEX)data.FaceName);
                if (node == null)
                    return;

                ani.PlayAnimation((ACTION_INDEX)data.FaceName, 1f, (WrapMode)data.AniWrap, true, false);

                if ((WrapMode)data.AniWrap != WrapMode.Loop)
                {
                    TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_2_DataMan.Talk_2_Data, Role>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data.FaceName) / (node.SpeedRateBase * ani.m_fAniSpeed), PlayFaceMultiAni, data, role);
                    TimeOutList.Add(time);
                }
            }
        }
        else
        {
            NpcTalk_MultiAniMan.Talk_MultiAni data2 = GameData.Instance.NpcTalkMultiAniMan.GetDataByID(data.FaceName);
            // Same end test as the body sequence, but on the shared FaceIndex.
            if (FaceIndex >= data2.GlobalCount || !PanelManager.movieText.active)
            {
                if (IsPlaying)
                {
                    ani.PlayAnimation(ACTION_INDEX.AN_FACE, 1f, WrapMode.Loop, true, false);
                }
                FaceIndex = 0;
            }
            else
            {
                AniInfo.AniInfoNode node = ani.GetAniInfoNodeByIdx((ACTION_INDEX)data2.AniArr[FaceIndex]);
                if (node == null)
                    return;

                ani.PlayAnimation((ACTION_INDEX)data2.AniArr[FaceIndex], 1f, (WrapMode)data2.AniWrap[FaceIndex], true, false);

                if ((WrapMode)data2.AniWrap[FaceIndex] != WrapMode.Loop)
                {
                    TimeOutManager time = TimeOutManager.SetTimeOut<NpcTalk_2_DataMan.Talk_2_Data, Role>(role.GetTrans(), ani.GetAnimationLength((ACTION_INDEX)data2.AniArr[FaceIndex]) / (node.SpeedRateBase * ani.m_fAniSpeed), PlayFaceMultiAni, data, role);
                    TimeOutList.Add(time);

                    FaceIndex++;
                }
            }
        }
    }
} 
