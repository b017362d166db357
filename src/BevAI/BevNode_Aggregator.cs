/*
 * Condition nodes for the behaviour tree. Each overrides Evaluate to answer true or false from the
 * acting role, its target and the values carried in BevNodeInputParam, and most stamp lastTrueTime
 * when they pass. Nodes with tunable data load it from a string-token array with a moving index or
 * from a binary stream, write it back in the same field order, and copy it from another node of
 * the same type. The timer nodes count down input.exitTime on the shared input object, so any node
 * that reads or writes it on the same input affects the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
namespace BevAI
{
	/// <summary>
	/// Picks the skill the role should use next and stores it in the public curAction, passing
	/// whenever a skill was chosen.
	/// </summary>
	public class BevNodeSkillForAttack : BevNodeCondition
	{
		public enum ActionType
		{
			normal_attack,
			skill_attack,
		}
		public class Action
		{
			public ActionType at;
			public int actionValue;
			public float actionRange;
			public float lifeTime;
			public SkillUselRule useRule;
		}
		public Action curAction;
		/// <summary>
		/// Builds one candidate per usable skill. Skills with the CD use rule win by random pick;
		/// otherwise the candidate whose reach best fits the current distance wins.
		/// </summary>
		public override bool Evaluate( BevNodeInputParam input )
		{
			if( input.targetRole == null )
				return false;
			float distanceToTarget = Vector3.Distance( input.targetRole.GetPos() , input.role.GetPos() );

			List<Action> bonusRangeList = new List<Action>();
			Action normalAction = new Action();
			
			List<MonsterSkill> skillLists = input.role.GetUseableSkill();
			// This early return leaves curAction from the previous call in place. A list holding
			// only zero ids gets past here but yields no candidates, so curAction becomes null and
			// the node fails below.
			if( skillLists.Count == 0 )
				return false;
			for( int i = 0 ; i < skillLists.Count ; i ++ )
			{
				if( skillLists[ i ].SkillID == 0 )
					continue;
				normalAction = new Action();
				normalAction.at = ActionType.skill_attack;
				normalAction.actionValue = skillLists[ i ].SkillID;
				normalAction.useRule = skillLists[ i ].UseRule;
				normalAction.actionRange = Singleton<CSkillStaticManager>.GetInstance().GetSkill( skillLists[ i ].SkillID ).Distance;
				bonusRangeList.Add( normalAction );
			}

			float dis = float.MaxValue;
			Action hangAction = null;

			List<Action> CDList = new List<Action>();

			for( int i = 0 ; i < bonusRangeList.Count ; i ++ )
			{
				// CD-rule skills still take part in the distance scoring, but any one of them
				// overrides that result below.
				if( bonusRangeList[ i ].useRule == SkillUselRule.CD )
				{
					CDList.Add( bonusRangeList[ i ] );
				}

				// The score is the gap between target distance and reach, minus 1/range. Example:
				// at distance 5, a range-4 skill scores 1-0.25=0.75 and a range-6 skill scores
				// 1-0.167≈0.83, so the range-4 skill wins.
				float tempDis = Mathf.Abs( distanceToTarget - bonusRangeList[ i ].actionRange ) - 1.0f / bonusRangeList[ i ].actionRange;

				// Because the comparison is strict, the earlier skill in the list keeps a tied
				// score.
				if( tempDis < dis )
				{
					dis = tempDis;
					hangAction = bonusRangeList[ i ];
				}
			}

			if( CDList.Count == 0 )
			{
				curAction = hangAction;
			}
			else
			{
				// The integer overload of Random.Range excludes the upper bound, so every index
				// from 0 to Count-1 can be drawn.
				int rand = Random.Range( 0 , CDList.Count );
				curAction = CDList[ rand ];
			}

			if( curAction != null )
			{
				this.lastTrueTime = GameTime.time;
				return true;
			}
			else
				return false;
		}
	}

	/// <summary>
	/// Passes when any ally's current state id, cast to int, equals _iState.
	/// </summary>
	public class BevNodeAllyState : BevNodeCondition
	{
		private int _iState = 19;
		private bool _bState = true;
		/// <summary>
		/// Until some ally has matched once, the node also passes when none match. After the first
		/// match _bState stays false, so only a current match passes.
		/// </summary>
		public override bool Evaluate( BevNodeInputParam input )
		{
			List<Role> role = SceneManager.RoleMan.GetAllyRole( input.role );
			for( int i = 0 ; i < role.Count ; i ++ )
			{
				if( role[ i ].modMFS != null )
				{
					if( ( int )role[ i ].modMFS.GetCurrentStateId() == _iState )
					{
						_bState = false;
						return true;
					}
				}
			}
			if( _bState == false )
				return false;
			return true;
		}

		/// <summary>
		/// Reads one token at idx and advances idx past it so the next reader starts after it. An
		/// out-of-range idx returns false with nothing changed.
		/// </summary>
		public override bool ReadData( string[] param , ref int idx )
		{
			if( idx < 0 || idx >= param.Length )
				return false;
			_iState = System.Convert.ToInt32( param[idx] );
			idx++;
			return true;
		}

		/// <summary>
		/// The binary layout is one Int32, the same one that WriteData writes.
		/// </summary>
		public override bool ReadData( ref BinaryReader br )
		{
			_iState = br.ReadInt32();
			return true;
		}

		/// <summary>
		/// After the base copy, values are taken only from a node of this same type; any other node
		/// leaves this one's data unchanged.
		/// </summary>
		public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeAllyState newNode = node as BevNodeAllyState;
			if( newNode == null )
				return;
			_iState = newNode._iState;
		}
		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( _iState );
			return true;
		}
	}

	public class BevNodeTargetState : BevNodeCondition
	{
		private int _iAniIndex = 380;//当前攻击动作播放的id
		/// <summary>
		/// Passes only while the target's ModAnimation is playing the animation index held in
		/// _iAniIndex.
		/// </summary>
		public override bool Evaluate( BevNodeInputParam input )
		{
			if( input.targetRole != null )
			{
                ModAnimation targetAni = input.targetRole.GetModule( MODULE_TYPE.MT_MOTION ) as ModAnimation;
				if( ( int )targetAni._curAniIndex == _iAniIndex )// 如果攻击者当前播放的是 动作   ,那么读取新的状态
					return true;
				else
					return false;
			}
			return false;
		}

		public override bool ReadData( string[] param , ref int idx )
		{
			if( idx < 0 || idx >= param.Length )
				return false;
			_iAniIndex = System.Convert.ToInt32( param[idx] );
			idx++;
			return true;
		}

		public override bool ReadData( ref BinaryReader br )
		{
			_iAniIndex = br.ReadInt32();
			return true;
		}

		public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeTargetState newNode = node as BevNodeTargetState;
			if( newNode == null )
				return;
			_iAniIndex = newNode._iAniIndex;
		}
		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( _iAniIndex );
			return true;
		}
	}

	/// <summary>
	/// Passes when the target runs behaviour tree treeID and its HP percent lies between
	/// targetBloodBig (lower bound) and targetBlood (upper bound).
	/// </summary>
	public class BevNodeTargetBlood : BevNodeCondition
	{
		private float targetBlood = 0f;
		private float targetBloodBig = 1f;
		private int treeID;

		public override bool Evaluate( BevNodeInputParam input )
		{
			if( input.targetRole == null )
				return false;
			if ( input.targetRole.BevTreeID == treeID )
			{
				// Example: with targetBlood 0.5 and targetBloodBig 0.2, a percent of 0.3 passes
				// and 0.6 fails. The defaults 0 and 1 leave no value in range, so the node passes
				// only after data is loaded.
				if( input.targetRole.GetCurHpPercent() <= targetBlood && input.targetRole.GetCurHpPercent() >= targetBloodBig )
				{
					lastTrueTime = GameTime.time;
					return true;
				}
				else
					return false;
			}
			return false;
		}

		/// <summary>
		/// Token order is upper bound, lower bound, tree id; the binary ReadData and WriteData use
		/// the same order.
		/// </summary>
		public override bool ReadData( string[] param , ref int idx )
		{
			if( idx < 0 || idx >= param.Length )
				return false;
			targetBlood = System.Convert.ToSingle( param[idx] );
			idx++;
			targetBloodBig = System.Convert.ToSingle( param[idx] );
			idx++;
			treeID = System.Convert.ToInt32( param[idx] );
			idx++;
			return true;
		}

		public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeTargetBlood newNode = node as BevNodeTargetBlood;
			if( newNode == null )
				return;
			targetBlood = newNode.targetBlood;
			targetBloodBig = newNode.targetBloodBig;
			treeID = newNode.treeID;
		}

		public override bool ReadData( ref BinaryReader br )
		{
			targetBlood = br.ReadSingle();
			targetBloodBig = br.ReadSingle();
			treeID = br.ReadInt32();
			return true;
		}

		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( targetBlood );
			bw.Write( targetBloodBig );
			bw.Write( treeID );
			return true;
		}
	}

	/// <summary>
	/// Waits out a countdown in input.exitTime. The countdown runs faster when the role is inside
	/// its stance distance and fewer allies are attacking.
	/// </summary>
	class BevNodeTime : BevNodeCondition
	{
		private float power = 1;

		public float DIST_POTENTIAL = 0.5f;
		public float ATKING_ALLY_POTENTIAL = 2.0f;

		private bool _bTime = true;

        public float BattleStanceDist = 0f;

        private int attackingAlly = 0;//正在攻击的队友数量
        private float curExitTime = 0f;

        private float CurTime = 1f;
		public override bool Evaluate( BevNodeInputParam input )
		{
            // While the role is casting a skill the node fails without touching any timer.
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }
            // This snapshot for GetDebugStr is taken before this call changes exitTime.
            curExitTime = input.exitTime;
            
            if (input.Att != null)
            {
                input.hadAttackTimes = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES);
                input.attackTimes = (int)input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_ATTACK_TIMES);
            }
            // Once the attack quota is met, the counter is zeroed both locally and in the
            // attribute, and the wait restarts at 0.8–1.1 times the prepare time.
            if (input.Att != null && input.hadAttackTimes >= input.attackTimes)//已经完成了规定次数的攻击
			{
                input.exitTime = UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.8f, input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.1f);
                input.hadAttackTimes = 0;
                input.Att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES, 0f, true);
			}
            // Stance distance is a random value between half and all of the prepare distance, plus
            // 1.
            float disRandom = UnityEngine.Random.Range(input.role.GetPrepareDis() * 0.5f, input.role.GetPrepareDis() * 1f);
            float dis = disRandom + 1;
            BattleStanceDist = dis;
            attackingAlly = SceneManager.RoleMan.GetAttackingAlly( input.role , input.targetRole );
			// Example: stance 4, input.dis 2, no attacking allies, defaults 0.5 and 2 give power =
			// 1 + 2×0.5 + 1×2 = 4. With stance 4, dis 6 and 3 allies the result is −4, which the
			// clamp below raises to 0.05.
			power = 1 + ( BattleStanceDist - input.dis ) * DIST_POTENTIAL + ( 1 - attackingAlly ) * ATKING_ALLY_POTENTIAL;

            if(power <= 0)
            {
                power = 0.05f;
            }
			if ( input.targetRole != null )
			{
                // _bTime is never set back to true in this class, so only the first call with a
                // target seeds exitTime from the 0.8–1.5 range.
                if (_bTime == true && input.Att != null)
                {
                    input.exitTime = UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.8f, input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.5f);
                    _bTime = false;
                }
                if (input.exitTime > 0)
				{
                    // Each call subtracts the frame-scaled power plus CurTime, which the trees set
                    // to 0.
                    input.exitTime = input.exitTime - (power * GameTime.deltaTime + CurTime);
					return false;
				}
				else
				{
                    lastTrueTime = GameTime.time;
					return true;
				}
			}
            return false;
		}

        public override string GetDebugStr()
        {
            string s = "power:" + power.ToString() + ",curExitTime:" + curExitTime.ToString();
            return s;
        }

        public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeTime bTime = node as BevNodeTime;
			if( bTime == null )
				return;
			ATKING_ALLY_POTENTIAL = bTime.ATKING_ALLY_POTENTIAL;
			DIST_POTENTIAL = bTime.DIST_POTENTIAL;
            CurTime = bTime.CurTime;
		}

		/// <summary>
		/// Token order is DIST_POTENTIAL, ATKING_ALLY_POTENTIAL, CurTime, the same order the binary
		/// stream uses.
		/// </summary>
		public override bool ReadData( string[] param , ref int idx )
		{
			if( idx < 0 || idx >= param.Length )
				return false;
			DIST_POTENTIAL = System.Convert.ToSingle( param[ idx ] );
			idx++;
			ATKING_ALLY_POTENTIAL = System.Convert.ToSingle( param[idx] );
			idx++;
            CurTime = System.Convert.ToSingle(param[idx]);
            idx++;
			return true;
		}

		public override bool ReadData( ref BinaryReader br )
		{
			DIST_POTENTIAL = br.ReadSingle();
			ATKING_ALLY_POTENTIAL = br.ReadSingle();
            CurTime = br.ReadSingle();
			return true;
		}

		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( DIST_POTENTIAL );
			bw.Write( ATKING_ALLY_POTENTIAL );
            bw.Write(CurTime);
			return true;
		}
	}

	/// <summary>
	/// Waits a time scaled by the number of allies already attacking the target. With zero
	/// attacking allies exitTime becomes 0, so the node passes at once.
	/// </summary>
	public class BevNodeRandomTime : BevNodeCondition
	{
		private bool _bTime = true;

		private int attackingAlly = 0;//正在攻击的队友数量
		private float curExitTime = 0f;
		public override bool Evaluate( BevNodeInputParam input )
		{
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }
            curExitTime = input.exitTime;
            attackingAlly = SceneManager.RoleMan.GetAttackingAlly(input.role, input.targetRole);
            if (input.Att != null)
            {
                input.hadAttackTimes = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES);
                // A nonzero attack counter means an attack landed: the counter is zeroed and the
                // wait restarts. Example: with 2 attacking allies and prepare time 3, the wait
                // falls between 3.6 and 6.6.
                if (input.hadAttackTimes > 0)
                {
                    input.hadAttackTimes = 0;
                    input.Att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES, 0f, true);
                    input.exitTime = attackingAlly *
                        UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.6f, input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.1f);
                }
            }
			if ( input.targetRole != null )
			{
				// This runs after the reset branch, so on the first call it overrides any value
				// set there.
				if ( _bTime == true && input.Att != null )
				{
                    input.exitTime = attackingAlly *
                        UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.6f, input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.25f);
					_bTime = false;
				}
				if ( input.exitTime > 0 )
				{
					input.exitTime = input.exitTime - GameTime.deltaTime;
					return false;
				}
				else
				{
					lastTrueTime = GameTime.time;
					return true;
				}
			}
			return false;
		}

		public override string GetDebugStr()
		{
			string s = "exitTime:" + curExitTime.ToString();
			return s;
		}
	}

    /// <summary>
    /// Waits a random time between the AttackData minimum and maximum. It seeds that time only once
    /// per node, and nothing in this node raises exitTime again, so after the wait every call with
    /// a target passes.
    /// </summary>
    public class BevNodeRandomTimeForBoss : BevNodeCondition
    {
        private bool _bTime = true;

        private float curExitTime = 0f;
        public override bool Evaluate(BevNodeInputParam input)
        {
            curExitTime = input.exitTime;
           
            if (input.targetRole != null)
            {
                if (_bTime == true)
                {
                    input.exitTime =
                        UnityEngine.Random.Range(input.AttackData.AttackTimeMin, input.AttackData.AttacktimeMax);
                    _bTime = false;
                }
                if (input.exitTime > 0)
                {
                    input.exitTime = input.exitTime - GameTime.deltaTime;
                    return false;
                }
                else
                {
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            return false;
        }

        public override string GetDebugStr()
        {
            string s = "exitTime:" + curExitTime.ToString();
            return s;
        }
    }

	public class BevNodeDelayTime : BevNodeCondition
	{
		private float delay = 10;
		private float lastTime = 0;
		private bool _bTime = true;
		private int type = 0;
		private bool _bOnce = false;
		/// <summary>
		/// Trace with delay 10, starting at lastTime 0. At time 10 the node only arms (_bTime goes
		/// false) and fails. At time 20 it passes. Because a pass leaves lastTime unchanged, the
		/// next call rearms at once. So with type 0 it passes once every 2×delay; with a nonzero
		/// type, _bOnce stops every pass after the first.
		/// </summary>
		public override bool Evaluate( BevNodeInputParam input )
		{
			if ( input.role == null )
				return false;
			// Bar-identity roles skip the skill-state check.
			if ( input.role.Identity() != IdentityType.Bar && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL )
				return false;
			if ( GameTime.time - lastTime >= delay )
			{
				if ( type != 0 && _bOnce )
				{
					lastTime = GameTime.time;
					return false;
				}
				if ( _bTime )
				{
					lastTime = GameTime.time;
					_bTime = false;
					return false;
				}
				else
				{
					_bTime = true;
				}
				lastTrueTime = GameTime.time;
				_bOnce = true;
				return true;
			}
			return false;
		}

		public override bool ReadData( string[] param , ref int idx )
		{
			if ( idx < 0 || idx >= param.Length )
				return false;
			delay = System.Convert.ToSingle( param[ idx ] );
			idx++;
			if ( idx < 0 || idx >= param.Length )
				return false;
			type = System.Convert.ToInt32( param[ idx ] );
			idx++;
			return true;
		}

		public override bool ReadData( ref BinaryReader br )
		{
			delay = br.ReadSingle();
			type = br.ReadInt32();
			return true;
		}
		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( delay );
			bw.Write( type );
			return true;
		}

		public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeDelayTime dTime = node as BevNodeDelayTime;
			if ( dTime == null )
				return;
			delay = dTime.delay;
			type = dTime.type;
		}
	}

	/// <summary>
	/// Always passes. skillTime is only read, written and copied, so the node's data survives a
	/// save and load unchanged.
	/// </summary>
	public class BevNodeSkillTime : BevNodeCondition
	{
		private float skillTime = 10;
		public override bool Evaluate( BevNodeInputParam input )
		{
			return true;
		}

		public override bool ReadData( string[] param , ref int idx )
		{
			if ( idx < 0 || idx >= param.Length )
				return false;
			skillTime = System.Convert.ToSingle( param[ idx ] );
			idx++;
			return true;
		}

		public override bool ReadData( ref BinaryReader br )
		{
			skillTime = br.ReadSingle();
			return true;
		}

		public override bool WriteData( ref BinaryWriter bw )
		{
			bw.Write( skillTime );
			return true;
		}

		public override void CopyDataFromNode( BevNode node )
		{
			base.CopyDataFromNode( node );
			BevNodeSkillTime dTime = node as BevNodeSkillTime;
			if ( dTime == null )
				return;
			skillTime = dTime.skillTime;
		}
	}
}
