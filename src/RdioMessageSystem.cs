/*
 * Queues short text announcements and plays them one at a time under a shared RadioCenter object.
 * PushRadioQueue builds a FloatRadioShow, which instantiates the EZGUI prefab hidden, then stores
 * the show under a generated key in both a dictionary and a key list. Each frame the manager ticks
 * every entry, then starts the newest queued message if none is playing. A shown message waits a
 * delay, then rises, fades and shrinks until it reaches a height limit and reports back through
 * OnRadioEndMsg. That callback destroys the object, drops the key and lets the next message start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatRadioShow
{
    const string KEY_OBJ = "EZGUI/RadioMsg";

    public string _Key;
    public GameObject _RadioObject;

    private bool bIsShow = false;
    private UIButton _MoveObject;

    /// <summary>
    /// Delay per character: ShowRadio waits fDelayTime times the text length before motion starts,
    /// so 0.1 with a 20-character text gives 2 seconds.
    /// </summary>
    private float fDelayTime = 1e-08f;

    /// <summary>
    /// A message spawns at y = fNowPos - 9.5 (113.3469) and closes once y reaches fEndPos, which
    /// takes 25 frames at 0.15 per frame.
    /// </summary>
    private float fNowPos = 122.8469f;
    private float fEndPos = 117f;

    private float fChartCnt = 1;

    //设置等待时间

    public void SetDelayTime(float fTime)
    {
        fDelayTime = fTime;
    }

    public void SetRadio(string strKey ,Transform pTransParent ,string strText ,Color Col)
    {
        // Every failure path calls NotifyEnd, so the manager is always told that this message is
        // finished.
        if (pTransParent==null || strText == null)
        {
            NotifyEnd();
            return;
        }

        _Key = strKey;

        _RadioObject = ResourceLoader.Load(KEY_OBJ ,typeof(GameObject)) as GameObject;
        if (null == _RadioObject)
        {
            NotifyEnd();
            return;
        }

        _RadioObject = LoadMachine.InstantiateObject(_RadioObject) as GameObject;
        if (null == _RadioObject)
        {
            NotifyEnd();
            return;
        }

        // The X offset scales with the aspect ratio, so 16:9 gives 1.778 * 13.5 - 5 ≈ 19.0.
        float fDelay = ((float)Screen.width / (float)Screen.height) * 27f / 2f - 5f;
        _RadioObject.transform.parent = pTransParent;
        _RadioObject.transform.position = new Vector3(fDelay, fNowPos - 9.5f, 27f);
        // The object is named after the key because OnRadioEndMsg finds it again by that name
        // under RadioCenter.
        _RadioObject.name = _Key;
        _MoveObject = _RadioObject.transform.GetComponent<UIButton>();
        if (_MoveObject == null)
        {
            NotifyEnd();
            return;
        }

        Transform pText = _RadioObject.transform.FindChild("Text");
        if (pText == null)
        {
            NotifyEnd();
            return;
        }

        SpriteText pFloatText = pText.GetComponent<SpriteText>();
        if (pFloatText==null)
        {
            NotifyEnd();
            return;
        }

        _MoveObject.Color = Col;
        pFloatText.Color = Col;
        pFloatText.Text = strText;
        fChartCnt = strText.Length;
        // The object stays hidden until ShowRadio, and the character count stored above sets its
        // start delay.
        _RadioObject.SetActiveRecursively(false);
    }

    public void ShowRadio()
    {
        if (_RadioObject == null)
            return;

        _RadioObject.SetActiveRecursively(true);

        if (fDelayTime <= 0)
            ShowTrans();
        else
            TimeOutManager.SetTimeOut(_RadioObject.transform, fDelayTime * fChartCnt, new Callback(ShowTrans));
    }

    void ShowTrans()
    {
        bIsShow = true;
    }

    public void CloseRadio()
    {
        NotifyEnd();
    }

    public void NotifyEnd()
    {
        bIsShow = false;
        GameData.Instance.RadioCenter.OnRadioEndMsg(_Key);
    }

    public void Update()
    {
        if (_RadioObject == null)
            return;

        if (bIsShow == false)
            return;

        // Once the height limit is reached, the message ends instead of moving further.
        if (_RadioObject.transform.position.y >= fEndPos)
        {
            CloseRadio();
            return;
        }

        if (bIsShow == true)
            RunTrans();
    }

    void RunTrans()
    {
        if (_RadioObject == null)
            return;

        _RadioObject.transform.position = new Vector3(_RadioObject.transform.position.x ,_RadioObject.transform.position.y + 0.15f,_RadioObject.transform.position.z);
        Color Col = _MoveObject.Color;
        // The button's alpha drops 0.1 per frame, so a fully opaque button is transparent after 10
        // frames, before the 25-frame rise ends; only the button fades here, not the text.
        Col.a -= 0.1f;
        _MoveObject.Color = Col;
        Vector3 Scale = new Vector3(_RadioObject.transform.localScale.x - 0.005f ,_RadioObject.transform.localScale.y - 0.005f ,_RadioObject.transform.localScale.z - 0.005f);
        _RadioObject.transform.localScale = Scale;
    }
}

public class RadioMessageManager
{
    /// <summary>
    /// Static and created lazily, so every manager instance parents its messages to the same
    /// object.
    /// </summary>
    private static GameObject radioCenter;

    public RadioMessageManager()
    {
        _IsWait = false;
    }

    public static GameObject RadioCenter
    {
        get
        {
            if (radioCenter == null)
            {
                radioCenter = new GameObject();
                radioCenter.tag = "EZGUI";
                radioCenter.layer = 10;
                radioCenter.name = "RadioCenter";
            }

            return radioCenter;
        }
    }

    private bool _IsOpen = true;
    private bool _IsPause = false; //暂停
    private bool _IsWait = false;
    /// <summary>
    /// Holds the time the current message started; Update uses it to force an end after
    /// _CheckExceptionTimer seconds.
    /// </summary>
    private float _fLastTimer = GameTime.time; //最后一条消息播放的时间
    private float _CheckExceptionTimer = 5; //异常的时间
    private Dictionary<string, FloatRadioShow> _MessageQueue = new Dictionary<string, FloatRadioShow>();
    /// <summary>
    /// Gives the play order: NextRadioMsg and RemoveExceptionRadio always take the last entry, so
    /// the most recently pushed message is shown first.
    /// </summary>
    private List<string> lstKey = new List<string>();

    public void SetRadioState(bool bIsOpen)
    {
        _IsOpen = bIsOpen;
        // Clears the queue bookkeeping whether the radio is being opened or closed.
        ClearRadioQueue();
    }

    //消息处理
    public void PushRadioQueue(string strText)
    {
        PushRadioQueue(strText, Color.white);
    }

    public void PushRadioQueue(string strText, Color Col)
    {
        if(_IsOpen == false)
            return;

        FloatRadioShow Show = new FloatRadioShow();
        // The key is the current millisecond followed by a random number; Dictionary.Add throws if
        // the same key is generated twice.
        string strKey = DateTime.Now.Millisecond.ToString() + UnityEngine.Random.Range(1 ,10000000).ToString();
        Show.SetRadio(strKey, RadioCenter.transform, strText ,Col);
        _MessageQueue.Add(strKey ,Show);
        lstKey.Add(strKey);
    }

    public void PauseRadio(bool bIsStop)
    {
        _IsPause = bIsStop;
    }

    public void ClearRadioQueue()
    {
        foreach (FloatRadioShow Show in _MessageQueue.Values)
        {
            if (Show._RadioObject != null)
                MonoBehaviour.DestroyImmediate(Show._RadioObject, true);
        }
        lstKey.Clear();
        _MessageQueue.Clear();
        _IsWait = false;
    }

    public void OnRadioEndMsg(string strKey)
    {
        if (_MessageQueue.Count <= 0)
            return;

        if (RadioCenter==null)
            return;

        Transform pTrans = RadioCenter.transform.FindChild(strKey);
        if (pTrans!=null)
            MonoBehaviour.DestroyImmediate(pTrans.gameObject, true);

        if (_MessageQueue.ContainsKey(strKey))
        {
            if (lstKey.Contains(strKey))
                lstKey.Remove(strKey);

            _MessageQueue.Remove(strKey);

            // Clearing _IsWait before NextRadioMsg lets the next queued message start at once.
            _IsWait = false;
            NextRadioMsg();
        }
    }

    void NextRadioMsg()
    {
        if (_IsWait)
            return;

        if (_IsPause)
            return;

        if( _MessageQueue == null || _MessageQueue.Count <= 0)
            return;

        if (lstKey == null || lstKey.Count <= 0)
            return;

        string strKey = lstKey[lstKey.Count - 1];
        _MessageQueue[strKey].ShowRadio();
        _IsWait = true;
        _fLastTimer = GameTime.time;
    }

    //走马灯

    public void Update()
    {
        if (!_IsOpen)
            return;

        if (_MessageQueue == null)
            return;

        if (null == lstKey)
            return;

        // Every entry is ticked, but only one whose delay has elapsed has bIsShow set and moves.
        for (int i = 0; i < lstKey.Count; ++i)
            _MessageQueue[lstKey[i]].Update();

        NextRadioMsg();

        // If the current message has not ended 5 seconds after it started, the newest entry is
        // ended by force; this check also runs while paused.
        if (_MessageQueue.Count > 0 && GameTime.time - _fLastTimer > _CheckExceptionTimer) //出错
            RemoveExceptionRadio();
    }

    private void RemoveExceptionRadio()
    {
        if (null == lstKey || lstKey.Count <= 0)
            return;

        string strKey = lstKey[lstKey.Count - 1];
        OnRadioEndMsg(strKey);
    }
}
