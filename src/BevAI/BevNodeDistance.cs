/*
 * Condition that holds when a target exists and the distance exceeds fallBackDis times the role's
 * prepare distance. fallBackDis is read as one float from config.
 */
namespace BevAI
{
	using UnityEngine;

	public class BevNodeDistance : BevNodeCondition
	{
		private float fallBackDis = 1.0f; //后退距离系数，根据攻击距离为基础
		public override bool Evaluate(BevNodeInputParam input)
		{
			if( input.targetRole == null )
				return false; //怪物的目标角色不存在

			// With fallBackDis 1.5 and a prepare distance of 4, the result is true only beyond 6;
			// at exactly 6 it is false.
			if( input.dis > fallBackDis  * ( input.role.GetPrepareDis() ))
			{
				lastTrueTime = GameTime.time;
				return true;
			}
				
			return false;
		}
		
		public override bool ReadData (string[] param, ref int idx)
		{
			if(idx < 0 || idx >= param.Length)
			{
				return false;
			}
			fallBackDis = System.Convert.ToSingle(param[idx]);
			idx += 1;
			
			return true;
		}
		
		public override void CopyDataFromNode (BevNode node)
		{
			base.CopyDataFromNode (node);
			BevNodeDistance bnd = node as BevNodeDistance;
			if (bnd == null)
			{
				return;
			}
			fallBackDis = bnd.fallBackDis;
		}
		
		public override bool ReadData (ref System.IO.BinaryReader br)
		{
			fallBackDis = br.ReadSingle();
			return true;
		}
		
		public override bool WriteData (ref System.IO.BinaryWriter bw)
		{
			bw.Write(fallBackDis);
			return true;
		}
	}
}
