/*
 * Death behaviour that spawns an effect and pushes rigidbodies outward. Without physical breaking
 * it spawns the effect, flings the effect's own rigidbodies and disables itself in the same
 * update. With physical breaking, the role's rigidbodies are flung instead, and the body stays for
 * the stay time before Update reports false.
 */
using UnityEngine;

public class RoleEffectDie : RoleDieBev
{
    public int EffectId;
    //是否表现为物理破碎
    public bool IsPhyBreak = false;
    public Vector3 Force = Vector3.zero;
    public override void ReadData(string[] str, ref int index)
    {
        // Adds no fields to the data row, so EffectId, IsPhyBreak and Force must be set elsewhere.
        base.ReadData(str, ref index);
    }

    public override bool Update()
    {

        if (base.Update() == false)
        {
            return false;
        }
        if (!IsPhyBreak)
        {
            int effectId = CreatEffect(EffectId);
            // A positive result is an effect ID that can be looked up; zero means nothing was
            // spawned.
            if (effectId > 0)
            {
                EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(effectId);
                Rigidbody[] rigibodys = effect.gameObject.GetComponentsInChildren<Rigidbody>();
                if (rigibodys != null)
                {
                    foreach (var r in rigibodys)
                    {
                        AddFlyForce(r, Force);

                    }
                }
            }
            this.Enable = false;
            return false;
        }

        switch (state)
        {
            case STATE.START:
                DisableController(true);
                CreatEffect(EffectId);
                if (IsPhyBreak)
                {
                    Rigidbody[] rigibodys = role.roleGameObject.Rigidbodys;
                    if (rigibodys != null)
                    {
                        foreach (var r in rigibodys)
                        {
                            AddFlyForce(r, Force);
                        }
                    }
                    state = STATE.RUN;
                }
                else
                {
                    state = STATE.END;
                    return false;
                }

                break;
            case STATE.RUN:
                if (timeCount >= bodyStayTime)
                {
                    state = STATE.END;
                    return false;
                }
                timeCount += GameTime.deltaTime;
                break;
            case STATE.END:
                return false;
        }

        return true;
    }

    void AddFlyForce(Rigidbody r, Vector3 Force)
    {
        // Moves the body to the piece layer and makes it fully dynamic and solid before the push.
        r.gameObject.layer = (int)LAYER.PIECE;
        r.isKinematic = false;
        r.useGravity = true;
        if (r.collider != null)
        {
            r.collider.enabled = true;
            r.collider.isTrigger = false;
        }
        // The direction blends 70% of Force with a random horizontal jitter and a fixed upward 1:
        // Force (0, 0, 10) with jitter (1, -1) gives (1, 1, 6), which is then scaled by a random
        // 10 to 50.
        Vector3 direction =  (Force * 0.7f + new Vector3(UnityEngine.Random.Range(-2f, 2f), 1f, UnityEngine.Random.Range(-2f, 2f)));
        r.AddForce(direction * UnityEngine.Random.Range(10, 50f));
        r.AddTorque(new Vector3(UnityEngine.Random.Range(-10, 10f), 10f, 5f));
    }
}
