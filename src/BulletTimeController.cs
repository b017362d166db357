/*
 * Drives a global time-scale effect: a ChangeTimeScale call sets Time.timeScale and starts a
 * countdown, and Update calls Recover to restore normal speed once the elapsed time reaches the
 * stored duration. Calls can come with a scale and duration, an id looked up in BulletTimeData, or
 * an explicit priority. isChange, currenPriority, LastTime and timeCount are shared between the
 * setter and Update.
 */
using UnityEngine;


public class BulletTimeController : SingletonMono<BulletTimeController> {
    private float LastTime;
    private float timeCount;
    private int currenPriority;

    private bool isChange;
    private float scaleChange = 1f;
    void Update() {
        if (!isChange) {
            return;
        }
        //持续时间为负数时bullettime一直持续到脚本销毁
        if (LastTime < 0f) {
            return;
        }
        // A positive scale counts GameTime.deltaTime, but a zero or negative scale counts a fixed
        // step per frame instead, and only while the game is not paused.
        if (scaleChange > 0f) {
            timeCount += GameTime.deltaTime;
        }
        else if (!GameTime.IsPause) {
            timeCount += Time.fixedDeltaTime;
        }

        if (timeCount >= LastTime) {
            Recover();
        }
    }
    /// <summary>
    /// 切换系统时间流速
    /// </summary>
    /// <param name="scale">time的比例</param>
    /// <param name="lastTime">持续时间</param>
    public void ChangeTimeScale(float scale, float lastTime) {
        ChangeTimeScale(scale, lastTime, int.MaxValue);
    }
    public void ChangeTimeScale(float scale, float lastTime, int priority) {
        //当前正在bullet time 并且脚本优先级小于当前运行的脚本则简单忽略掉该函数
        if (isChange && priority < currenPriority) {
            return;
        }
        LastTime = lastTime;
        timeCount = 0;
        if (scale > 0f)
            LastTime = scale * lastTime;
        scaleChange = scale;
        currenPriority = priority;
        Time.timeScale = scale;
        isChange = true;
    }
    public void ChangeTimeScale(int id) {
        BulletTimeData.Data data = Singleton<BulletTimeData>.GetInstance().GetShockData(id);
        if (data == null) {
            return;
        }
        ChangeTimeScale(data.Scale, data.Time, data.Priority);
    }
    public void Stop() {
        Recover();
    }
    public void DestroyManager() {
        Destroy(gameObject);
    }
    void OnDestroy() {
        Recover();
    }
    void Recover() {
        Time.timeScale = 1f;
        // Priority 0 plus isChange false means the next call is never ignored.
        currenPriority = 0;
        isChange = false;
    }
}
