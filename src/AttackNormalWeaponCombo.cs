/*
 * Plays an array of ComboInfo attacks one after another. For each step it creates a fresh per-step
 * behaviour with CreatAttackBev. Init stores the array, rewinds the index and starts step 0.
 * Update forwards to the current step and starts the next one once the current step stops
 * reporting IsAttacking. It returns false only after the last step's Update returns false.
 * currentIndex always holds the index of the next step to start.
 */
using UnityEngine;

/// <summary>
/// 剑整个连击攻击
/// </summary>
public class AttackNormalWeaponCombo : AttackUpdateBase
{
    AttackAnimationInfo.ComboInfo[] comboInfoArray;
    AttackUpdateBase attackUpdate;
    int attackEffect;
    int currentIndex;
    public AttackNormalWeaponCombo(Role theRole)
    {
        role = theRole;
    }
    public AttackNormalWeaponCombo()
    { }

    public override void SetActor(Role theRole)
    {
        // Stores only role, without the base class's module lookup.
        role = theRole;
    }

    public void Init(AttackAnimationInfo.ComboInfo[] infos,Transform target,Vector3 dir,int effect)
    {
        SetDir(target, dir);
        attackEffect = effect;
        comboInfoArray = infos;
        Reset();
        // After Reset, currentIndex is 0. The post-increment starts step 0 and leaves 1 as the
        // next step.
        SetCurrentAttack(currentIndex++);
        
    }

    public override void Quit()
    {
        base.Quit();
        if (attackUpdate != null)
        {
            attackUpdate.Quit();
        }
    }

    public override bool Update()
    {
        if (attackUpdate == null)
        {
            return false;
        }

        if (comboInfoArray == null || comboInfoArray.Length == 0)
        {
            return false;
        }
        

        // A false result from a step other than the last does not end the combo; the check below
        // starts the next step instead.
        if (attackUpdate.Update() == false)
        {
            //最后一个动作播放完了
            if (currentIndex >= comboInfoArray.Length)
            {
                return false;
            }            
        }

        // Example with 3 steps: after step index 2 starts, currentIndex is 3. No further step
        // starts, and the next false result returns false.
        if (attackUpdate.IsAttacking == false && currentIndex < comboInfoArray.Length)
        {
            SetCurrentAttack(currentIndex++);
        }

       
        // The combo reports attacking for as long as any step runs.
        IsAttacking = true;
        return true;
    }

    public override void Reset()
    {
        // Only rewinds the index; base.Reset is not called.
        currentIndex = 0;
    }
    void SetCurrentAttack(int index)
    {
        if (comboInfoArray == null || comboInfoArray.Length == 0)
        {
            return;
        }

        // An out-of-range index or a null entry leaves the previous step as current.
        if (index >= comboInfoArray.Length)
        {
            return;
        }
        if (comboInfoArray[index] == null)
        {
            return;
        }
        // An unknown AttackType sets attackUpdate to null, so the next Update returns false and
        // the combo ends.
        attackUpdate = AttackUpdateBase.CreatAttackBev(comboInfoArray[index].AttackType);
        if (attackUpdate == null)
        {
            return;
        }
        attackUpdate.SetActor(role);
        attackUpdate.Init(comboInfoArray[index], targetTrans,targetDir, attackEffect);

    }

}
