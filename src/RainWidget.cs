/*
 * Drives two rain particle systems, found under "luoyu" in Create, through play, pause, resume and
 * stop. Play fails if either system is missing.
 */
using UnityEngine;

/// <summary>
/// 下雨效果
/// </summary>
public class RainWidget : CFantasyWidget
{
    // 变量定义
    private ParticleSystem YuDi;
    private ParticleSystem YuWa;


    // 方法定义
    public RainWidget()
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
        YuDi = gameObject.transform.FindChild("luoyu/lizi01").particleSystem;
        YuWa = gameObject.transform.FindChild("luoyu/lizi02").particleSystem;

        return true;
    }

    /// <summary>
    /// 绑定至gameObject后，需要在此函数内播放起来
    /// 如果播放失败，请在此函数内返回false
    /// </summary>
    /// <returns></returns>
    public override bool Play()
    {
        if (YuDi == null)
        {
            return false;
        }
        if (YuWa == null)
        {
            return false;
        }

        // Passing true also plays any child particle systems of each system.
        YuDi.Play(true);
        YuWa.Play(true);

        return true;
    }

    /// <summary>
    /// 停止播放时，强制由外部调用的过渡函数（如果时间到了，就由内部调用，之后由FantasyAssist.Instance.WidgetMan.StopWidget()统一调用）
    /// 请调动基类的Stop()，并使用Release()来调用资源管理器释放资源（如果是池的就回池）
    /// </summary>
    public override void Stop()
    {
        //粒子停止
        YuDi.Clear(true);
        // Clear runs first and removes particles already alive, so the rain vanishes at once
        // instead of falling out after Stop.
        YuDi.Stop(true);
        YuWa.Clear(true);
        YuWa.Stop(true);

        base.Stop();
        Release();
    }

    /// <summary>
    /// 当弹出某界面需要暂停播放时，所调用的函数
    /// </summary>
    public override void Pause()
    {
        //粒子暂停
        YuDi.Pause(true);
        YuWa.Pause(true);
    }

    /// <summary>
    /// 暂停后再开始（一般Pause里暂停了哪些，这里请调用值类型的逻辑）
    /// </summary>
    public override void AfterPausePlay()
    {
        //粒子暂停后开始
        YuDi.Play(true);
        // Play after Pause resumes each system from where it was paused, again including its
        // children.
        YuWa.Play(true);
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
