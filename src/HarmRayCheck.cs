/*
 * Drives the child ColliderCheckObject detectors. OpenCheck and CloseCheck switch them, and this
 * component, on and off. Ray detectors report hits through StayCall, which adds the struck
 * HurtGameObject to the harm updater.
 */
using UnityEngine;

/// <summary>
/// 完成射线击中效果 
/// </summary>
public class HarmRayCheck : HarmObjectBase
{
    ColliderCheckObject[] checkObjects;

    protected override void Start()
    {
        base.Start();

        //建立单击中对象
        checkObjects = GetComponentsInChildren<ColliderCheckObject>();
        // base.Start already called CloseCheck before this array existed, which is why CloseCheck
        // checks for null.
        if (checkObjects != null && checkObjects.Length > 0)
        {
            for (int i = 0; i < checkObjects.Length; ++i)
            {
                if (checkObjects[i] is ColliderCheckRay)
                    checkObjects[i].OnHitStay += StayCall;

                checkObjects[i].CloseCheck();
            }
        }

        // Update does not run while the component is disabled, so the timeline stays still until
        // something calls OpenCheck.
        enabled = false;
    }

    public override void CloseCheck()
    {
        base.CloseCheck();

        enabled = false;

        if (checkObjects != null && checkObjects.Length > 0)
        {
            for (int i = 0; i < checkObjects.Length; ++i)
            {
                checkObjects[i].CloseCheck();
            }
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
        enabled = true;

        if (checkObjects != null && checkObjects.Length > 0)
        {
            for (int i = 0; i < checkObjects.Length; ++i)
            {
                checkObjects[i].OpenCheck();
            }
        }
    }

    void StayCall(object sender, HitEventArgs e)
    {
        if (e.collider != null)
        {
            HurtGameObject target = e.collider.GetComponent<HurtGameObject>();
            harmUpdate.AddTarget(target);
        }
    }
}
