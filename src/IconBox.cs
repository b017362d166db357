/*
 * Lays out EZ GUI buttons in a grid stored as a list of rows indexed [x][y], where x is the row
 * and y the column, and places each one from the first-icon position, the icon size and the
 * spacing. Every placed button goes under one shared group object that is created on demand, is
 * renamed "x-y", and is wired to one of two input handlers chosen by the icon type. The handlers
 * read the cell back from the hit collider's name, call the left or right callback, and reset
 * every button's background so that only the tapped one stays highlighted. Clear destroys the
 * group and empties every list, so buttons must be added again after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconBox:IEnumerable
{
    //添加图标
    private const string CONNECT_STR = "-"; 
    public GameObject iconPrefab;

    public delegate void IconBoxFunc(int x, int y, ref POINTER_INFO ptr);
    private IconBoxFunc LeftClick;
    private IconBoxFunc RightClick;
    /// <summary>
    /// Value 1 wires ButtonDelegate and the "backicon" child, value 2 wires RightButtonDelegate and
    /// the "BK" child, and any other value gets no input handler.
    /// </summary>
    private int _icontype;

    private float _distanceX;            //横向每个icon间距
    private float _distanceY;            //纵向每个icon间距

    private float _halfWidth;
    private float _halfHeight;

    private Vector3 _firstIconPos = Vector3.zero; //最在一个图标位置

    private Vector2 _iconSize = new Vector2(0.5f, 0.5f);       //图标大小
    
    /// <summary>
    /// Rows can differ in length, and empty cells hold null because AddCollecttionSize pads with
    /// null.
    /// </summary>
    public List<List<UIButton>> buttonCollection = new List<List<UIButton>>();
    /// <summary>
    /// Filled only for type 2 buttons whose name was not yet in the player's list, and keyed by the
    /// "x-y" name.
    /// </summary>
    private Dictionary<string, UIButton>R_OnceBtn= new Dictionary<string, UIButton>();

    /// <summary>
    /// Time.fixedTime of the last tap; a tap within fSpaceTimer (0.3 s) of it counts as a double
    /// tap.
    /// </summary>
    private float fLastTimer = 0;
    private float fSpaceTimer = 0.3f;
    private GameObject iconGather;
    /// <summary>
    /// Flat list of type 1 buttons that ButtonDelegate walks to update highlights.
    /// </summary>
    List<UIButton> m_button = new List<UIButton>();
    SpriteRoot.ANCHOR_METHOD anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER;
    public IconBox(Vector3 firstIconPos, Vector2 iconSize, float iconDisX, float iconDisY)
    {
        SetPosAndSize(firstIconPos, iconSize, iconDisX, iconDisY);
    }

    public IconBox(Vector3 firstIconPos, GameObject icon, float iconDisX, float iconDisY,int icontype)
    {
        _icontype = icontype;
        _firstIconPos = firstIconPos;
        _distanceX = iconDisX;
        _distanceY = iconDisY;
       
        // The prefab must carry a UIButton; its width and height become the cell size.
        UIButton temp = icon.GetComponent<UIButton>();
        ResetSize(new Vector2(temp.width, temp.height));
        iconPrefab = icon;
    }

    public void SetPosAndSize(Vector3 firstIconPos, Vector2 iconSize, float iconDisX, float iconDisY)
    {
        _firstIconPos = firstIconPos;
        _distanceX = iconDisX;
        _distanceY = iconDisY;
        ResetSize(iconSize);
    }

    public void ResetSize(Vector2 iconSize)
    {
        _iconSize = iconSize;
        _halfHeight = _iconSize.y * 0.5f;
        _halfWidth = _iconSize.x * 0.5f;
    }

    public void SetUIObject(GameObject obj)
    {
        iconPrefab = obj;
    }
       
    /// <summary>
    /// 增加一个按钮
    /// </summary>
    public void AddUIButton(UIButton button)
    {
        // Appends to row 0 at the column equal to its current length, so with three slots in row 0
        // the new button lands at (0,3); padded null slots count toward that length.
        int count = 0;
        if (buttonCollection.Count == 0)
        {
            count = 0;			
        }
        else
        {
            count = buttonCollection[0].Count;
        }
        AddUIButton(button,0,count);    
    }

    /// <summary>
    /// 添加一个按钮
    /// </summary>
    public void AddUIButton(UIButton button,int x,int y)
    {
        if (x < 0 || y < 0)
        {
            return;
        }

        if (button == null)
        {
            return;
        }

        // Grows the grid so that [x][y] exists before it is indexed.
        AddCollecttionSize(x, y);

        //如果该坐标系已经有图标了，删除掉该图标
        if (buttonCollection[x][y]!=null)
        {
            // Replacing a cell destroys the old button's GameObject.
            m_button.Remove(buttonCollection[x][y]);
            MonoBehaviour.Destroy(buttonCollection[x][y].gameObject);
            buttonCollection[x][y] = null;
        }
        SetAbuttonObject(button, x, y);
        buttonCollection[x][y] = button;
    }

    /// <summary>
    /// 添加一个按钮
    /// </summary>
    public void AddUIButton(Texture2D texture,string text)
    {
        int count = 0;
        if (buttonCollection.Count == 0)
        {
            count = 0;
        }
        else
        {
            count = buttonCollection[0].Count;
        }
        AddUIButton(texture, text, 0,count);    
    }

    public void AddUIButton(Texture2D texture, string text, int x, int y)
    {
        UIButton button = CreatButton(texture, text);
        if (button != null)
        {
            AddUIButton(button, x, y);
        }
    }

    /// <summary>
    /// Returns null when no prefab is set, so the texture overloads add nothing; a null texture
    /// hides the renderer, and the text is only set when the prefab has sprite text.
    /// </summary>
    private UIButton CreatButton(Texture2D texture, string content)
    {
        if (iconPrefab == null)
        {
            return null;
        }

        GameObject obj = MonoBehaviour.Instantiate(iconPrefab) as GameObject;

        UIButton button = obj.GetComponent<UIButton>();
        Renderer iconRenderer = button.renderer;

        if (texture != null)
        {
            iconRenderer.enabled = true;
            iconRenderer.material.mainTexture = texture;
        }
        else
        {
            iconRenderer.enabled = false;
        }

        if (button.spriteText != null)
        {
            button.Text = content;
        }
        return button;
    }

    /// <summary>
    /// Positions and wires a bare button but does not store it in the grid, so GetUIbutton will not
    /// return it.
    /// </summary>
    public UIButton CreatAButton(int x,int y)
    {
        GameObject btnObj = new GameObject("icon");
        UIButton button = btnObj.AddComponent<UIButton>();
        SetAbuttonObject(button, x, y);
        return button;
    }

    /// <summary>
    /// 设置一个按钮，根据XY坐标生成icon的坐标，添加坐标名称，增加委托事件
    /// </summary>
    private void SetAbuttonObject(UIButton button,int x,int y)
    {

        CreatIconGather();
        button.transform.parent = iconGather.transform;
        // The name encodes the cell, for example "2-5", and the input handlers parse it back.
        button.gameObject.name = x + CONNECT_STR + y;
        button.transform.position = CalculetaPos(x, y);
        button.Anchor = anchor;
        if (_icontype == 1)
        {
            button.AddInputDelegate(ButtonDelegate);
            m_button.Add(button);
        }
        else if (_icontype == 2)
        {
            button.transform.FindChild("Type").GetComponent<UIButton>().active=false;
            // A cell's name is marked new only the first time it is seen, because it is added to
            // the player's list right after.
            if (!Player.Instance.m_RoleGrowDatas.m_GFItmeInfo_NEW.Contains(button.name))
            {
                R_OnceBtn.Add(button.name, button);
                Player.Instance.m_RoleGrowDatas.m_GFItmeInfo_NEW.Add(button.name);
                UIButton newbtn;
                if (R_OnceBtn.TryGetValue(button.name, out newbtn))
                {
                    EZGUIManager.Instance.GetGUI<GUIPlayerSkill>()._xianfu.transform.FindChild("new").gameObject.active = true;
                    button.transform.FindChild("new").GetComponent<UIButton>().active = true;
                    newbtn.transform.FindChild("new").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    newbtn.transform.FindChild("new").GetComponent<UIButton>().controlIsEnabled = false;
                    // Reveal of the button's UIBistateInteractivePanel is handed to TimeOutManager
                    // with a 0.2 s delay.
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, newbtn.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                }
            }
            button.AddInputDelegate(RightButtonDelegate);
        }
    }

    /// <summary>
    /// 根据xy坐标计算位置
    /// </summary>
    private Vector3 CalculetaPos(int x, int y)
    {
        // Column index moves right and row index moves down; with a size of 0.5 and spacing of
        // 0.1, cell (2,3) gives x = 1.8 and y = -1.2 before the first-icon offset is added.
        Vector3 pos = Vector3.zero;
        pos.x = _iconSize.x * y + _distanceX * y;   //计算X坐标
        pos.y = - _iconSize.y * x - _distanceY * x; //计算Y坐标
        pos = pos + _firstIconPos;
        return pos;
    }

    /// <summary>
    ///获取一个指定的按钮 
    /// </summary>
    public UIButton GetUIbutton(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            return null;
        }

        // Returns null for negative, out-of-range or empty cells.
        if (x >= buttonCollection.Count)
        {
            return null;
        }

        if (y >= buttonCollection[x].Count)
        {
            return null;
        }

        return buttonCollection[x][y];
    }

    /// <summary>
    /// 设置集合长度，根据需要扩展
    /// </summary>
    private void AddCollecttionSize(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            return;
        }

        //设置长度
        int currentXCount = buttonCollection.Count;
        if (x >= currentXCount)
        {
            // Runs x - currentXCount + 1 times, so with 2 rows and x = 4 it adds 3 rows (indices
            // 2..4); only row x is then padded.
            for (int i = 0; i <= (x - currentXCount); ++i)
            {
                buttonCollection.Add(new List<UIButton>());
            }
        }

        int currentYCount = buttonCollection[x].Count;
        if (y >= currentYCount)
        {
            for (int j = 0; j <= (y - currentYCount); ++j)
            {
                buttonCollection[x].Add(null);
            }
        }
    }

    /// <summary>
    /// 设置图标左键点击事件
    /// </summary>
    public void SetLeftClick(IconBoxFunc leftClick)
    {
        LeftClick = leftClick;
    }

    /// <summary>
    /// 设置图标的右键点击事件
    /// </summary>
    public void SetRightClick(IconBoxFunc rightClick)
    {
        RightClick = rightClick;
    }

    /// <summary>
    /// 解析按钮坐标
    /// </summary>
    private Vector2 GetButtonIndex(string s)
    {

        // A name that does not split into exactly two parts returns (0,0), and a part that fails
        // to parse becomes 0.
        string[] xy = s.Split(new string[] { CONNECT_STR }, System.StringSplitOptions.RemoveEmptyEntries);

        if (xy.Length != 2)
        {
            return Vector2.zero;
        }

        int x = 0;
        int.TryParse(xy[0], out x);

        int y = 0;
        int.TryParse(xy[1], out y);

        return new Vector2(x, y);
    }
    /// <summary>
    /// A drag goes to RightClick and a tap goes to LeftClick, both with the cell parsed from the
    /// hit collider's name.
    /// </summary>
    private void ButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            if (RightClick != null)
            {
                Vector2 vec = GetButtonIndex(ptr.hitInfo.collider.gameObject.name);
                RightClick((int)vec.x, (int)vec.y, ref ptr);
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (LeftClick != null)
            {
                Vector2 vec = GetButtonIndex(ptr.hitInfo.collider.gameObject.name);
                LeftClick((int)vec.x, (int)vec.y, ref ptr);
            }
            // Matches by name; the tapped button's background is locked in ACTIVE and disabled,
            // while the others are re-enabled before being set to NORMAL.
            for (int i = 0; i < m_button.Count; i++)
            {
                if (m_button[i].name == ptr.targetObj.name)
                {
                    m_button[i].transform.FindChild("new").gameObject.active = false;
                    m_button[i].transform.FindChild("backicon").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    m_button[i].transform.FindChild("backicon").GetComponent<UIButton>().controlIsEnabled = false;
                }
                else
                {
                    m_button[i].transform.FindChild("backicon").GetComponent<UIButton>().controlIsEnabled = true;
                    m_button[i].transform.FindChild("backicon").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }
        }
    }

    /// <summary>
    /// Every tap calls LeftClick and moves the "BK" highlight; a tap within fSpaceTimer of the
    /// previous one also calls RightClick.
    /// </summary>
    private void RightButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (LeftClick != null)
            {
                Vector2 vec = GetButtonIndex(ptr.hitInfo.collider.gameObject.name);
                LeftClick((int)vec.x, (int)vec.y, ref ptr);
            }
            for (int i = 0; i < buttonCollection.Count; i++)
            {
                for (int j = 0; j < buttonCollection[i].Count; j++)
                {
                    if (buttonCollection[i][j] == null)
                        continue;

                        if (buttonCollection[i][j].name == ptr.targetObj.name)
                        {
                            buttonCollection[i][j].transform.FindChild("new").gameObject.active = false;
                            buttonCollection[i][j].transform.FindChild("BK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                            buttonCollection[i][j].transform.FindChild("BK").GetComponent<UIButton>().controlIsEnabled = false;
                        }
                        else
                        {
                            buttonCollection[i][j].transform.FindChild("BK").GetComponent<UIButton>().controlIsEnabled = true;
                            buttonCollection[i][j].transform.FindChild("BK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }

                }
            }
            // Taps at 10.0 and 10.25 differ by 0.25, which is at most 0.3, so the second counts as
            // a double tap; fLastTimer is updated on every tap, so a third tap at 10.5 counts too.
            if (Time.fixedTime - fLastTimer <= fSpaceTimer)
            {
                Texture2D newdemoTexture;
                newdemoTexture = ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture2D)) as Texture2D;
                // The sound plays only when the player panel's head texture differs from the
                // loaded lock texture.
                if (Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>()._cPlayerPanel.transform.FindChild("Player/Back/head").GetComponent<MeshRenderer>().material.mainTexture != newdemoTexture)
                {
                    EZGUIManager.SetSoundEx(5032, EZGUIManager._aSkillCancel);
                }
                if (RightClick != null)
                {
                    Vector2 vec = GetButtonIndex(ptr.hitInfo.collider.gameObject.name);
                    RightClick((int)vec.x, (int)vec.y, ref ptr);
                }
                
                
            }
            fLastTimer = Time.fixedTime;
        }
    }
    /// <summary>
    /// Yields every slot row by row, including null padding.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
            foreach (var itemX in buttonCollection)
            {
                for (int i = 0; i < itemX.Count; i++)
                {
                    yield return itemX[i];
                }
            }
    }

    public void SetFather(Transform father)
    {
        // Creates the group if needed, so the grid can be parented before any button is added.
        CreatIconGather();
        iconGather.transform.parent = father;
    }

    private void CreatIconGather()
    {
        if (iconGather == null)
        {
            iconGather = new GameObject("IconGroup");
            // The group starts at the first icon's position; buttons are then placed by world
            // position.
            iconGather.transform.position = _firstIconPos;
        }
    }

    public void Clear()
    {
        if (iconGather != null)
        {
            MonoBehaviour.Destroy(iconGather);
            iconGather = null;
        }
        // Also drops the row lists, so later adds start again from an empty grid.
        buttonCollection.Clear();
        R_OnceBtn.Clear();
        m_button.Clear();
    }

    public void Hide(bool active)
    {
        foreach (var itemX in buttonCollection)
        {
            for (int j = 0; j < itemX.Count; j++)
            {
                // Null padding is skipped, and the flag is passed as-is to each button's Hide.
                if (itemX[j] != null)
                {
                    (itemX[j]).Hide(active);
                }
            }
        }
    }
}
