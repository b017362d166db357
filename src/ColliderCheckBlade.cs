/*
 * Reports hits along an irregular blade by tracking the world position of each child transform
 * between frames. Start collects the descendants, and after OpenCheck the first Update only
 * records their positions. Each later Update sweeps a sphere along the segment every child
 * travelled since the last frame, in both directions, and raises OnHitStay for every hit. The
 * positions are then stored for the next frame.
 */
using UnityEngine;

/** 硬长弯
 * 可能不稳定，暂不开放
 */
[AddComponentMenu("碰撞检测/硬长弯(不规则形状武器,暂时不要用)")]
public class ColliderCheckBlade : ColliderCheckRay
{
    /// <summary>
    /// Fixed at Start, so children added later are not swept.
    /// </summary>
    Transform[] ChildTrans;
    Vector3[] lastChilePos;
    bool firstCheck = false;
    float normalSize = 0.1f; //一个经过测试的比较合理的碰撞球体半径

    protected override void Start()
    {
        base.Start();
        ChildTrans = GetChildTrans();
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
        firstCheck = false;
    }

    public override void CloseCheck()
    {
        base.CloseCheck();
    }

    protected override void Update()
    {
        if (ChildTrans == null || ChildTrans.Length <= 0)
            return;

        // Skipping one frame makes lastChilePos hold positions from the current check, not from
        // before OpenCheck.
        if (!firstCheck)
        {
            lastChilePos = GetLastPosition();
            firstCheck = true;
            return;
        }

        for (int i = 0; i < ChildTrans.Length; i++)
        {
            Vector3 nowDir = lastChilePos[i] - ChildTrans[i].position;
            float length = nowDir.magnitude;
            // The radius follows the child's local X scale, so a scale of 2 gives 0.2.
            float size = normalSize * ChildTrans[i].localScale.x; //是乘上局部缩放系数后的半径

            // Both casts cover the same segment from opposite ends, so one collider can be
            // reported twice per child in a frame; a child that did not move casts with length
            // zero.
            RaycastHit[] curHit = Physics.SphereCastAll(ChildTrans[i].position, size, nowDir, length, EffectiveLayer.value);
            RaycastHit[] lastHit = Physics.SphereCastAll(lastChilePos[i], size, -nowDir, length, EffectiveLayer.value);

            if (curHit != null)
            {
                for (int j = 0; j < curHit.Length; j++)
                {
                    EventCall(OnHitStay, this, CreatEvent(curHit[j]));
                }
            }

            if (lastHit != null)
            {
                for (int j = 0; j < lastHit.Length; j++)
                {
                    EventCall(OnHitStay, this, CreatEvent(lastHit[j]));
                }
            }
        }

        lastChilePos = GetLastPosition();
    }

    private Transform[] GetChildTrans()
    {
        Transform[] trans = this.GetComponentsInChildren<Transform>();
        Transform[] re = null;

        if (trans != null && trans.Length > 1)
        {
            // Index 0 is the object's own Transform, so only descendants are kept; with no
            // children null is returned and Update does nothing.
            re = new Transform[trans.Length - 1];
            for (int i = 1; i < trans.Length; i++)
            {
                re[i - 1] = trans[i];
            }
        }

        return re;
    }

    private Vector3[] GetLastPosition()
    {
        Vector3[] re = new Vector3[ChildTrans.Length];
        for (int i = 0; i < ChildTrans.Length; i++)
        {
            re[i] = ChildTrans[i].position;
        }
        return re;
    }

    private void OnDrawGizmos()
    {
        if (!enabled)
            return;

        Transform[] trans = GetChildTrans();
        if (trans == null || trans.Length == 0)
            return;

        Gizmos.color = Color.cyan;
        // Trail lines are drawn only after Update has filled lastChilePos.
        if (lastChilePos != null && lastChilePos.Length == ChildTrans.Length)
        {
            for (int i = 0; i < ChildTrans.Length; i++)
            {
                Gizmos.DrawLine(ChildTrans[i].position, lastChilePos[i]);
            }
        }

        for (int i = 0; i < trans.Length; i++)
        {
            float size = normalSize * trans[i].localScale.x;
            Gizmos.DrawSphere(trans[i].position, size);

            if (lastChilePos != null && lastChilePos.Length == trans.Length)
            {
                Gizmos.DrawSphere(lastChilePos[i], size);
            }
        }
    }

}
