/*
 * Builds and drives the bottom HUD. Init loads a prefab and instantiates it, then finds child
 * objects by fixed paths and keeps their renderers, labels, progress bar and head buttons in
 * fields for later calls. Item slots 0 and 1 get icon textures through SetOneItemTexture and
 * SetRender. Their cooldowns start in SetItemCDTime and count down each frame in Update. Show
 * reactivates the HUD, repositions it, toggles the rage and skill sections from the player's grow
 * data, and fills item counts here and in PropsPlane. The fields Init assigns are read by the
 * other members, so Init must succeed first.
 */
using UnityEngine;
using System;

public class SkillUIManager: GUIBase
{
    /// <summary>
    /// Resource path of the prefab that Init loads and then replaces with a scene instance.
    /// </summary>
    private const string uiPath = "EZGUI/BottomUI";
    //与界面有关的引用
    public static GameObject uiObject;

    //需要实时更新信息的角色
    private Player player;
    /// <summary>
    /// Assigned only near the end of a successful Init, so it stays null if the prefab fails to
    /// load.
    /// </summary>
    public static SkillUIManager instance;

    //panel
    private UIPanel fatherPanel;
    /// <summary>
    /// Relative to the instantiated root; the panel found here is what OpenMenu brings in and
    /// CloseMenu dismisses.
    /// </summary>
    private string fatherPanelPath = "Top";

    //各个按键图标
    public MeshRenderer skill_1;
    public MeshRenderer skill_2;
    public MeshRenderer skill_3;
    public MeshRenderer skill_4;
    public MeshRenderer E_mesh;
    public MeshRenderer R_mesh;
    
    //道具图标
    private MeshRenderer[] itemRenders = new MeshRenderer[2];
    /// <summary>
    /// These three path arrays are indexed by the same slot number as itemRenders,
    /// itemPackedSprites and itemText, so their orders must match.
    /// </summary>
    private string[] itemRendersPath = new string[] { "Top/Skill&Item/Skill&ItemImage/item1",
                                                    "Top/Skill&Item/Skill&ItemImage/item2" };
    private UIStateAnimation[] itemPackedSprites = new UIStateAnimation[2];
    private string[] itemPackedPath = new string[] { "Top/Skill&Item/Skill&ItemImage/item1/cd", 
                                                    "Top/Skill&Item/Skill&ItemImage/item2/cd" };
    public SpriteText[] itemText = new SpriteText[2];
    private string[] itemTextPath = new string[] { "Top/Skill&Item/Skill&ItemImage/item1/cdText", 
                                                   "Top/Skill&Item/Skill&ItemImage/item2/cdText" };
    /// <summary>
    /// Seconds left on each slot's cooldown; zero means idle, with that slot's countdown text
    /// hidden.
    /// </summary>
    private float[] itemTime = new float[2];

    //怒气条
    public UIProgressBar rageProgressBar;
    /// <summary>
    /// Static and filled only while still null, so a later Init keeps the labels found by the first
    /// instantiated HUD.
    /// </summary>
    public static SpriteText m_AValue;
    public static SpriteText m_BValue;

    /// <summary>
    /// Count labels under item1 and item2, which are slots 0 and 1.
    /// </summary>
    private const string E_VALUE = "Top/Skill&Item/Skill&ItemImage/item1/Value";
    private const string R_VALUE = "Top/Skill&Item/Skill&ItemImage/item2/Value";

    //Head
    private UIButton m_uHeadB;
    public UIButton m_uHead;

    private float m_fTime;
    private bool m_bTime;

    int groupId = 1;
    /// <summary>
    /// Needs the instantiated root, because Find returns null for a missing path and the chained
    /// member access then throws. It also hides each countdown text so that it stays hidden until a
    /// cooldown starts.
    /// </summary>
    private void SetAllRefrence(Transform top)
    {
        fatherPanel = top.Find(fatherPanelPath).GetComponent<UIPanel>();

        int i = 0;
        for (i = 0; i < 2; i++)
        {
            itemRenders[i] = top.Find(itemRendersPath[i]).renderer as MeshRenderer;
            // The cooldown animation component is added here at runtime, not taken from the
            // prefab, so each call adds another one.
            itemPackedSprites[i] = top.Find(itemPackedPath[i]).gameObject.AddComponent<UIStateAnimation>();
            itemText[i] = top.Find(itemTextPath[i]).GetComponent<SpriteText>();
            itemText[i].Hide(true);
        }
    }

    /// <summary>
    /// Only registers with the GUI base class; the HUD objects are built later in Init.
    /// </summary>
    void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// Returns false with nothing assigned when the prefab is missing. Otherwise it sets the
    /// statics, collects references and sets instance, then starts the rage bar at zero, positions
    /// the HUD and hides the rage and skill sections.
    /// </summary>
    public override bool Init()
    {
        uiObject = ResourceLoader.Load(uiPath, typeof(GameObject)) as GameObject;

        if (uiObject == null)
        {
            return false;
        }
        // From here on uiObject refers to the live copy rather than the loaded asset.
        uiObject = Instantiate(uiObject) as GameObject;
        SetParentEx(uiObject);
        if (SkillUIManager.m_AValue == null)
            SkillUIManager.m_AValue = uiObject.transform.FindChild(E_VALUE).GetComponent<SpriteText>();
        if (SkillUIManager.m_BValue == null)
            SkillUIManager.m_BValue = uiObject.transform.FindChild(R_VALUE).GetComponent<SpriteText>();
        SetAllRefrence(uiObject.transform);

        //rage bar
        rageProgressBar = uiObject.transform.FindChild("Top/ITEM2/Nq").GetComponent<UIProgressBar>();
        //Head
        m_uHeadB = uiObject.transform.FindChild("Top/ITEM2").GetComponent<UIButton>();
        m_uHead = uiObject.transform.FindChild("Top/ITEM2/HeadBK").GetComponent<UIButton>();

        //Skill
        skill_1 = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill/skill_item1/ICON").renderer as MeshRenderer;
        skill_2 = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill/skill_item2/ICON").renderer as MeshRenderer;
        skill_3 = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill/skill_item3/ICON").renderer as MeshRenderer;
        skill_4 = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill/skill_item4/ICON").renderer as MeshRenderer;
        E_mesh = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/item1/GameObject").renderer as MeshRenderer;
        R_mesh = uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/item2/GameObject").renderer as MeshRenderer;
        instance = this;

        // CheckPlayer reports true once role 1 exists, which is the point at which player gets
        // assigned.
        WaitCallBack.Creat(CheckPlayer);
        SetRageBarProgress(0);
        AdjustPosition();
        // Both sections start inactive, and Show switches them on from bNQ and bSkill.
        uiObject.transform.FindChild("Top/ITEM2").active = false;
        uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill").active = false;
        return true;
    }

    /// <summary>
    /// The root is anchored at the right edge from the head button's size: x = anchor.x - 3.8 -
    /// head width, y = anchor.y - 8.327734. The skill row takes the left anchor shifted by +1 and
    /// -9. Slots 2 to 4 sit 1.5, 3 and 4.5 to its right, so a left anchor at x = -10 puts the slots
    /// at -9, -7.5, -6 and -4.5. Slot 1 must be placed first.
    /// </summary>
    public void AdjustPosition()
    {
        if (uiObject != null)
        {

            Vector3 temp_head = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_RIGHT, m_uHeadB.width, m_uHeadB.height);
            uiObject.transform.position = new Vector3(temp_head.x - 3.8f - m_uHead.width, temp_head.y - 8.327734f, temp_head.z);

            skill_1.transform.parent.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_LEFT, 0, 0);
            skill_1.transform.parent.position = new Vector3(skill_1.transform.parent.position.x + 1f, skill_1.transform.parent.position.y - 9f, skill_1.transform.parent.position.z);
            skill_2.transform.parent.position = new Vector3(skill_1.transform.parent.position.x + 1.5f, skill_1.transform.parent.position.y, skill_1.transform.parent.position.z);
            skill_3.transform.parent.position = new Vector3(skill_1.transform.parent.position.x + 3f, skill_1.transform.parent.position.y, skill_1.transform.parent.position.z);
            skill_4.transform.parent.position = new Vector3(skill_1.transform.parent.position.x + 4.5f, skill_1.transform.parent.position.y, skill_1.transform.parent.position.z);
        }
    }

    public void SetPlayer( Player _player )
    {
        player = _player;
    }

    /// <summary>
    /// The text is written before the subtraction, so a remaining time of 2.3 shows "3" and the
    /// last frame shows "1". On reaching zero or below, the time is clamped to 0 and the text is
    /// hidden.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < itemTime.Length; i++)
        {
            if (itemTime[i] > 0)
            {
                itemText[i].Text = Mathf.CeilToInt(itemTime[i]).ToString();
                itemTime[i] -= GameTime.deltaTime;

                if (itemTime[i] <= 0)
                {
                    itemTime[i] = 0;
                    itemText[i].Hide(true);
                }
            }
        }
        if (player != null && false == uiObject.active)
        {
            return;
        }
    }

    /// <summary>
    /// 检查玩家是否存在
    /// </summary>
    /// <returns></returns>
    private bool CheckPlayer()
    {
        // The cast throws InvalidCastException if role 1 is not a Player.
        if (SceneManager.RoleMan != null && SceneManager.RoleMan.GetRole(1) != null)
        {
            Role role = SceneManager.RoleMan.GetRole(1);
            SetPlayer((Player)role);
            return true;
        }
        else
        {
            return false;
        }
    }

    //按键图标部分
    public void SetAllItemTextures(string[] paths)
    {
        SetRenders(itemRenders, paths);
    }

    /// <summary>
    /// An out-of-range index is ignored. For slot 0 or 1 it also records the path and current count
    /// in the player's grow data. Setting material.color writes the same _Color that SetRender just
    /// set, so this tint wins: 0.7 grey unless the label reads "0", which gives 0.2. Show empties
    /// the label first, and an empty label is not "0", so the lighter tint applies there.
    /// </summary>
    public void SetOneItemTexture(int index, string path, bool isColor, TYPE type)
    {
        if (index >= itemRenders.Length || index < 0)
        {
            return;
        }
        SetRender(itemRenders[index], path, isColor, type);

        if (0 == index)
        {
            Player.Instance.m_RoleGrowDatas.m_proE = path;
            Player.Instance.m_RoleGrowDatas.m_proECount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
            if (m_AValue.Text != "0")
                itemRenders[0].material.color = new Color(0.7f, 0.7f, 0.7f);
            else
                itemRenders[0].material.color = new Color(0.2f, 0.2f, 0.2f);

        }
        if (1 == index)
        {
            Player.Instance.m_RoleGrowDatas.m_proR = path;
            Player.Instance.m_RoleGrowDatas.m_proRCount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
            if (m_BValue.Text != "0")
                itemRenders[1].material.color = new Color(0.7f, 0.7f, 0.7f);
            else
                itemRenders[1].material.color = new Color(0.2f, 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Looks up the skill by id and shows its icon through the item path with isColor false.
    /// </summary>
    public void SetOneItemTexture(int index, int id)
    {
        CSkillBase skill = Singleton<CSkillStaticManager>.GetInstance().GetSkill(id);

        SetOneItemTexture(index, skill.Icon, false, TYPE.ITEM_TYPE);
    }

    /// <summary>
    /// Loads only as many slots as both arrays allow. With one path for two renderers, slot 0 gets
    /// its texture and slot 1 is cleared and disabled. Unused assets are then unloaded once, after
    /// all swaps.
    /// </summary>
    private void SetRenders(MeshRenderer[] renders, string[] paths)
    {
        int lenSmall = 0;
        if (paths.Length <= renders.Length)
        {
            lenSmall = paths.Length;
        }
        else
        {
            lenSmall = renders.Length;
        }
        for (int i = 0; i < lenSmall; i++)
        {
            SetRender(renders[i], paths[i], false, TYPE.ALL);
        }
        if (lenSmall < renders.Length)
        {
            for (int i = lenSmall; i < renders.Length; i++)
            {
                renders[i].material.mainTexture = null;
                renders[i].enabled = false;
            }
        }
        ResourceLoader.UnloadUnusedAssets();
    }

    /// <summary>
    /// path must not be null because Trim is called on it. A blank path or a failed load clears and
    /// disables the renderer. ITEM_TYPE either scales the current colour by 0.2 (isColor) or sets a
    /// fixed 0.43 grey, then returns before unloading. Every other type unloads unused assets.
    /// </summary>
    private void SetRender(MeshRenderer render, string path, bool isColor, TYPE type)
    {
        if (!string.IsNullOrEmpty(path.Trim()))
        {
            Texture2D compatexture = ResourceLoader.Load(path, typeof(Texture2D)) as Texture2D;

            if (compatexture != null)
            {
                render.material.mainTexture = compatexture;
                render.enabled = true;
            }
            else
            {
                render.material.mainTexture = null;
                render.enabled = false;
            }
        }
        else
        {
            render.material.mainTexture = null;
            render.enabled = false;
        }
        if (type == TYPE.ITEM_TYPE)
        {
            if (isColor)
            {
                Color color = new Color(render.material.color.r * 0.2f, render.material.color.g * 0.2f, render.material.color.b * 0.2f, 255);
                render.material.SetColor("_Color", color);
            }
            else
            {
                Color color = new Color(0.43f, 0.43f, 0.43f, 255);
                render.material.SetColor("_Color", color);
            }
            return;
        }
            
        ResourceLoader.UnloadUnusedAssets();

    }

    /// <summary>
    /// Disables both item renderers; RefreshImage instead hides their SimpleSprite and leaves the
    /// renderers enabled. Both clear the textures and end with a Main.Instance.GC call.
    /// </summary>
    public void ClearAllImages()
    {
        foreach (MeshRenderer render in itemRenders)
        {
            render.enabled = false;
            render.material.mainTexture = null;
        }

        Main.Instance.GC();
    }

    public void RefreshImage()
    {
        foreach (MeshRenderer render in itemRenders)
        {
            render.GetComponent<SimpleSprite>().Hide(true);
            render.material.mainTexture = null;
        }

        Main.Instance.GC();
    }

    /// <summary>
    /// An out-of-range index is ignored. Otherwise the slot's text countdown, driven by Update, and
    /// its animation both start from cdTime.
    /// </summary>
    public void SetItemCDTime(int index, float cdTime)
    {
        if (index >= itemPackedSprites.Length || index < 0)
        {
            return;
        }
        ShowItemCDTime(index, cdTime);
        PlayUVAnimation(itemPackedSprites[index], cdTime);
    }

    private void PlayUVAnimation(UIStateAnimation theAnimation, float cdTime)
    {
        theAnimation.PlayAnimation(cdTime);
    }

    /// <summary>
    /// max must be nonzero; float division by zero gives infinity or NaN rather than an exception.
    /// </summary>
    public void SetRageBarProgress(float current, float max)
    {
        rageProgressBar.Value = current / max;
    }

    public void SetRageBarProgress(float pecent)
    {
        rageProgressBar.Value = pecent;
    }

    public void CloseMenu(bool isFade)//关闭按键面板
    {
        this.fatherPanel.Dismiss();
    }

    public void OpenMenu(bool isFade)//打开按键面板
    {
        this.fatherPanel.BringIn();
        // Also activates this component's own GameObject, which CloseMenu leaves active.
        gameObject.active = true;
    }

    private void ShowItemCDTime(int index, float time)
    {
        //text
        itemText[index].Hide(false);
        itemTime[index] = time;
    }

	/// <summary>
	/// Reads uiObject directly, so Init must have succeeded before Hide is called.
	/// </summary>
	public override void Hide ()
    {
        if (uiObject.activeSelf == true)
        {
            uiObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Does nothing when the HUD is already active, so repeated calls are harmless. The head
	/// button's UVs and camera are refreshed before AdjustPosition uses its size. If there is no
	/// Player yet, it returns after activation with the sections left as they were.
	/// </summary>
	public override void Show ()
    {
        if (uiObject.activeSelf == false)
        {
            uiObject.SetActive(true); 
            this.m_uHeadB.CalcPixelToUV();
            this.m_uHeadB.SetCamera();
            AdjustPosition();
            m_fTime = GameTime.time;
            m_bTime = true;

            if (Player.Instance == null)
                return;
            if (Player.Instance.m_RoleGrowDatas.bNQ)
                uiObject.transform.FindChild("Top/ITEM2").active = true;
            else
                uiObject.transform.FindChild("Top/ITEM2").active = false;

            if (Player.Instance.m_RoleGrowDatas.bSkill)
                uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill").active = true;
            else
                uiObject.transform.FindChild("Top/Skill&Item/Skill&ItemImage/skill").active = false;

            // An id of 0 means no item is bound. The slot shows the lock icon, and the PropsPlane
            // key gets a transparent texture and an empty label.
            if (Player.Instance.m_RoleGrowDatas.E == 0)
            {
                m_AValue.Text = string.Empty;
                SetOneItemTexture(0, "GameLegend/Icon/Item/lock", true, TYPE.ALL);
                PropsPlane.m_MecJoyKeyA.renderer.material.mainTexture = (Texture2D)ResourceLoader.Load("EZGUI/Main/AlphaTrans", typeof(Texture));
                E_mesh.material.mainTexture = (Texture2D)ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture));
                PropsPlane.m_AValue.Text = string.Empty;
            }
            if (Player.Instance.m_RoleGrowDatas.R == 0)
            {
                m_BValue.Text = string.Empty;
                SetOneItemTexture(1, "GameLegend/Icon/Item/lock", true, TYPE.ALL);
                PropsPlane.m_MecJoyKeyB.renderer.material.mainTexture = (Texture2D)ResourceLoader.Load("EZGUI/Main/AlphaTrans", typeof(Texture));
                R_mesh.material.mainTexture = (Texture2D)ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture));
                PropsPlane.m_BValue.Text = string.Empty;
            }
            // Runs in every case, so the empty labels set above are replaced by whatever
            // GetItemCount returns for the current ids.
            m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
            m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
            PropsPlane.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
            PropsPlane.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
        }
	}

    public void ShowTaskInfo()
    {
    }
}
