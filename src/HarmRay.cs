using UnityEngine;

/// <summary>
/// Cast-based hit check: while the check is open, each frame replaces the harm updater's targets
/// with whatever CheckHurtTarget finds.
/// </summary>
public class HarmRay : HarmObjectBase
{
    bool enableCast = false;


    protected override void Update()
    {
        // The timeline ticks first, so a check opened this frame already casts this frame.
        base.Update();

        if (enableCast)
        {
            harmUpdate.SetTarget(CheckHurtTarget());
        }
    }

    protected virtual HurtGameObject[] CheckHurtTarget()
    {

        return null;
    }

    /// <summary>
    /// 以一定的时间间隔 rayCast 动态的 cast 
    /// </summary>
    public override void OpenCheck()
    {
        base.OpenCheck();
        enableCast = true;
    }

    public override void CloseCheck()
    {
        base.CloseCheck();
        enableCast = false;
    }

}
