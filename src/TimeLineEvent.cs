/*
 * Keeps three parallel lists of callback, trigger time and fired flag, and fires each callback
 * once when the elapsed time reaches its trigger. Update returns false once elapsed time reaches
 * Time. Reset rewinds and re-arms every event, while Destroy and SetValue discard them.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 计时器按时间触发事件
/// </summary>
public class TimeLineEvent : UpdateBevBase
{
    private float timeCount;
    public float Time{get;set;}
    private List<float> eventTime = new List<float>();
    private List<Callback> eventCall=new List<Callback>();
    private List<bool> eventDone = new List<bool>();
    public void SetValue(float time, Callback[] call = null, float[] eventTime = null)
    {
        // Starts from scratch via Destroy; eventTime must have at least as many entries as call.
        Destroy();
        Time = time;
        if (call != null)
        {
            for (int i = 0; i < call.Length; i++)
            {
                AddEvent(call[i], eventTime[i]);
            }
        }
    }
    public void ClearEvent()
    {
        eventTime.Clear();
        eventCall.Clear();
        eventDone.Clear();
    }
    public void AddEvent(Callback call, float time)
    {
        // A non-positive total time becomes effectively endless, so such a timeline runs until its
        // owner stops it.
        if (Time <= 0)
        {
            Time = float.MaxValue;
        }
        eventCall.Add(call);
        eventTime.Add(time);
        eventDone.Add(false);
    }
    public int EventCount
    {
        get { return eventCall.Count; }
    }
    public  override bool Update()
    {
        if (eventCall.Count > 0)
        {
            for (int i = 0; i < eventTime.Count; i++)
            {
                if (eventDone[i])
                {
                    continue;
                }
                // Checked before the clock advances, so an event at 0 fires on the first Update,
                // and events due on the final frame still fire before it returns false.
                if (timeCount >= eventTime[i])
                {
                    eventCall[i].Invoke();
                    eventDone[i] = true;
                }
            }
        }
        if (timeCount >= Time)
        {
            return false;
        }
        timeCount += GameTime.deltaTime;
        return true;
    }
    public override float GetCurrentTime()
    {
        return timeCount;

    }
    public override void Reset()
    {
        base.Reset();
        timeCount = 0;
        for(int i=0;i<eventDone.Count;i++)
        {
            eventDone[i] = false;
        }
    }
    public override void Destroy()
    {
        eventTime.Clear();
        eventCall.Clear();
        eventDone.Clear();
        Time = 0;
        timeCount = 0;
    }
}
