/*
 * Returns true when at least one child evaluates false, and also when it has no children.
 */
namespace ActionScript
{

    public class ConditionNot : ScriptNode
    {
        public ConditionNot()
        {
            Type = 8;
        }

        public override bool Evaluate()
        {
            if (Child.Count == 0) return true;

            bool isFalse = false;
            // Every child is evaluated; evaluation does not stop at the first false.
            foreach (ScriptNode node in Child)
            {
                if (!node.Evaluate()) isFalse = true;
            }

            return isFalse;
        }
    }

}
