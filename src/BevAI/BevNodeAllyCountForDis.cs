namespace BevAI
{
	using UnityEngine;
	using System.Collections.Generic;
	
	/// <summary>
	/// True while fewer allies than MaxSurroundAmount are near the target within InMaxRange.
	/// Fails when there is no current target.
	/// </summary>
	public class BevNodeAllyCountForDis : BevNodeCondition
	{
		public override bool Evaluate(BevNodeInputParam input)
		{
			if (input.targetRole == null)
				return false;
			List<Role> lst = SceneManager.RoleMan.GetNearestPartyEx( input.role, input.targetRole.GetPos() , input.AttackData.InMaxRange );
			if( lst.Count < input.AttackData.MaxSurroundAmount)
				return true;
			else
				return false;
		}
	}
}
