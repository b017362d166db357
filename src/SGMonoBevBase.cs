/*
 * Generic base that holds a target array; its args execution fails when the base gate refuses or
 * when the array is null or empty.
 */
using UnityEngine;
          
public class SGMonoBevBase<T> : StageGateMonoBase
{   
    public T[] target;

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
		
        if (target == null || target.Length == 0)
        {			
            return false;
        }
        return true;
    }    
}
