/*
 * Stage gate that flips its own GameObject between active and inactive each time the base
 * execution succeeds.
 */
using UnityEngine;

[AddComponentMenu("关卡/机关/激活和关闭物体")]
public class ActiveGameObject : StageGateMonoBase
{
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        gameObject.SetActive(!gameObject.activeSelf);
        return true;
    }
}
