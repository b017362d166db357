namespace BevAI
{
	using UnityEngine;
	using System.Collections.Generic;
	
	/// <summary>
	/// True while fewer allies than MaxSurroundAmount are near the target within InMaxRange.
	/// targetRole must not be null.
	/// </summary>
	public class BevNodeAllyCountForDis : BevNodeCondition
	{
		public override bool Evaluate(BevNodeInputParam input)
		{
			List<Role> lst = SceneManager.RoleMan.GetNearestPartyEx( input.role, input.targetRole.GetPos() , input.AttackData.InMaxRange );
			if( lst.Count < input.AttackData.MaxSurroundAmount)
				return true;
			else
				return false;
		}
	}
}
