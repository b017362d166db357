/*
 * Fills the one-line NPC talk panel from the talk record chosen by par. If no movie is playing, it
 * first puts the player into idle and turns hotkeys off. It then resets the panel and splits the
 * line into a speaker name and a body. Next it shows or hides the two portraits and rebuilds the
 * list of link entries. Mission links are filtered by the player's mission state, and selecting an
 * entry calls PanelManager's SelectList method.
 */
using UnityEngine;

public class NpcTalk_1
{

    public void Exec(int par, int par1)
    {

        // The player is forced to idle and hotkeys are turned off only outside a movie; while a
        // movie plays, both stay as they are.
        if (!MovieManager.MovieMag.IsPlaying())
        {
            KeyManager.hotKeyEnabled = false;
            Player t_player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            ModControlMFS _control = t_player.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            _control.ChangeStateToIdle();
        }
        MouseManager.ShowCursor(true);

        // The panel's box collider grows to 2000 by 2000, so it takes clicks over a far larger
        // area than the visible text.
        PanelManager.itemTextGo.GetComponent<BoxCollider>().size = new Vector3(2000, 2000, 0);

        PanelManager.npcTalkOne.Text = null;

        // Clearing the list first means each call rebuilds the link entries from scratch instead
        // of adding to the old ones.
        PanelManager.listScroll.ClearList(true);

        PanelManager.itemTextGo.SetActiveRecursively(true);
        PanelManager.movieText.GetComponent<UIBistateInteractivePanel>().Reveal();

        var data = GameData.Instance.NpcTalk1Data.GetDataByID(par);

        PanelManager.itemTextGo.transform.position = new Vector3(PanelManager.itemTextGo.transform.position.x, 115.8469f, PanelManager.itemTextGo.transform.position.z);
        SpriteText t_name = (PanelManager.npcTalkOne.transform.parent.FindChild("NAME")).GetComponent<SpriteText>();
        t_name.Text = string.Empty;
        string t_1 = string.Empty;
        string t_2 = string.Empty;
        int t_i = 0;

        // The loop does not stop at the first colon, so t_i ends on the last full-width or ASCII
        // colon. For "Elder:Hi" it ends at 5.
        char[] chars = data.Str1.ToCharArray();
        for (int i = 0; i < data.Str1.Length; i++)
        {
            if (chars[i] == '：' || chars[i] == ':')
            {
                t_i = i;
            }
        }

        // A colon at index 0, or no colon at all, puts the whole line in the body and leaves the
        // name label empty. Otherwise the characters up to and including the colon go to the name.
        // For example, "Elder:Hi" gives the name "Elder:" and the body "Hi" after eight spaces.
        if (t_i > 0)
        {
            for (int i = 0; i < data.Str1.Length; i++)
            {
                if (i <= t_i)
                {
                    t_1 += chars[i];
                }
                else
                {
                    t_2 += chars[i];
                }
            }
            t_name.Text = t_1;
            PanelManager.npcTalkOne.Text = "        " + t_2;
        }
        else
        {
            PanelManager.npcTalkOne.Text = data.Str1;
        }

        // A path of "0" means there is no portrait, so the head is hidden. Any other value shows
        // it at a fixed position with the texture loaded from that path.
        if (data.HeadPathLeft != "0")
        {
            if (PanelManager.m_talkHeadLeft != null && !PanelManager.m_talkHeadLeft.active)
            {
                PanelManager.m_talkHeadLeft.SetActive(true);
            }
            PanelManager.m_talkHeadLeft.transform.position = new Vector3(-9.30078f, 116.60718f, 1);

            PanelManager.m_headLeft.material.mainTexture = ResourceLoader.Load(data.HeadPathLeft, typeof(Texture)) as Texture;
        }
        else if (PanelManager.m_talkHeadLeft != null && PanelManager.m_talkHeadLeft.active)
        {
            PanelManager.m_talkHeadLeft.SetActive(false);
        }

        // The right portrait uses the same "0" rule as the left one and mirrors its x position.
        if (data.HeadPathRight != "0")
        {
            if (PanelManager.m_talkHeadRight != null && !PanelManager.m_talkHeadRight.active)
            {
                PanelManager.m_talkHeadRight.SetActive(true);
            }
            PanelManager.m_talkHeadRight.transform.position = new Vector3(9.30078f, 116.60718f, 1);
            PanelManager.m_headRight.material.mainTexture = ResourceLoader.Load(data.HeadPathRight, typeof(Texture)) as Texture;
        }
        else if (PanelManager.m_talkHeadRight != null && PanelManager.m_talkHeadRight.active)
        {
            PanelManager.m_talkHeadRight.SetActive(false);
        }

        // More than three links turn on the up and down arrows and the slider; three or fewer hide
        // them.
        if (data.LinkDataList.Count > 3)
        {
            PanelManager._UP.active = true;
            PanelManager.itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().active = true;
            PanelManager._DOWN.active = true;
        }
        else
        {
            PanelManager._UP.active = false;
            PanelManager.itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().active = false;
            PanelManager._DOWN.active = false;
        }
        for (int i = 0; i < data.LinkDataList.Count; i++)
        {
            var linkData = data.LinkDataList[i];
            int ID = linkData.LinkDataID;


            string name1OrItemText = linkData.Str;


            // For modules 3, 9 and 22, LinkDataID is read as a mission id. Missions in state
            // MS_None or MS_UnAccept_Canot are skipped. If the player or its mission module is
            // missing, only a warning is logged, and the entry is still added with its raw ID and
            // text.
            if (linkData.LinkMoudleID == 3 || linkData.LinkMoudleID == 9 || linkData.LinkMoudleID == 22)
            {

                int nMissionType = linkData.LinkDataID;

                Player pPlayer = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
                if (pPlayer == null || pPlayer.ModMis == null)
                {
                    Logger.LogWarning("Can't find player or modMission!");
                }
                else
                {
                    MissionState missionState = pPlayer.ModMis.GetMissionState(ID);
                    if (missionState == MissionState.MS_None || missionState == MissionState.MS_UnAccept_Canot)
                        continue;
                    // Modules 3 and 22 list a mission only while it is unaccepted, with ID times
                    // 100. Module 9 lists it while in progress (plus 99) or in MS_Doing_Cmp (plus
                    // 98). For mission 12 in progress, that gives 1299.
                    if (linkData.LinkMoudleID == 3 || linkData.LinkMoudleID == 22)
                    {
                        if (missionState == MissionState.MS_UnAccept)
                            ID = ID * 100;//没有接这个任务
                        else
                            continue;
                    }
                    else
                    {
                        if (missionState == MissionState.MS_Doing)
                            ID = ID * 100 + 99;
                        else if (missionState == MissionState.MS_Doing_Cmp)
                            ID = ID * 100 + 98;
                        else
                            continue;
                    }

                    // The entry's label becomes the mission's name, looked up by the unchanged
                    // mission id.
                    MissionInfo t_info = GameData.Instance.RoleData.GetMissionInfo(nMissionType);
                    name1OrItemText = t_info.Name;
                }
            }

            PanelManager.li = PanelManager.listScroll.CreateItem(PanelManager.listText, name1OrItemText) as UIListItem;
            // The module id and ID are packed into one long as module times 1000000000 plus ID.
            // For example, module 9 with ID 1299 gives 9000001299. The L suffix matters because
            // module 3 alone already gives 3000000000, which is above int.MaxValue.
            PanelManager.li.data = linkData.LinkMoudleID * 1000000000L + ID;

            PanelManager.Image(PanelManager.li.transform.gameObject, linkData.LinkMoudleID, linkData.LinkDataID);
        }
        // On selection, the list calls SelectList on the PanelManager attached to the object
        // tagged UICam.
        PanelManager.listScroll.scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<PanelManager>();
        PanelManager.listScroll.methodToInvokeOnSelect = "SelectList";
    }
}
