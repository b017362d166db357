/*
 * Calls a callback once after a delay. SetTimeOut adds a TimeOutManager to the given transform's
 * object (Main when none is given), so a timeout ends with the object it belongs to; after the
 * delay, in real time (it keeps running while the game is paused: the loot plane pauses the game
 * and closes itself through a timeout), it calls the callback with the stored arguments and removes itself.
 * ClearTimeOut cancels it before it fires.
 */
using UnityEngine;

public class TimeOutManager : MonoBehaviour
{
    float m_fEndTime;
    System.Action m_actCall;
    bool m_bDone;

    public static TimeOutManager SetTimeOut(Transform parent, float time, Callback callback)
    {
        return Create(parent, time, () => { if (callback != null) callback(); });
    }

    public static TimeOutManager SetTimeOut<T>(Transform parent, float time, Callback<T> callback, T arg1)
    {
        return Create(parent, time, () => { if (callback != null) callback(arg1); });
    }

    public static TimeOutManager SetTimeOut<T, U>(Transform parent, float time, Callback<T, U> callback, T arg1, U arg2)
    {
        return Create(parent, time, () => { if (callback != null) callback(arg1, arg2); });
    }

    public static TimeOutManager SetTimeOut<T, U, V>(Transform parent, float time, Callback<T, U, V> callback, T arg1, U arg2, V arg3)
    {
        return Create(parent, time, () => { if (callback != null) callback(arg1, arg2, arg3); });
    }

    static TimeOutManager Create(Transform parent, float time, System.Action call)
    {
        GameObject host;
        if (parent != null)
            host = parent.gameObject;
        else if (Main.Instance != null)
            host = Main.Instance.gameObject;
        else
            host = new GameObject("TimeOut");

        TimeOutManager timeOut = host.AddComponent<TimeOutManager>();
        timeOut.m_fEndTime = Time.realtimeSinceStartup + time;
        timeOut.m_actCall = call;
        return timeOut;
    }

    /// <summary>
    /// Cancels the timeout; the callback is not called.
    /// </summary>
    public void ClearTimeOut()
    {
        m_bDone = true;
        m_actCall = null;
        Destroy(this);
    }

    void Update()
    {
        if (m_bDone || Time.realtimeSinceStartup < m_fEndTime)
            return;

        m_bDone = true;
        System.Action call = m_actCall;
        m_actCall = null;
        Destroy(this);
        if (call != null)
            call();
    }
}
