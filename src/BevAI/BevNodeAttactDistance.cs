/*
 * Condition that holds when input.dis is at most the role's attack-range attribute; it does not
 * check for a target.
 */
namespace BevAI
{
	using UnityEngine;
	
	public class BevNodeAttactDistance : BevNodeCondition
	{
		public override bool Evaluate(BevNodeInputParam input)
		{
			if( input.dis <= input.Att.GetAttributeValue( ATTRIBUTE_TYPE.ATT_ATTACK_RANGE) )
			{
				lastTrueTime = GameTime.time;
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
