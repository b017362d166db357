/*
 * Base death behaviour holding state shared with subclasses: elapsed time, the body stay time read
 * from data, a START, RUN, END stage and the destroy behaviour run at the end. GetDestroyBev
 * builds that destroy behaviour from a type: sinking the body, spawning a vanish effect, or
 * dissolving its materials through the "_Amount" shader property. Reset puts the timer and stage
 * back to their start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleDieBev : RoleBev, IDataReader
{
    const string DissoveName = "_Amount";
    protected float timeCount = 0;
//死亡后存留时间
    public float bodyStayTime = 0;
    protected STATE state = STATE.START;
    /// <summary>
    /// Stored as an int and cast to DESTROY_TYPE; since NONE is 1 the valid values run from 1 to 4,
    /// and anything else gets no destroy behaviour.
    /// </summary>
    public int destroyType = (int)DESTROY_TYPE.DISSOLVE;
    protected UpdateBevBase destroyBev;

    public enum DESTROY_TYPE
    {
        NONE = 1,
        MOVE_DOWN,
        EFFECT,
        DISSOLVE
    }

    public enum STATE
    {
        START,
        RUN,
        END
    }

    public virtual void ReadData(string[] str, ref int index)
    {
        this.bodyStayTime = float.Parse(str[index++]);
    }

    public override void Reset()
    {
        base.Reset();
        timeCount = 0;
        state = STATE.START;
    }

    protected void DestroyRole()
    {
        SceneManager.RoleMan.DelRole(this.role);
    }

    public UpdateBevBase GetDestroyBev(DESTROY_TYPE type)
    {
        switch (type)
        {
            case DESTROY_TYPE.NONE:
                return null;
            case DESTROY_TYPE.MOVE_DOWN:
                TransMoveTarget move = new TransMoveTarget();
                move.SetActor(this.role.GetTrans());
                // The target is three units below the current position along the role's own up
                // axis, reached at speed 1.
                Vector3 target = this.role.GetPos() - this.role.GetTrans().up * 3;
                move.SetPosAndSpeed(target, 1);
                return move;
            case DESTROY_TYPE.EFFECT:
                {
                    CreatDispearEffect();
                    // The effect is spawned at once and no behaviour is returned, so a subclass in
                    // its END stage disables itself without waiting.
                    return null;
                }
            case DESTROY_TYPE.DISSOLVE:
                {
                    MaterailFadeEffect fadeAway = new MaterailFadeEffect();
                    Renderer[] rs = this.role.roleGameObject.Renderers;
                    List<Material> materials = new List<Material>();
                    if (rs != null)
                    {
                        foreach (var r in rs)
                        {
                            Material[] ms = GetRenderMaterial(r);
                            if (ms != null)
                            {
                                materials.AddRange(ms);
                            }
                        }
                    }
                    fadeAway.SetValue(materials.ToArray(), 2, RoleDieBev.DissoveName);
                    return fadeAway;
                }

        }
        return null;
    }

    protected int CreatEffect(int id)
    {
        // Zero or negative IDs spawn nothing and return 0, which callers read as no effect.
        if (id <= 0)
            return 0;
        return SingletonMono<EffectManager>.GetInstance().AddEffect(id, role.GetPos(), Vector3.zero, role.GetPos(), role.GetTrans().rotation);
    }

    protected void CreatDispearEffect()
    {
        CreatEffect(59);
    }

    private Material[] GetRenderMaterial(Renderer r)
    {
        if (r.material == null)
        {
            return null;
        }
        if (r.materials.Length == 1 && r.material.HasProperty(RoleDieBev.DissoveName))
        {
            return new Material[] { r.material };
        }
        else if (r.materials.Length > 1)
        {
            List<Material> ms = new List<Material>();
            foreach (var t in r.materials)
            {
                if (t == null)
                {
                    continue;
                }
                if (t.HasProperty(RoleDieBev.DissoveName))
                {
                    ms.Add(t);
                }
            }
            if (ms.Count > 0)
            {
                // A renderer with several materials is left drawing only the dissolvable ones:
                // with three materials of which two have the property, the third is dropped from
                // it. A single material lacking the property, or no match among several, returns
                // null and leaves the renderer untouched.
                r.materials = ms.ToArray();
                return ms.ToArray();
            }
        }
        return null;
    }
}
