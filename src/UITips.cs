/*
 * Shows a tips panel with an explanation, a current mode and a recommendation next to a given
 * point. Init instantiates the panel from resources, caches its parts by child path, then
 * deactivates it; ShowText activates it, reveals it once per opening, places it and fills and
 * stacks the three texts. Close hides the panel and moves it far off along z without deactivating
 * it, while Show and Hide only toggle the object's active state.
 */
using UnityEngine;

public class UITips : GUIBase
{
    private const string KEY_OBJ = "EZGUI/Tips";
    private const string KEY_BACK = "Back";
    private const string KEY_SCROLL = "Back/EQ_List";
    private const string KEY_Text_MODE = "Back/Text/Text_Now";
    private const string KEY_Text_COMMEND = "Back/Text/Text_tuijian";
    private const string KEY_Text_EXPLAIN = "Back/Text/Text_shuoming";


    private GameObject _obj;
    private SpriteText _textExplain;
    private SpriteText _textMode;
    private SpriteText _textCommend;
    private UIBistateInteractivePanel _panel;
    private UIScrollList _scrollList;
    private UIButton _bBack;

    private bool _bOnce = false;

    public void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        // The prefab and child paths come from the constants above; a missing child would stop
        // Init at the GetComponent call.
        Object obj = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        _obj = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
        _panel = _obj.transform.GetComponent<UIBistateInteractivePanel>();

        //----------------------------------------------
        _scrollList = _obj.transform.FindChild(KEY_SCROLL).GetComponent<UIScrollList>();
        _bBack = _obj.transform.FindChild(KEY_BACK).GetComponent<UIButton>();
        _textExplain = _obj.transform.FindChild(KEY_Text_EXPLAIN).GetComponent<SpriteText>();
        _textCommend = _obj.transform.FindChild(KEY_Text_COMMEND).GetComponent<SpriteText>();
        _textMode = _obj.transform.FindChild(KEY_Text_MODE).GetComponent<SpriteText>();

        SetParentEx(_obj);
        _obj.SetActiveRecursively(false);
        //------------------------------------------------------

        return true;
    }
    public void ShowText(Vector3 pos, float offset,int textExplain,string textCommend,string textMode)
    {
        if (!_obj.active)
        {
            _obj.SetActiveRecursively(true);
        }
        // The reveal runs once between Close calls; later ShowText calls only refresh text and
        // position.
        if (!_bOnce)
        {
            _panel.Reveal();
            _bOnce = true;
        }

        //字符
        _textExplain.Text = string.Empty;
        _textMode.Text = string.Empty;
        _textCommend.Text = string.Empty;	


        float width = _bBack.width;
        float height = _bBack.height;
        Camera uiCamera= GameObject.FindWithTag("UICam").GetComponent<Camera>();
        if (uiCamera != null)
        {
            Vector3 viewPos = uiCamera.gameObject.transform.InverseTransformPoint(pos);
            Vector3 size = Position(GUI_LAYER.UILAYER_ESC, GUI_POS.UIPOS_RIGHT, width,height);
            // The threshold compares against half a panel width inside the value from Position for
            // the right-hand escape layer; past it the panel shifts 7 left of pos plus its width
            // and rises half its height, otherwise it sits 2.8 left and drops half its height.
            if (viewPos.x + width > (size.x - width / 2))
            {
                _obj.transform.position = new Vector3(pos.x + width - 7, pos.y + height / 2, pos.z + offset); 
            }
            else
            {
                _obj.transform.position = new Vector3(pos.x + width - 2.8f, pos.y - (height) / 2, pos.z + offset);
            }

        }
        _textExplain.Text = GameData.Instance.GetStr(textExplain);
     	// Estimates wrapped lines: 40 characters, maxWidth 10, characterSize 0.5 and lineSpacing 1
     	// give 20 per line, so 2 lines, and the mode text is placed 1.5 below the explanation's
     	// position.
     	int line=Mathf.RoundToInt(_textExplain.Text.Length/(_textExplain.maxWidth/(_textExplain.characterSize*_textExplain.lineSpacing)));       
        _textMode.Text="当前使用 :  "+textMode;
        _textMode.transform.position=new Vector3(_textExplain.transform.position.x, _textExplain.transform.position.y-(line+1) *_textExplain.characterSize*_textExplain.lineSpacing, _textMode.transform.position.z);
        _textCommend.Text ="推荐 :  "+textCommend;
        // The recommendation goes one line below the mode text.
        _textCommend.transform.position=new Vector3(_textExplain.transform.position.x, _textMode.transform.position.y-_textMode.characterSize*_textMode.lineSpacing, _textCommend.transform.position.z);

    }

    public void Close()
    {
        _panel.Hide();
        // Pushed far along z rather than deactivated; clearing _bOnce makes the next ShowText
        // reveal the panel again.
        _obj.transform.position = new Vector3(0, 0, -10000000.0f);
        _bOnce = false;
    }


    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
    {
        return base.OnChildEZMessage(type, key, ptCmd);
    }

    public override void Show()
    {
        if (!_obj.active)
        {
            _obj.SetActiveRecursively(true);

        }
    }

    public override void Hide()
    {
        if (_obj.active)
        {
            _obj.SetActiveRecursively(false);
        }
    }
}
