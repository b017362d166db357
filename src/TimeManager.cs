/*
 * Changes Time.timeScale for a set time, then puts it back to 1. The instance is created on demand
 * on a new GameObject. Init applies the scale and schedules DestroyTimeScale, which resets the
 * scale and destroys the object. Disabling the object also resets the scale.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static string ClassName = "TimeManager";
    public static TimeManager instance;
    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }
            return instance;
        }
    }

    void OnDisable()
    {
        DestroyTimeScale();
    }

    static void Create()
    {
        GameObject go = new GameObject(ClassName);
        instance = go.AddComponent<TimeManager>();
    }

    int requestId;

    void Init(float toTimeScale, float delayTime)
    {
        Time.timeScale = toTimeScale;
        int id = ++requestId;

        // The delay is multiplied by the new scale. For example, TimeScale(0.5f, 2f) schedules a
        // timeout of 1.
        TimeOutManager.SetTimeOut(this.transform, delayTime * Time.timeScale, new Callback(() => { if (id == requestId) DestroyTimeScale(); }));
    } 

    void DestroyTimeScale()
    {
        ReSetTime();
        // Destroying the object triggers OnDisable, which calls this method again and resets the
        // scale once more.
        Destroy(gameObject);
    }
    //-----------------------------------------

    public static void TimeScale(float toTime, float delayTime)
    {
        Instance.Init(toTime, delayTime);
    }

    public static void ReSetTime()
    {
        Time.timeScale = 1;
    }

    public static void StopTime()
    {
        Time.timeScale = 0;
    }
}
