/*
 * Shows one shared dialog panel, loaded from resources, and sends its OK and Cancel taps to
 * callbacks stored under ids. Init must run before Show or Message, since it creates the panel and
 * wires both buttons. Message sets the text, stores the callback under an id and makes that id
 * current. A tap answers the current id through OnMessage, which runs the callback and then
 * removes the entry, hiding the panel when the current id goes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageBox : GUIBase
{
    public delegate int MessageDeledate(int id, bool isOk, GameObject go);
    protected static string _name;
    public GameObject messageBox;
    /// <summary>
    /// Each pending id maps to its callback and the panel; every entry holds the same messageBox.
    /// </summary>
    private Dictionary<int, KeyValuePair<MessageDeledate, GameObject> > _messageBox = new Dictionary<int, KeyValuePair<MessageDeledate, GameObject>>();

    public MessageBox() { }
    /// <summary>
    /// Static, so all instances share it: the id of the latest Message, reported by both buttons,
    /// or 0 once removed.
    /// </summary>
    private static int _id = 0;
    public void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        UnityEngine.Object obj = ResourceLoader.Load("EZGUI/Main/MsgBoxPlane", typeof(GameObject));

        messageBox = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
        SetParentEx(messageBox);
        messageBox.transform.position = Position(GUI_LAYER.UILAYER_LAND, GUI_POS.UIPOS_MIDDLE, 3, 3);
            IUIObject btn = messageBox.transform.FindChild("MsgBoxOK").GetComponent<UIButton>();
            if (btn != null)
                btn.AddInputDelegate(new EZInputDelegate(YesDelegate));
            IUIObject btn2 = messageBox.transform.FindChild("MsgBoxCanel").GetComponent<UIButton>();
            if (btn2 != null)
                btn2.AddInputDelegate(new EZInputDelegate(NoDelegate));
        messageBox.SetActive(false);

        return true;
    }

    public void Start()
    {
    }

    public override void Show()
    {
        if(false == messageBox.active)
        {
            messageBox.SetActiveRecursively(true);
        }
    }

    public override void Hide()
    {
        if(true == messageBox.active)
        {
            messageBox.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Only a TAP reports OK; any other pointer event on the button is passed over.
    /// </summary>
    private void YesDelegate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                OnMessage(_id, true, messageBox);
                break;
            default:
                break;
        }
    }

    private void NoDelegate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                OnMessage(_id, false, messageBox);
                break;
            default:
                break;
        }
    }



    public int Message(int id, string str, MessageDeledate del){ return Message(id, str, del, Color.black); }
    /// <summary>
    /// With one panel, a later Message overwrites the text and becomes current; earlier ids stay
    /// pending but taps answer only the newest.
    /// </summary>
    public int Message(int id, string str, MessageDeledate del, Color col)
    {
        Show();
        SpriteText ab = messageBox.transform.FindChild("MsgBoxText").GetComponent<SpriteText>();
            ab.Text = str;
            ab.color = col;
        // Passing -1 asks for a generated id: Count plus 1000000, so with two messages pending the
        // new id is 1000002, stepping past ids still pending. A given id already pending makes Add
        // throw, so callers must not reuse one.
        if (id == -1) { id = _messageBox.Count + 1000000; while (_messageBox.ContainsKey(id)) id++; }
        _id = id;
        _messageBox.Add(id, new KeyValuePair<MessageDeledate,GameObject>(del, messageBox));
        return id;
    }

    public void OnMessage(int id, bool isOk, GameObject go)
    {
        if (false == _messageBox.ContainsKey(id))
            return;
        // The callback runs before removal, so if it calls Message, _id changes and RemoveMessage
        // leaves the new panel showing.
        int val = _messageBox[id].Key(id, isOk, go);

        RemoveMessage(id);
    }

    public void RemoveMessage(int id)
    {
        if (false == _messageBox.ContainsKey(id))
            return;

        // Removing a non-current pending id keeps the panel up.
        if (id == _id)
            Hide();
        _messageBox.Remove(id);
        if (id == _id)
            _id = 0;
    }
}
