/*
 * Delays the execution of target's gates. An allowed call stores the args and turns on Update,
 * which adds GameTime.deltaTime each frame. Once delayTime is reached, it runs every gate on the
 * targets with those args, then turns itself off and resets.
 */
using UnityEngine;
          
/// <summary>
/// 执行关卡者，触发可以执行关卡的物体的关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/延迟执行物体关卡组件")]
public class SGMonoExGODelay : SGMonoBevBase<GameObject>
{   
    public float delayTime;             //延迟时间

    private float timecount;             //倒计时计数器
    private StageGateTriggerArgs Args;   //传入的参数

    

    protected override void Start()
    {
        enabled = false;   //非常关键，初始情况下让此对象不响应更新函数
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if(timecount != 0)   //如果倒计时未归零，则说明还在计时中，此时再次触发这个类产生的对象，就撤销这个动作
        {
            return false;
        }     
        if(!base.Excute(args))
	    {
	        return false;
	    }

        enabled = true;     //打开更新函数
        timecount = 0f;     //复位倒计时
        Args = args;

        return true;
    }

    void Update()
    {
        timecount += GameTime.deltaTime;   
        // With delayTime 2 and frames of 0.5 seconds, the targets run on the fourth Update.
        if (timecount >= delayTime)    //如果超过时间
        {
            ExStageInGameObject(target,Args);     //激活物体
            enabled = false;
            timecount = 0;
        }   
		
    }   
}
