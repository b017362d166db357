/*
 * Removes its own role from the role manager and always succeeds, marking the node Del.
 */
namespace BevAI
{
    public class BevNodeDelRole : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            input.type = BevNodeType.Del;
            SceneManager.RoleMan.DelRole(input.role);

            lastTrueTime = GameTime.time;
            return true;
        }
    }
}
