/*
 * Checks a blade swing by sampling CheckAmount points between StartTrans and EndTrans, then
 * sweeping spheres of WeaponRadius between each point's current position and its position last
 * frame. Update manages the last-frame positions: it seeds them on the first frame after Start or
 * Reset, runs the timed check, then stores the current ones for the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarmSwordAttack : HarmRay
{
    public Transform StartTrans;
    public Transform EndTrans;

    Vector3 lastStartPosition;
    Vector3 lastEndPosition;

    public float WeaponRadius = 0.05f;
    public int CheckAmount = 5;

    bool firstCheck = false;

    protected override void Start()
    {
        base.Start();

        if (StartTrans == null || EndTrans == null)
            return;
        lastStartPosition = StartTrans.position;
        lastEndPosition = EndTrans.position;
    }

    protected override void Update()
    {
        // Without both ends the whole check pauses, timeline included.
        if (StartTrans == null || EndTrans == null)
            return;

        if (!firstCheck)
        {
            // Seeding here makes the first sweep zero length, so it does not reach back to a stale
            // pose.
            lastStartPosition = StartTrans.position;
            lastEndPosition = EndTrans.position;
            firstCheck = true;
        }

        base.Update();

        lastStartPosition = StartTrans.position;
        lastEndPosition = EndTrans.position;
    }


    protected override HurtGameObject[] CheckHurtTarget()
    {
        // Both arrays have the same length, so one null check covers both.
        var points = GetPoints(StartTrans.position, EndTrans.position, CheckAmount);
        var lastPoints = GetPoints(lastStartPosition, lastEndPosition, CheckAmount);
        if (points == null)
            return null;
        List<HurtGameObject> checkHurtTargets = new List<HurtGameObject>();
        for (int i = 0; i < points.Length; ++i)
        {
            var diffDir = lastPoints[i] - points[i];
            var distance = diffDir.magnitude;
            // Each point is swept from now to last frame and back again; no layer mask is given,
            // so every layer is tested.
            var firstRay = Physics.SphereCastAll(points[i], WeaponRadius, diffDir, distance);
            var secondRay = Physics.SphereCastAll(lastPoints[i], WeaponRadius, -diffDir, distance);

            if (firstRay != null)
            {
                for (int j = 0; j < firstRay.Length; ++j)
                {
                    HurtGameObject hurtGo = firstRay[j].collider.GetComponent<HurtGameObject>();

                    if (hurtGo != null)
                    {
                        // A target struck by several points, or by both sweeps, is added once per
                        // hit, so the array can hold duplicates.
                        checkHurtTargets.Add(hurtGo);
                    }
                }
            }

            if (secondRay != null)
            {
                for (int j = 0; j < secondRay.Length; ++j)
                {
                    HurtGameObject hurtGo = secondRay[j].collider.GetComponent<HurtGameObject>();

                    if (hurtGo != null)
                    {
                        checkHurtTargets.Add(hurtGo);
                    }
                }
            }
        }

        return checkHurtTargets.ToArray();
    }

    public override void Reset()
    {
        base.Reset();
        firstCheck = false;
    }

    /// <summary>
    /// Points are spaced evenly from start to end inclusive: amount 5 on a 1-unit blade gives steps
    /// of 0.25, placing points at 0, 0.25, 0.5, 0.75 and 1. Amount 1 gives only the end point, and
    /// 0 gives null.
    /// </summary>
    Vector3[] GetPoints(Vector3 starsPosition, Vector3 endPosition, int amount)
    {
        if (amount == 0)
            return null;

        if (amount == 1)
            return new Vector3[] { endPosition };

        Vector3[] points = new Vector3[amount];


        var space = (endPosition - starsPosition) / (amount - 1);

        for (int i = 0; i < amount; ++i)
        {
            points[i] = starsPosition + space * i;
        }

        return points;
    }

    void OnDrawGizmos()
    {
        // Draws each point's sweep line and a sphere at both ends of it.
        if (!enabled)
            return;

        var points = GetPoints(StartTrans.position, EndTrans.position, CheckAmount);
        var lastPoints = GetPoints(lastStartPosition, lastEndPosition, CheckAmount);
        if (points == null)
            return;
        Gizmos.color = Color.yellow;
        for (int i = 0; i < points.Length; ++i)
        {
            Gizmos.DrawLine(points[i], lastPoints[i]);
        }

        for (int i = 0; i < points.Length; ++i)
        {
            Gizmos.DrawSphere(points[i], WeaponRadius);
            Gizmos.DrawSphere(lastPoints[i], WeaponRadius);
        }
    }
}
