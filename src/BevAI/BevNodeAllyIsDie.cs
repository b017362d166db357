/*
 * Condition that holds while the role manager finds no monster with id _id. The id is read as one
 * integer from text or binary config and is copied between node instances.
 */
namespace BevAI
{
	using UnityEngine;

	public class BevNodeAllyIsDie:BevNodeCondition
	{
		public int _id;
		
		public override bool Evaluate(BevNodeInputParam input)
		{
			// A null lookup counts as dead, so an id that never existed also makes this true.
			Role role = SceneManager.RoleMan.GetMonster(ROLE_TYPE.RT_MONSTER, _id);
			if (role==null)
			{
				return true;
			}
			
			return false;
		}
		
		public override void CopyDataFromNode (BevNode node)
		{
			base.CopyDataFromNode (node);
			BevNodeAllyIsDie bnac = node as BevNodeAllyIsDie;
			if (bnac == null)
			{
				return;
			}
			
			_id = bnac._id;
		}
		
		public override bool ReadData (string[] param, ref int idx)
		{
			if (idx < 0 || idx >= param.Length)
			{
				return false;
			}
			_id = System.Convert.ToInt32(param[idx]);
			idx += 1;
			
			return true;
		}
		
		public override bool ReadData (ref System.IO.BinaryReader br)
		{
			_id = br.ReadInt32();
			return true;
		}
		
		public override bool WriteData (ref System.IO.BinaryWriter bw)
		{
			bw.Write( _id );
			return true;
		}
	}
}
