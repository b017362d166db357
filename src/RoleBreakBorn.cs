/*
 * Spawn behaviour in which the role appears encased in a breakable body. On its first update it
 * plays a looping frozen animation and places the body prefab at an offset from the role, with its
 * rigidbodies held still and moved to the piece layer. Break, left for subclasses or the Start
 * hook to call, spawns the break effect, flings the pieces with random force, registers the body
 * with GameObjectLife for pieceLife and plays the break animation. Update reports false once that
 * animation ends, and quitting while still frozen scatters the pieces as well.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class RoleBreakBorn : RoleBornBev
{
    protected enum State
    {
        FROZEN,
        BREAKING
    }

    protected float force = 0;
    protected int frozenBodyID = 0;
    protected Vector3 frozenBodyPoint = Vector3.zero;
    protected int frozenAniIndex;
    protected int breakAniIndex;
    protected int breakEffect = 0;
    protected Vector3 effectPoint = Vector3.zero;
    protected float pieceLife = 0;
    protected PlayRoleAnimationOnce play;
    protected ModAnimation modAni;
    protected GameObject frozenBody;
    protected State state = State.FROZEN;
    private Rigidbody[] rigibodys;

    public RoleBreakBorn()
        : base()
    {

    }

    /// <summary>
    /// Copies only the configured values; the animation player, body instance, rigidbody cache and
    /// state start fresh on the clone.
    /// </summary>
    public RoleBreakBorn(RoleBreakBorn clone)
        : base(clone)
    {
        this.force = clone.force;
        this.frozenBodyID = clone.frozenBodyID;
        this.frozenBodyPoint = clone.frozenBodyPoint;
        this.frozenAniIndex = clone.frozenAniIndex;
        this.breakAniIndex = clone.breakAniIndex;
        this.breakEffect = clone.breakEffect;
        this.effectPoint = clone.effectPoint;
        this.pieceLife = clone.pieceLife;
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        // Collects the break effect's resources, if any, followed by the frozen body's resource
        // path.
        KeyValuePair<string, Type>[] r =  UtilityRoleResource.GetEffectResPath(this.breakEffect);
        if (r != null){
            list.AddRange(r);
        }
        list.Add( UtilityRoleResource.GetResPath(frozenBodyID));
        return list.ToArray();
    }


    public override RoleBornBev Clone()
    {
        return new RoleBreakBorn(this);
    }

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        play = new PlayRoleAnimationOnce();
        play.SetActor(theRole);
        modAni = theRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
    }

    /// <summary>
    /// Reads twelve fields in order: force, body ID, body offset x y z, frozen animation, break
    /// animation, break effect, effect offset x y z, piece life.
    /// </summary>
    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        this.force = float.Parse(str[index++]);
        this.frozenBodyID = int.Parse(str[index++]);
        float x, y, z;
        z = 0;
        x = float.Parse(str[index++]);
        y = float.Parse(str[index++]);
        z = float.Parse(str[index++]);
        this.frozenBodyPoint = new Vector3(x, y, z);
        this.frozenAniIndex = int.Parse(str[index++]);
        this.breakAniIndex = int.Parse(str[index++]);
        this.breakEffect = int.Parse(str[index++]);
        x = float.Parse(str[index++]);
        y = float.Parse(str[index++]);
        z = float.Parse(str[index++]);
        this.effectPoint = new Vector3(x, y, z);
        this.pieceLife = float.Parse(str[index++]);
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        if (isStarted == false)
        {
            this.role.roleGameObject.RoleController.Move( new Vector3(0,-100,0));
            modAni.PlayAnimation((ACTION_INDEX)frozenAniIndex, WrapMode.Loop);
            UnityEngine.GameObject go = (GameObject)(Singleton<CResourcesStaticManager>.GetInstance().GetRes(frozenBodyID, typeof(GameObject)));
            if (go != null)
            {
                // The offset is in the role's local space, so it follows the role's position and
                // facing, while the body itself is spawned unrotated.
                frozenBody = LoadMachine.InstantiateObject(go, this.role.GetTrans().TransformPoint(frozenBodyPoint), Quaternion.identity) as GameObject;
                // Order matters: this first call fills the rigidbody cache from the new body,
                // which SetRigibody then reuses.
                EnableRigibody(frozenBody, false);
                SetRigibody();
                if (frozenBody.collider != null)
                {
                    // Keeps the role's controller from colliding with the body's root collider.
                    Physics.IgnoreCollision(this.role.roleGameObject.RoleController, frozenBody.collider);
                }

            }
            // Subclass hook, run once after the body is placed.
            Start();
            isStarted = true;
        }

        // While frozen nothing more happens here; only a call to Break moves the state on.
        if (state == State.BREAKING)
        {
            if (play.Update() == false)
            {
                return false;
            }
        }

        return true;
    }

    protected virtual void Start()
    {

    }

    protected void Break()
    {
        if (breakEffect > 0)
        {
            Vector3 p = this.role.GetTrans().TransformPoint(effectPoint);
            SingletonMono<EffectManager>.GetInstance().AddEffect(breakEffect, p, Vector3.zero, p, Quaternion.identity);
        }
        if (frozenBody != null)
        {
            AddForce();
            // When the body failed to load, no force or life is applied, but the break animation
            // still plays.
            GameObjectLife.AddLife(frozenBody, this.pieceLife);
        }

        play.AniINdex = this.breakAniIndex;
        play.Reset();
        state = State.BREAKING;
    }

    public override void Quit()
    {
        base.Quit();
        // Pieces are scattered here only if Break has not already done so, which the FROZEN check
        // ensures.
        if (frozenBody != null && state == State.FROZEN)
        {
            AddForce();
            GameObjectLife.AddLife(frozenBody, this.pieceLife);
        }
    }
    /// <summary>
    /// 设置层
    /// </summary>
    private void SetRigibody()
    {
        if (rigibodys == null)
        {
            rigibodys = frozenBody.GetComponentsInChildren<Rigidbody>();
        }
        if (rigibodys != null)
        {
            foreach (var r in rigibodys)
            {
                if (r != null)
                {
                    r.gameObject.layer = (int)LAYER.PIECE;
                }
            }
        }
    }

    /// <summary>
    /// 启用物理
    /// </summary>
    private void EnableRigibody(GameObject go, bool  enable)
    {
        if (rigibodys == null)
        {
            rigibodys = go.GetComponentsInChildren<Rigidbody>();
        }
        if (rigibodys != null)
        {
            foreach (var r in rigibodys)
            {
                if (r != null)
                {
                    // Disabled means kinematic, no gravity and no collider, which holds each piece
                    // in place; enabled reverses all three.
                    r.useGravity = enable;
                    r.isKinematic = !enable;
                    if (r.collider != null)
                    {
                        r.collider.enabled = enable;
                    }
                }
            }
        }
    }

    private void AddForce()
    {
        if (frozenBody == null)
            return;
        EnableRigibody(frozenBody, true);
        if (frozenBody.collider != null)
        {
            // EnableRigibody may have just switched the root collider on along with the pieces, so
            // it is turned off again here.
            frozenBody.collider.enabled = false;
        }
        foreach (var r in rigibodys)
        {
            if (r != null)
            {
                // The vertical part is drawn from 0 to 2 while the horizontal parts span -1 to 1,
                // so pieces fly upward and outward, scaled by force.
                Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0, 2f), UnityEngine.Random.Range(-1f, 1));
                r.AddForce(direction * force);
                r.angularVelocity = new Vector3(UnityEngine.Random.Range(-20000, 20000f), UnityEngine.Random.Range(-20000, 20000), UnityEngine.Random.Range(-20000, 20000));
            }
        }
    }
}
