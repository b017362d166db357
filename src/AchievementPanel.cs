/*
 * Builds and runs an achievement browser with three category tabs, a scrolling list of entries and
 * a detail pane. Init loads a panel prefab and a list-item prefab, makes a copy of the panel,
 * finds its child controls and starts hidden. SetInfo sorts every achievement from the
 * AchievementData singleton into three lists by Type, with finished entries first. SetList copies
 * the chosen list into the scroll list, giving each row a key equal to its index. Clicks arrive
 * through OnChildEZMessage: a key in optionKey switches category, and any other key is read as a
 * row index whose entry SetContent shows. currentOption and lastItemIndex track the shown category
 * and highlighted row, so SetInfo must run before any category or item is activated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementPanel : SynopsisChildBase
{
    private const string uiPath = "EZGUI/NotePlane/AchievementPanel";
    private const string listItemPath = "EZGUI/NotePlane/ListItem";

    /// <summary>
    /// OPTION_COUNT sizes optionBtn, optionKey and pathOption, so all three must stay the same
    /// length; option indexes are clamped to 0..OPTION_COUNT-1.
    /// </summary>
    private const int OPTION_COUNT = 3;
    private GameObject uiObject;
    private GameObject listItemPre;

    private UIButton m_top;
    private UIButton m_down;
    private UISlider  m_slider;

    private const string pathContent = "Middle/Content";
    

    private const string pathMiddle = "Middle";
    private const string pathLeft = "Left";
    private const string pathScrollList = "Left/ScrollList";

    private const string pathFinished = "Middle/Content/FinshedText";
    private const string pathDes = "Middle/Content/Description/Des";
    private const string pathRoleRender = "Middle/Content/Image";

    private const string pathNeed = "Middle/Content/ReqText/Need";
    private const string pathReward = "Middle/Content/RewardText/Reward";

    const string pathItemBack = "Back";
    const string pathItemMark = "Mark";
    //UI
    private GameObject content;
    private Transform middleTrans;
    private Transform leftTrans;

    /// <summary>
    /// 成就列表
    /// </summary>
    private UIScrollList scrollList;

    /// <summary>
    /// 成就描述
    /// </summary>
    private SpriteText description;
    /// <summary>
    /// 完成描述
    /// </summary>
    private SpriteText finished;

    /// <summary>
    /// 角色模型贴图
    /// </summary>
    private MeshRenderer roleRender;

    /// <summary>
    /// 成就限制描述
    /// </summary>
    private SpriteText need;
    /// <summary>
    /// 成就奖励描述
    /// </summary>
    private SpriteText reward;

    /// <summary>
    /// 分类选项
    /// </summary>
    private UIRadioBtn[] optionBtn = new UIRadioBtn[OPTION_COUNT];
    /// <summary>
    /// Paths of the category radio buttons, indexed like optionKey and the three data lists (0
    /// story, 1 batte, 2 miscellany).
    /// </summary>
    private string[] pathOption = new string[] { 
        "Left/Option/Selection1", 
        "Left/Option/Selection2", 
        "Left/Option/Selection3" };



    /// <summary>
    /// Each list holds one achievement Type, finished first and then unfinished, keeping the
    /// singleton's order within each group. A list position is also the row index and the row's
    /// message key.
    /// </summary>
    private List<AchievementData.AchData> storyData = new List<AchievementData.AchData>();
    private List<AchievementData.AchData> batteData = new List<AchievementData.AchData>();
    private List<AchievementData.AchData> miscellanyData = new List<AchievementData.AchData>();


    /// <summary>
    /// 当前激活的选项编号
    /// </summary>
    private int currentOption = -1;
    /// <summary>
    /// 当前激活的项编号
    /// </summary>
    private int currentID = -1;

    /// <summary>
    /// 最后激活按钮的编号
    /// </summary>
    private int lastItemIndex = -1;

    /// <summary>
    /// Keys registered for the category buttons. OnChildEZMessage checks these before parsing a key
    /// as a row number, so they must not be numeric strings.
    /// </summary>
    private string[] optionKey = new string[OPTION_COUNT] { "a", "b", "c" };

    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        // Both prefabs are loaded, but only a missing panel aborts Init; a missing list-item
        // prefab just stops SetList from adding new rows.
        uiObject = ResourceLoader.Load(uiPath, typeof(GameObject)) as GameObject;
        listItemPre = ResourceLoader.Load(listItemPath, typeof(GameObject)) as GameObject;
        if (uiObject == null)
            return false;

        // The prefab reference is replaced by the scene copy, so from here on uiObject is the live
        // panel.
        uiObject = Instantiate(uiObject) as GameObject;
        uiObject.transform.position = Position(GUI_LAYER.UILAYER_ESC, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
        SetParentEx(uiObject);

        // Components must be found before CorrectPos, which reads leftTrans and middleTrans.
        SetComponents(uiObject.transform);

        CorrectPos();
        
        Hide();
        return true;
    }

    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
    {
        // Only release events act; every other event falls through and returns 0.
        if (pt.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {   
            for (int i = 0; i < OPTION_COUNT; i++)
            {
                if (key == optionKey[i])
                {
                    // Clicking the category that is already active does nothing; otherwise the
                    // list is rebuilt and row 0 is shown. Example: with category 0 active, key "b"
                    // gives i = 1, so ChangeOption(1) fills the list from batteData and
                    // ActiveItem(1, 0) shows its first entry.
                    if (currentOption != i)
                    {
                        ChangeOption(i);
                        ActiveItem(i, 0);
                    }         

                    return 0;
                }
            }
            //当前菜单  key 为listitem 编号
            int itemIndex = int.Parse(key);
            
            // Any key that is not a category key is a row index, because SetItemContent registers
            // each row under i.ToString(). A second click on the highlighted row is skipped;
            // otherwise the detail pane and highlight move to that row.
            if(itemIndex != lastItemIndex)
            {
                SetContent(currentOption, itemIndex);
                ActiveItemButton(itemIndex);
            }
        }
        return 0;
    }

    public override void SetInfo()
    {
        // The lists are rebuilt from scratch on each call, so calling SetInfo again picks up new
        // completion states. The scroll list only changes when SetList runs.
        storyData.Clear();
        batteData.Clear();
        miscellanyData.Clear();

        List<AchievementData.AchData> unFinishedStory = new List<AchievementData.AchData>();
        List<AchievementData.AchData> unFinishedBatter = new List<AchievementData.AchData>();
        List<AchievementData.AchData> unFinishedMisceleny = new List<AchievementData.AchData>();
        
        // An entry whose Type is not 0, 1 or 2 matches neither switch and appears in no list.
        foreach (AchievementData.AchData data in Singleton<AchievementData>.GetInstance().Achievement.Values)
        {
            if (data.Finished)
            {
                switch (data.Type)
                {
                    case 0:
                        storyData.Add(data);
                        break;
                    case 1:
                        batteData.Add(data);
                        break;
                    case 2:
                        miscellanyData.Add(data);
                        break;
                }
                continue;
            }

            switch (data.Type)
            {
                case 0:
                    unFinishedStory.Add(data);
                    break;
                case 1:
                    unFinishedBatter.Add(data);
                    break;
                case 2:
                    unFinishedMisceleny.Add(data);
                    break;
            }
        }

        // Appending the unfinished entries after the finished ones puts completed achievements at
        // the top of each category. Example: story entries A (unfinished), B and C (finished), in
        // that order, become B, C, A.
        storyData.AddRange(unFinishedStory);
        batteData.AddRange(unFinishedBatter);
        miscellanyData.AddRange(unFinishedMisceleny);

    }

    protected override void SetComponents(Transform father)
    {
        // A missing content child leaves content null, and SetContentActive then does nothing.
        Transform findTrans = father.Find(pathContent);
        if (findTrans != null)
            content = findTrans.gameObject;

        middleTrans = father.Find(pathMiddle);
        leftTrans = father.Find(pathLeft);
        m_slider = leftTrans.FindChild("ScrollList/Slider").GetComponent<UISlider>();

        // The top and down arrow buttons move the slider through OnCallTop and OnCallBootom.
        m_top = leftTrans.FindChild("top").GetComponent<UIButton>();
        if(m_top != null)
        {
            m_top.AddInputDelegate(OnCallTop);
        }
        m_down = leftTrans.FindChild("down").GetComponent<UIButton>();
        if(m_down != null)
        {
            m_down.AddInputDelegate(OnCallBootom);
        }

        findTrans = father.Find(pathScrollList);
        if (findTrans != null)
            scrollList = findTrans.GetComponent<UIScrollList>();

        findTrans = father.Find(pathDes);
        if (findTrans != null)
            description = findTrans.GetComponent<SpriteText>();

        findTrans = father.Find(pathFinished);
        if (findTrans != null)
            finished = findTrans.GetComponent<SpriteText>();

        findTrans = father.Find(pathRoleRender);
        if (findTrans != null)
            roleRender = findTrans.GetComponent<MeshRenderer>();

        for (int i = 0; i < OPTION_COUNT; i++)
        {
            findTrans = father.Find(pathOption[i]);
            if (findTrans != null)
                optionBtn[i] = findTrans.GetComponent<UIRadioBtn>();

            if (optionBtn[i] != null)
            {
                // Each category button sends its optionKey entry through the child message channel
                // to OnChildEZMessage.
                EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, optionKey[i]);
                optionBtn[i].AddInputDelegate(msg.OnCallBackMethod);
            }
        }

        findTrans = father.Find(pathNeed);
        if (findTrans != null)
            need = findTrans.GetComponent<SpriteText>();

        findTrans = father.Find(pathReward);
        if (findTrans != null)
            reward = findTrans.GetComponent<SpriteText>();
    }

    public override void CorrectPos()
    {
        if (uiObject != null)
        {
            // Moves the whole panel to the child-plane layer, replacing the UILAYER_ESC position
            // set in Init.
            uiObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
            UIButton leftButton = leftTrans.GetComponent<UIButton>();
            // The left column is anchored to the left edge using its own button size, then shifted
            // 7.5 units right on x.
            leftTrans.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, leftButton.width, leftButton.height);
            leftTrans.position = new Vector3(leftTrans.position.x + 7.5f, leftTrans.position.y, leftTrans.position.z); 

            middleTrans.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
        }
    }

    protected override void ChangeOption(int index)
    {
        // Out-of-range indexes select the nearest category: 5 becomes 2, and -1 becomes 0.
        index = Math.Min(index, OPTION_COUNT - 1);
        index = Math.Max(index, 0);

        SetList(index);

        currentOption = index;
        // Resetting lastItemIndex means the next highlight will not try to restore a row from the
        // old list.
        lastItemIndex = -1;
    }

    public override void ActiveOption(int index)
    {
        index = Math.Min(index, OPTION_COUNT - 1);
        index = Math.Max(index, 0);

        // If this radio button was not found, neither the button nor the list changes.
        if (optionBtn[index] != null)
        {
            optionBtn[index].Value = true;
            ChangeOption(index);
        }
    }

    /// <summary>
    /// A single static flag is shared by both arrow handlers and by every instance of this panel.
    /// </summary>
    static bool m_bmove = false;
    /// <summary>
    /// A press moves the slider by 0.005 inside the switch and again below while m_bmove is set, so
    /// it moves 0.01 in total. The listed events clear the flag. Any other event keeps the flag, so
    /// an unlisted event after a press moves the slider again.
    /// </summary>
    private void OnCallTop(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bmove = true;
                m_slider.Value -= 0.005f;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.DOUBLE_PRESS:
                m_bmove = false;
                break;
        }
        if(m_bmove)
        {
            m_slider.Value -= 0.005f;
        }
    }

    /// <summary>
    /// Works like OnCallTop, moving the slider the other way by the same steps.
    /// </summary>
    private void OnCallBootom(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bmove = true;
                m_slider.Value += 0.005f;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_bmove = false;
                break;
            case POINTER_INFO.INPUT_EVENT.DOUBLE_PRESS:
                m_bmove = false;
                break;
        }
        if(m_bmove)
        {
            m_slider.Value += 0.005f;
        }
    }

    /// <summary>
    /// An index past the end of the chosen list hides the detail pane. An option outside 0..2
    /// changes nothing.
    /// </summary>
    protected override void SetContent(int option, int index)
    {
        switch (option)
        {
            case 0:
                if (index < storyData.Count)
                    SetContent(storyData[index]);
                else
                    SetContentActive(false);
                break;
            case 1:
                if (index < batteData.Count)
                    SetContent(batteData[index]);
                else
                    SetContentActive(false);
                break;
            case 2:
                if (index < miscellanyData.Count)
                    SetContent(miscellanyData[index]);
                else
                    SetContentActive(false);

                break;
        }
    }

    /// <summary>
    /// Fills the four text fields and the image from one entry. Setting data.Active marks the entry
    /// as seen, and SetItemContent reads that flag to hide the row's mark the next time the list is
    /// built.
    /// </summary>
    protected void SetContent(AchievementData.AchData data)
    {
        if (data == null)
        {
            SetContentActive(false);
            return;
        }

        description.Text = data.Desc;
        finished.Text = data.Finished ? "已完成" : "未完成";
        need.Text = GetRedText(data);
        reward.Text = GetRewardText(data);

        // The image is loaded from ImagePath. If loading fails, the renderer is switched off so
        // the previous entry's texture is not shown.
        Texture2D texture = ResourceLoader.Load(data.ImagePath, typeof(Texture2D)) as Texture2D;
        if (texture != null)
        {
            roleRender.enabled = true;
            roleRender.material.mainTexture = texture;
        }
        else
        {
            roleRender.enabled = false;
        }

        currentID = data.ID;
        data.Active = true;
        SetContentActive(true);
	}

    /// <summary>
    /// Builds one "name *count" line per reward and skips rewards whose item ID has no config.
    /// Example: a reward pair (id, 5) whose item name is X gives "X *5\n".
    /// </summary>
    private string GetRewardText(AchievementData.AchData data)
    {
        string str = string.Empty;

        for (int i = 0; i < data.Reward.Length; i++)
        {
            ItemPropertyConfig info = null;
            if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID((ulong)data.Reward[i].Key, out info))
            {
                str += info.ITEM_NAME + " *" + data.Reward[i].Value + "\n";
            }
        }

        return str;
    }

    /// <summary>
    /// With child achievements, lists each child's name on its own line and skips IDs the singleton
    /// cannot resolve. Without children, it returns RegDes.
    /// </summary>
    private string GetRedText(AchievementData.AchData data)
    {
        string str = string.Empty;
        if (data.ChildCount > 0)
        {
            for (int i = 0; i < data.ChildCount; ++i)
            {
                AchievementData.AchData childAchData = Singleton<AchievementData>.GetInstance().GetAchData(data.ChildAch[i]);
                if (childAchData != null)
                    str += childAchData.Name + "\n";
            }
        }
        else
        {
            str = data.RegDes;
        }

        return str;
    }

    /// <summary>
    /// ActiveOption rebuilds the list first, so the row exists when ActiveItemButton looks it up.
    /// </summary>
    public override void ActiveItem(int option, int index)
    {
        option = Math.Min(option, OPTION_COUNT - 1);
        option = Math.Max(option, 0);
        
        ActiveOption(option);
        SetContent(option, index);
        ActiveItemButton(index);
    }

    /// <summary>
    /// Rows at or past the list count are ignored. The new row is highlighted, the previous one is
    /// restored, and the index is recorded so OnChildEZMessage can skip repeat clicks.
    /// </summary>
    private void ActiveItemButton(int index)
    {
        if (index >= scrollList.Count)
            return;

        SetContainerActive(index, true);

        if (lastItemIndex >= 0 && lastItemIndex < scrollList.Count)
        {
            SetContainerActive(lastItemIndex, false);
        }

        lastItemIndex = index;

    }

    /// <summary>
    /// Searches the story, battle and miscellany lists in that order and returns false if none
    /// holds the ID. Example: an ID at position 3 of batteData gives option 1 and index 3, which
    /// are passed to ActiveItem.
    /// </summary>
    public override bool ActiveItem(int id)
    {
        int option = -1;
        int index = -1;
        for (int i = 0; i < storyData.Count; i++)
        {
            if (storyData[i].ID == id)
            {
                option = 0;
                index = i;
                break;
            }
        }

        if (option < 0)
        {
            for (int i = 0; i < batteData.Count; i++)
            {
                if (batteData[i].ID == id)
                {
                    option = 1;
                    index = i;
                    break;
                }
            }
        }

        if (option < 0)
        {
            for (int i = 0; i < miscellanyData.Count; i++)
            {
                if (miscellanyData[i].ID == id)
                {
                    option = 2;
                    index = i;
                    break;
                }
            }
        }

        if (option < 0)
            return false;

        ActiveItem(option, index);
        return true;
    }

    /// <summary>
    /// The active row shows its Back button in the disabled state as the highlight and hides its
    /// Mark. The early return keeps GetItem from running on an empty list.
    /// </summary>
    protected override void SetContainerActive(int index, bool active)
    {
        if (scrollList.Count == 0)
            return;

        UIListItemContainer item = scrollList.GetItem(index) as UIListItemContainer;
        UIButton back = item.GetElement(pathItemBack) as UIButton;
        UIButton mark = item.GetElement(pathItemMark) as UIButton;
        if (active)
        {
            back.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            Color color = mark.Color;
            color.a = 0;
            mark.Color = color;
        }
        else
        {
            back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    public override void Start()
    {
        // The lists must be filled before ActiveItem selects an entry from them.
        SetInfo();
        // Selecting the first entry fills the list and highlights row 0, then the content panel is
        // hidden; Show re-activates the page with it, so the page opens on that entry.
        ActiveItem(0,0);
        SetContentActive(false);

    }

    protected override void SetList(int index)
    {
        // An index outside 0..2 keeps this new empty list, so the scroll list is cleared.
        List<AchievementData.AchData> currentData = new List<AchievementData.AchData>();
        switch (index)
        {
            case 0:
                currentData = storyData;
                break;
            case 1:
                currentData = batteData;
                break;
            case 2:
                currentData = miscellanyData;
                break;
        }

        if (scrollList == null)
            return;

        if (currentData == null || currentData.Count == 0)
        {
            scrollList.ClearList(true);
            return;
        }

        // Existing rows are reused: extra rows are removed from the end, the remaining rows are
        // refilled in place, and missing rows are created from the prefab. Example: with 10 rows
        // shown and 4 entries in the new category, 6 rows are removed and 4 are refilled.
        if (scrollList.Count > currentData.Count)
        {
            int deleteNum = scrollList.Count - currentData.Count;
            for (int i = 0; i < deleteNum; i++)
            {
                scrollList.RemoveItem(scrollList.Count - 1, true);
            }
        }
        
        int currentCount = scrollList.Count;
        for (int i = 0; i < currentData.Count; ++i)
        {
            AchievementData.AchData data = currentData[i];

            if (data == null)
                continue;

            if (i >= currentCount)
            {
                //创建子物体
                if (listItemPre == null)
                    return;
                GameObject obj = Instantiate(listItemPre) as GameObject;
                SetItemContent(obj, i.ToString(), data.Name, data.Finished, data.Active);
                scrollList.AddItem(obj);
            }
            else
            {
                GameObject obj = scrollList.GetItem(i).gameObject;
                SetItemContent(obj, i.ToString(), data.Name, data.Finished, data.Active);
            }
        }

        // The slider knob is hidden when all rows fit within viewableArea.y.
        if (scrollList.items.Count < scrollList.viewableArea.y)
            scrollList.slider.knob.transform.active = false;
        else
            scrollList.slider.knob.transform.active = true;
    }
    
    /// <summary>
    /// key is the row index as a string. SetInputDelegate replaces any earlier delegate on a reused
    /// row, so the row reports only its current key.
    /// </summary>
    private void SetItemContent(GameObject container, string key, string text, bool finished, bool active)
    {
        if (container == null)
            return;

        UIListItemContainer item = container.GetComponent<UIListItemContainer>();
        if (item == null)
            return;

        UIButton back = item.GetElement(pathItemBack) as UIButton;

        if (back != null)
        {
            back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            back.Text = text;

            EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key);
            back.SetInputDelegate(msg.OnCallBackMethod);
            if (!finished)
            {
                back.Color = Color.gray;
            }
            else
            {
                back.Color = Color.white;
            }
        }

        back = item.GetElement(pathItemMark) as UIButton;
        if (back != null)
        {
            // The mark is visible only for finished entries that have not been viewed yet (Active
            // false).
            if (finished && !active)
            {
                Color color = back.Color;
                color.a = 1;
                back.Color = color;
            }
            else
            {
                Color color = back.Color;
                color.a = 0;
                back.Color = color;
            }
        }
    }

    private void SetContentActive(bool active)
    {
        if (content == null)
            return;

        // Shows or hides the panel together with all of its children.
        content.SetActiveRecursively(active);
    }


    public override void Show()
    {
        base.Show();

        // Reactivating the panel tree would also show the detail pane, so it is hidden again when
        // the list is empty.
        if (uiObject.active == false)
        {
            uiObject.SetActiveRecursively(true);
            if (scrollList.Count == 0)
                SetContentActive(false);
        }

        // Applies the knob rule again after the panel is reactivated.
        if (scrollList.items.Count < scrollList.viewableArea.y)
            scrollList.slider.knob.transform.active = false;
        else
            scrollList.slider.knob.transform.active = true;
    }

    public override void Hide()
    {
        base.Hide();

        // After the panel is deactivated, assets no longer referenced are unloaded, including
        // textures SetContent loaded that are no longer in use.
        if (uiObject.active)
        {
            uiObject.SetActiveRecursively(false);
            ResourceLoader.UnloadUnusedAssets();
        }
    }


}
