/*
 * Turns its trigger volume into a switchable wind zone that pushes characters along the object's
 * forward axis. Each Excute, with or without args, either enters WORK from SLEEP and plays the
 * particles, or returns to SLEEP from WORK or WAIT and stops them. While GetEnable() holds, Update
 * alternates WORK for windTime seconds and WAIT for windFrequency seconds, timed on
 * GameTime.deltaTime. During WORK it moves every CharacterController that trigger entry added and
 * exit removed.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

[AddComponentMenu("关卡/机关/风区")]
[RequireComponent(typeof (Collider))]
public class WindArea : StageGateMonoBase
{
    #region fields

    private List<CharacterController> controller = new List<CharacterController>();
    public GameObject effect;
    private ParticleSystem[] particle;
    public LayerMask layer;
    /// <summary>
    /// Defaults to SLEEP, the first enum member, so the zone stays idle until its first Excute.
    /// </summary>
    private State state;
    private float timeCount;
    public float windFrequency;
    public float windSpeed;
    public float windTime;

    #endregion

    #region class method

    protected override void Start()
    {
        base.Start();
        if (effect == null)
        {
            effect = gameObject;
        }
        if (effect != null)
        {
            particle = effect.GetComponentsInChildren<ParticleSystem>();
        }

        // Stopping here makes the particles match the initial SLEEP state.
        StopEffect();
    }

    public override bool Excute()
    {
        if (!base.Excute())
            return false;
        if (state == State.SLEEP)
        {
            state = State.WORK;
            timeCount = 0;
            PlayEffect();
        }
        else
        {
            state = State.SLEEP;
            timeCount = 0;
            StopEffect();
        }
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;
        if (state == State.SLEEP)
        {
            state = State.WORK;
            timeCount = 0;
            PlayEffect();
        }
        else
        {
            state = State.SLEEP;
            timeCount = 0;
            StopEffect();
        }
        return true;
    }

    private void Update()
    {
        // A disabled gate freezes the cycle, keeping timeCount and state until it is enabled
        // again.
        if (!GetEnable())
        {
            return;
        }
        switch (state)
        {
            case State.SLEEP:
                break;
            case State.WAIT:
                timeCount += GameTime.deltaTime;
                if (timeCount >= windFrequency)
                {
                    timeCount = 0;
                    state = State.WORK;
                    PlayEffect();
                }
                break;
            case State.WORK:
                timeCount += GameTime.deltaTime;
                // With windTime 2 and windFrequency 3, characters are pushed for 2 seconds and
                // then rest for 3, repeating.
                if (timeCount >= windTime)
                {
                    timeCount = 0;
                    state = State.WAIT;
                    StopEffect();
                }
                // The move loop runs after the state check, so the frame that ends WORK still
                // pushes once.
                foreach (var item in controller)
                {
                    // Displacement per frame is forward times windSpeed times deltaTime, so
                    // windSpeed 4 at deltaTime 0.02 moves 0.08 units.
                    item.Move(transform.forward*windSpeed*GameTime.deltaTime);
                }
                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Ignores objects whose layer bit is not set in the mask.
        if ((layer.value & (1 << other.gameObject.layer)) == 0)
        {
            return;
        }
        var role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            // Each qualifying entry adds one list entry, and List.Remove on exit drops only the
            // first matching one.
            controller.Add(role.roleGameObject.RoleController);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exit uses the same layer test as entry, so a role leaves the list only through the
        // filter that admitted it.
        if ((layer.value & (1 << other.gameObject.layer)) == 0)
        {
            return;
        }
        var role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            controller.Remove(role.roleGameObject.RoleController);
        }
    }

    private void StopEffect()
    {
        if (particle == null || particle.Length == 0)
        {
            return;
        }
        for (int i = 0; i < particle.Length; i++)
        {
            particle[i].Stop();
        }
    }

    private void PlayEffect()
    {
        if (particle == null || particle.Length == 0)
        {
            return;
        }
        for (int i = 0; i < particle.Length; i++)
        {
            particle[i].Play();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        //y 0.25 
        //z -0.5
        Vector3 topBack = transform.up*0.25f + transform.position - transform.forward*0.5f;


        Vector3 topFront = topBack + transform.forward*0.75f;


        Vector3 topTop = topFront + transform.up*0.25f;

        Vector3 topFrontPoint = transform.forward*0.5f + transform.position;
        Vector3 botBack = topTop - transform.up;
        Vector3 botFront = topFront - transform.up*0.5f;
        Vector3 botBackF = topBack - transform.up*0.5f;
        Gizmos.matrix.SetTRS(Vector3.zero, Quaternion.identity, transform.localScale);
        Gizmos.DrawLine(topBack, topFront);
        Gizmos.DrawLine(topFront, topTop);
        Gizmos.DrawLine(topTop, topFrontPoint);

        Gizmos.DrawLine(topFrontPoint, botBack);
        Gizmos.DrawLine(botBack, botFront);
        Gizmos.DrawLine(botFront, botBackF);
        Gizmos.DrawLine(botBackF, topBack);
    }

    #endregion

    #region Nested type: State

    /// <summary>
    /// SLEEP is off, WORK pushes for windTime, and WAIT pauses for windFrequency before WORK
    /// resumes.
    /// </summary>
    private enum State
    {
        SLEEP,
        WORK,
        WAIT
    }

    #endregion
}
