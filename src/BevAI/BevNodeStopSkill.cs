/*
 * Action node that sets the static CSkillBase.BossStopLoop flag to true on its first evaluation,
 * then returns false on every later call.
 */
namespace BevAI
{
    public class BevNodeStopSkill : BevNodeAction
    {
        bool _bOne = true;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (_bOne)
            {
                CSkillBase.BossStopLoop = true;
                lastTrueTime = GameTime.time;
                _bOne = false;
                return true;
            }
            return false;
        }
    }
}
