/*
 * Drives a guide panel that sorts guide entries from GuidData into four categories by their Type
 * (0 to 3). It lists the names of one category in a left-hand scroll list and shows the picked
 * entry's title, description and image in the middle. Init loads and instantiates the prefab,
 * caches its parts and hides it, and Start buckets the IDs with SetInfo before selecting the first
 * entry of category 0. Taps come back through OnChildEZMessage: option keys "a" to "d" switch
 * category through ChangeOption and SetList, and numeric keys from list rows show one entry.
 * currentOption and lastItemIndex hold the selection these methods share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuidDisplayPlane : SynopsisChildBase
{
    private GameObject uiObject = null;
    private GameObject listItemPre = null;
    private GameObject content = null;
    private Transform middleTrans = null;
    private Transform leftTrans = null;

    private UIScrollList scrollList = null;
    private SpriteText description = null;
    private SpriteText title = null;
    private MeshRenderer roleRender = null;

    /// <summary>
    /// Radio buttons for the four categories; slot i is found at pathOption[i] and reports taps
    /// under optionKey[i], so the three arrays must stay in the same order.
    /// </summary>
    private UIRadioBtn[] optionBtn = new UIRadioBtn[OPTION_COUNT];
    private string[] pathOption = new string[OPTION_COUNT]
    {
        "Left/Option/Selection1",
        "Left/Option/Selection2",
        "Left/Option/Selection3",
        "Left/Option/Selection4",
    };

    /// <summary>
    /// Entry IDs per category, filled by SetInfo in the enumeration order of the data dictionary;
    /// row i of the scroll list shows the entry at position i of the current category's list.
    /// </summary>
    private List<int> district = new List<int>();
    private List<int> food     = new List<int>();
    private List<int> culture  = new List<int>();
    private List<int> treasure = new List<int>();

    /// <summary>
    /// -1 means no category or row selected yet; lastItemIndex is the highlighted row and is reset
    /// whenever the list is rebuilt.
    /// </summary>
    private int currentOption   = -1;
    /// <summary>
    /// Set to the ID of the entry last shown by SetContent(int).
    /// </summary>
    private int currentID       = -1;
    private int lastItemIndex   = -1;

    private const string uiPath         = "EZGUI/NotePlane/GuidPlane";
    private const string listItemPath   = "EZGUI/NotePlane/ListItem";

    private const int OPTION_COUNT = 4;

    private const string pathContent    = "Middle/Content";
    private const string pathMiddle     = "Middle";
    private const string pathLeft       = "Left";

    private const string pathScrollList = "Left/ScrollList";

    private const string pathTitle     = "Middle/Content/Title";
    private const string pathDes       = "Middle/Content/Description";
    private const string pathRoleRender = "Middle/Content/Image";

    private const string pathItemBack  = "Back";
    private const string pathItemMark  = "Mark";

    /// <summary>
    /// Input keys of the option buttons; OnChildEZMessage tests these first and parses any other
    /// key as a row index.
    /// </summary>
    private string[] optionKey = new string[OPTION_COUNT] {"a", "b", "c", "d"};

	// Use this for initialization
	private void Awake () 
    {
        RegisterGUI();
	}

    /// <summary>
    /// Returns false only when the panel prefab fails to load; a missing list-item prefab still
    /// succeeds, and SetList then stops adding rows.
    /// </summary>
    public override bool Init()
    {
        uiObject = ResourceLoader.Load(uiPath, typeof(GameObject)) as GameObject;
        listItemPre = ResourceLoader.Load(listItemPath, typeof(GameObject)) as GameObject;

        if (null == uiObject) { return false; };

        // Replaces the loaded prefab reference with its instance, so later code works on the scene
        // copy.
        uiObject = Instantiate(uiObject) as GameObject;
        uiObject.transform.position = Position(GUI_LAYER.UILAYER_ESC, GUI_POS.UIPOS_MIDDLE);
        SetParentEx(uiObject);

        // Components must be cached before CorrectPos, which uses the left and middle transforms.
        SetComponents(uiObject.transform);
        CorrectPos();

        // The panel starts hidden; Hide deactivates the instance and unloads unused assets.
        Hide();

        return true;
    }

    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
    {
        // Only taps are handled; every other pointer event falls through and returns 0.
        if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < OPTION_COUNT; i++)
            {
                if (key == optionKey[i])
                {
                    // Retapping the current category does nothing; otherwise the list is rebuilt
                    // and its first entry is shown.
                    if (currentOption != i)
                    {
                        ChangeOption(i);
                        ActiveItem(i, 0);
                    }

                    return 0;
                }
            }

            // Any key that is not an option key comes from a list row, whose key SetItemContent
            // set to the row index as a string, e.g. "2" for the third row; a non-numeric key
            // would make int.Parse throw.
            int idex = int.Parse(key);
            // Tapping the row already highlighted is ignored, which also keeps ActiveItem from
            // un-highlighting it.
            if (idex != lastItemIndex)
            {
                SetContent(currentOption, idex);
                ActiveItem(idex);
            }
        }
        return 0;
    }

    public override void SetInfo()
    {
        // Clearing first makes repeated calls rebuild the lists instead of appending duplicates;
        // null entries and types outside 0 to 3 are skipped.
        district.Clear();
        food.Clear();
        culture.Clear();
        treasure.Clear();

        foreach (GuidData.Data data in Singleton<GuidData>.GetInstance().DATA.Values)
        {
            if (null == data) { continue; }

            switch (data.Type)
            {
                case 0:
                    district.Add(data.ID);
                    break;

                case 1:
                    food.Add(data.ID);
                    break;

                case 2:
                    culture.Add(data.ID);
                    break;

                case 3:
                    treasure.Add(data.ID);
                    break;
            }
        }
    }

    protected override void SetComponents(Transform father)
    {
        // Every lookup is guarded, so a missing child leaves its field null instead of throwing
        // here.
        Transform child = father.Find(pathContent);
        if (null != child) { content = child.gameObject; }
        middleTrans = father.Find(pathMiddle);
        leftTrans = father.Find(pathLeft);

        child = father.Find(pathScrollList);
        if (null != child) { scrollList = child.GetComponent<UIScrollList>(); }

        child = father.Find(pathDes);
        if (null != child) { description = child.GetComponent<SpriteText>(); }

        child = father.Find(pathTitle);
        if (null != child) { title = child.GetComponent<SpriteText>(); }

        child = father.Find(pathRoleRender);
        if (null != child) { roleRender = child.GetComponent<MeshRenderer>(); }

        for (int i = 0; i < OPTION_COUNT; i++)
        {
            child = father.Find(pathOption[i]);
            if (null != child) { optionBtn[i] = child.GetComponent<UIRadioBtn>(); }

            // Each found option button reports taps under its key, which routes them to
            // OnChildEZMessage.
            if (null != optionBtn[i])
            {
                EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, optionKey[i]);
                optionBtn[i].AddInputDelegate(msg.OnCallBackMethod);
            }
        }
    }

    public override void CorrectPos()
    {
        if (null != uiObject)
        {
            uiObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
            // Needs leftTrans with a UIButton, whose size is passed to Position to place the left
            // panel against the left edge; its x coordinate is then replaced with a fixed value
            // while y and z are kept.
            UIButton leftBtn = leftTrans.GetComponent<UIButton>();
            leftTrans.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, leftBtn.width, leftBtn.height);
            leftTrans.position = new Vector3(-9.626343f, leftTrans.position.y, leftTrans.position.z);
            middleTrans.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
        }
    }

    /// <summary>
    /// Clamps the index into 0 to 3, e.g. 7 becomes 3, rebuilds the list for that category and
    /// clears lastItemIndex so the next highlight does not touch a row from the old list.
    /// </summary>
    protected override void ChangeOption(int index)
    {
        index = Mathf.Clamp(index, 0, 3);
        SetList(index);

        currentOption = index;
        lastItemIndex = -1;
    }

    /// <summary>
    /// Checks the radio button and rebuilds the list; when that button was not found nothing
    /// changes, not even the category.
    /// </summary>
    public override void ActiveOption(int index)
    {
        index = Mathf.Clamp(index, 0, 3);

        if (null != optionBtn[index])
        {
            optionBtn[index].Value = true;
            ChangeOption(index);
        }
    }

    /// <summary>
    /// Maps a row index to an entry ID in the chosen category; an index past the end hides the
    /// content area, and an option outside 0 to 3 changes nothing.
    /// </summary>
    protected override void SetContent(int option, int index)
    {
        switch (option)
        {
            case 0:
                if (index < district.Count) { SetContent(district[index]); }
                else { SetContentActive(false); }
                break;

            case 1:
                if (index < food.Count) { SetContent(food[index]); }
                else { SetContentActive(false); }
                break;

            case 2:
                if (index < culture.Count) { SetContent(culture[index]); }
                else { SetContentActive(false); }
                break;

            case 3:
                if (index < treasure.Count) { SetContent(treasure[index]); }
                else { SetContentActive(false); }
                break;
        }
    }

    /// <summary>
    /// Fills title and description from the entry, loads its image by path and hides the image
    /// renderer when no texture loads; an unknown ID hides the whole content area instead.
    /// </summary>
    protected override void SetContent(int id)
    {
        GuidData.Data data = Singleton<GuidData>.GetInstance().GetData(id);

        if (null == data) 
        {
            SetContentActive(false);
            return;
        }

        description.Text = data.Description;
        title.Text = data.Name;

        Texture2D texture = ResourceLoader.Load(data.ImagePath, typeof(Texture2D)) as Texture2D;
        if (null != texture)
        {
            roleRender.enabled = true;
            roleRender.material.mainTexture = texture;
        }
        else
        {
            roleRender.enabled = false;
        }

        currentID = id;

        SetContentActive(true);
    }

    /// <summary>
    /// Public selection entry: selects the category (which rebuilds its list), shows the entry at
    /// index and highlights its row; Start calls it with (0, 0).
    /// </summary>
    public override void ActiveItem(int option, int index)
    {
        option = Mathf.Clamp(option, 0, 3);
        ActiveOption(option);

        SetContent(option, index);
        ActiveItem(index);
    }

    /// <summary>
    /// Highlights the new row before un-highlighting the previous one, so callers skip the index
    /// already in lastItemIndex: for it the second call would return the row to NORMAL. An index at
    /// or past the row count is ignored.
    /// </summary>
    private void ActiveItem(int index)
    {
        if (index >= scrollList.Count)
        {return;}

        SetContainerActive(index, true);
        if (lastItemIndex >= 0 && lastItemIndex < scrollList.Count)
        {
            SetContainerActive(lastItemIndex, false);
        }

        lastItemIndex = index;
    }

    /// <summary>
    /// A selected row shows its back button in the DISABLED state with the mark made fully
    /// transparent; deselecting only sets the back button to NORMAL and leaves the mark as it is.
    /// Does nothing on an empty list.
    /// </summary>
    protected override void SetContainerActive(int index, bool active)
    {
        if (0 == scrollList.Count) {return;}

        UIListItemContainer container = scrollList.GetItem(index) as UIListItemContainer;
        UIButton back = container.GetElement(pathItemBack) as UIButton;
        UIButton mask = container.GetElement(pathItemMark) as UIButton;

        if (active)
        {
            back.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            Color color = mask.Color;
            color.a = 0f;
            mask.Color = color;
        }
        else
        {
            back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    public override void Start()
    {
        // Content is hidden after the first entry is selected, so the middle area stays empty
        // until a row is tapped while row 0 still shows as highlighted.
        SetInfo();
        ActiveItem(0, 0);
        SetContentActive(false);
    }

    /// <summary>
    /// Rebuilds the scroll list to match a category, reusing rows: with 5 rows and 3 IDs the last 2
    /// rows are removed and rows 0 to 2 updated; with 5 rows and 7 IDs rows 0 to 4 are updated and
    /// 2 rows are created from the list-item prefab.
    /// </summary>
    protected override void SetList(int index)
    {
        List<int> list = new List<int>();

        // The category list is assigned by reference, not copied; an index outside 0 to 3 keeps
        // the empty list and so clears the scroll list.
        switch (index)
        {
            case 0:
                list = district;
                break;

            case 1:
                list = food;
                break;

            case 2:
                list = culture;
                break;

            case 3:
                list = treasure;
                break;
        }

        if (null == scrollList) { return; }

        if (null == list || 0 == list.Count)
        {
            scrollList.ClearList(true);
            return;
        }

        // Surplus rows are removed from the end so the remaining row indexes stay aligned with the
        // list.
        if (scrollList.Count > list.Count)
        {
            int removeCount = scrollList.Count - list.Count;

            for (int i = 0; i < removeCount; i++)
            {
                scrollList.RemoveItem(scrollList.Count - 1, true);
            }
        }

        int oldCount = scrollList.Count;

        for (int i = 0; i < list.Count; i++)
        {
            GuidData.Data data = Singleton<GuidData>.GetInstance().GetData(list[i]);
            // An ID with no data gets neither a row update nor a new row.
            if (null == data) { continue; }

            if (i >= oldCount)
            {
                // Without the item prefab, adding stops at the first row that would need creating.
                if (null == listItemPre) { return; }

                GameObject lipGO = Instantiate(listItemPre) as GameObject;
                
                // The row's key is its index as a string, which OnChildEZMessage parses back into
                // the position passed to SetContent.
                SetItemContent(lipGO, i.ToString(), data.Name, true);
                scrollList.AddItem(lipGO);
            }
            else
            {
                GameObject lipGO = scrollList.GetItem(i).gameObject;
                SetItemContent(lipGO, i.ToString(), data.Name, true);
            }
        }
    }

    /// <summary>
    /// Resets a row's back button to NORMAL, sets its label and binds its taps to key;
    /// SetInputDelegate replaces the row's earlier delegate so a reused row answers to its new key.
    /// The mark is made transparent when active is true and opaque otherwise.
    /// </summary>
    private void SetItemContent(GameObject container, string key, string text, bool active)
    {
        if (null == container) { return; }

        UIListItemContainer contentContainer = container.GetComponent<UIListItemContainer>();
        if (null == contentContainer) { return; }

        UIButton back = contentContainer.GetElement(pathItemBack) as UIButton;
        if (null != back)
        {
            back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            back.Text = text;

            EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key);
            back.SetInputDelegate(msg.OnCallBackMethod);
        }

        back = contentContainer.GetElement(pathItemMark) as UIButton;
        if (null != back)
        {
            if (active)
            {
                Color color = back.Color;
                color.a = 0f;
                back.Color = color;
            }
            else
            {
                Color color = back.Color;
                color.a = 1f;
                back.Color = color;
            }
        }
    }

    /// <summary>
    /// Shows or hides the content area together with all of its children.
    /// </summary>
    private void SetContentActive(bool active)
    {
        if (null == content) { return; }

        content.SetActiveRecursively(active);
    }

    /// <summary>
    /// Activates the panel only when it is inactive, and an empty list then hides the content area.
    /// Text is resized through SystemPlane whenever that GUI exists, even if the panel was already
    /// shown.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (!uiObject.active)
        {
            uiObject.SetActiveRecursively(true);

            if (0 == scrollList.Count)
            {
                SetContentActive(false);
            }
        }

        if (null != Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane"))
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(uiObject.transform, 18);
        }
    }

    public override void Hide()
    {
        base.Hide();

        // Unloading unused assets runs only when the panel was visible, so repeated hides skip it.
        if (uiObject.active)
        {
            uiObject.SetActiveRecursively(false);
            ResourceLoader.UnloadUnusedAssets();
        }
    }

}
