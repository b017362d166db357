/*
 * Plays the Animation component found on this object when the widget starts, stops it on pause and
 * on stop, and hands the widget back through base.Stop and Release.
 */
using UnityEngine;

/// <summary>
/// 示例
/// </summary>
public class TestWidget : CFantasyWidget
{
    // 变量定义
    private Animation ani;

    // 方法定义
    public TestWidget()
    {

    }

    /// <summary>
    /// 构建（一次初始化，只有新建时才会调用，之后出场特效叫回池中就不会再调用这里了）
    /// CFantasyWidget默认已绑定gameObject和transform，
    /// 如果有变的情况下请在函数中修改之，确保此函数调用完后可以动作
    /// 如果找不到组件，请检查是否尚未绑定而返回false
    /// </summary>
    /// <returns></returns>
    public override bool Create()
    {
        //找引用
        ani = gameObject.transform.animation;

        return true;
    }

    /// <summary>
    /// 绑定至gameObject后，需要在此函数内播放起来
    /// 如果播放失败，请在此函数内返回false
    /// </summary>
    /// <returns></returns>
    public override bool Play()
    {
        // No Animation was found in Create, so Play reports failure.
        if (ani == null)
        {
            return false;
        }
        ani.Play();
        return true;
    }

    /// <summary>
    /// 停止播放时，强制由外部调用的过渡函数（如果时间到了，就由内部调用，之后由FantasyAssist.Instance.WidgetMan.StopWidget()统一调用）
    /// 请调动基类的Stop()，并使用Release()来调用资源管理器释放资源（如果是池的就回池）
    /// </summary>
    public override void Stop()
    {
        //动画停止
        if (ani == null)
        {
            // Without an Animation, Stop returns before base.Stop and Release, so neither of them
            // runs.
            return;
        }
        ani.Stop();

        base.Stop();
        Release();
    }

    /// <summary>
    /// 当弹出某界面需要暂停播放时，所调用的函数
    /// </summary>
    public override void Pause()
    {
        if (ani == null)
        {
            return;
        }
        ani.Stop();
    }

    /// <summary>
    /// 暂停后再开始（一般Pause里暂停了哪些，这里请调用值类型的逻辑）
    /// </summary>
    public override void AfterPausePlay()
    {
        if (ani == null)
        {
            return;
        }
        // Rewinds the animation to its start and plays it again.
        ani.Rewind();
        ani.Play();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
     
    }
}
