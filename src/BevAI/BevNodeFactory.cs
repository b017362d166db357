/*
 * Maps each BevNodeType value to a new instance of its node class. Every call creates a fresh
 * object, which BevStaticInfo.Copy and the loaders in BevTreeData rely on to give each tree row
 * its own node before configuration is read into it. Several enum names differ from their class
 * names, so trace a node type by its case here rather than by its name.
 */
namespace BevAI
{
	using UnityEngine;
	using System;
	public class BevNodeFactory
	{
		/// <summary>
		/// Returns null for any type without a case, while the loaders set Dis and type on the
		/// result right away, so every type used in config needs a case here.
		/// </summary>
		public static BevNode CreateBevNode(BevNodeType type)
		{
			BevNode node = null;
			// Each case uses the parameterless constructor; configuration arrives later through
			// ReadData or CopyDataFromNode.
			switch(type)
			{
			case BevNodeType.Selector:
				node = new BevNodeSelector();
				break;
			case BevNodeType.Sequence:
				node = new BevNodeSequence();
				break;
			case BevNodeType.Decorator:
				node = new BevNodeDecorator();
				break;
			case BevNodeType.Always:
				node = new BevNodeAlways();
				break;
			case BevNodeType.Idle:
				node = new BevNodeIdle();
				break;
			case BevNodeType.AtkIdle:
				node = new BevNodeAtkIdle();
				break;
			case BevNodeType.Casual:
				node = new BevNodeCasual();
				break;
			case BevNodeType.EnemyInView:
				node = new BevNodeEnemyInView();
				break;
			// Time and CurTime are separate types: Time builds BevNodeTime, while CurTime further
			// down builds BevNodeCurTime, the keyed timer condition.
			case BevNodeType.Time:
				node = new BevNodeTime();
				break;
			case BevNodeType.Flee:
				node = new BevNodeFlee();
				break;
			case BevNodeType.Beg:
				node = new BevNodeBeg();
				break;
			case BevNodeType.Provoke:
				node = new BevNodeProvoke();
				break;
			case BevNodeType.MoveFallBack:
				node = new BevNodeMoveFallBack();
				break;
			case BevNodeType.MoveForward:
				node = new BevNodeMoveForward();
				break;
			case BevNodeType.MoveLeft:
				node = new BevNodeMoveLeft();
				break;
			case BevNodeType.MoveRight:
				node = new BevNodeMoveRight();
				break;
			// Dis builds BevNodeDistance, the condition that compares distance with a multiple of
			// the role's prepare distance.
			case BevNodeType.Dis:
				node = new BevNodeDistance();
				break;
			case BevNodeType.IsRayCastBox:
				node = new BevNodeIsRayCastBox();
				break;
			case BevNodeType.FleeBlood:
				node = new BevNodeFleeBlood();
				break;
			case BevNodeType.Attact:
				node = new BevNodeAttact();
				break;
			case BevNodeType.AttactSkill:
				node = new BevNodeAttactSkill();
				break;
			// SkillForParty and BuffForParty map to classes spelled with a lowercase for,
			// BevNodeSkillforParty and BevNodeBuffforParty.
			case BevNodeType.SkillForParty:
				node = new BevNodeSkillforParty();
				break;
			case BevNodeType.BuffForParty:
				node = new BevNodeBuffforParty();
				break;
			case BevNodeType.SkillForSelf:
				node = new BevNodeSkillforSelf();
				break;
			case BevNodeType.BuffSkillForSelf:
				node = new BevNodeBuffforSelf();
				break;
			case BevNodeType.LifeTime:
				node = new BevNodeLifeTime();
                break;
			case BevNodeType.PartyBlood:
				node = new BevNodePartyBlood();
				break;
			case BevNodeType.PartyBuff:
				node = new BevNodePartyBuff();
				break;
			case BevNodeType.PartyResumeSkill:
				node = new BevNodePartyResumeSkill();
				break;
			case BevNodeType.SelfBlood:
				node = new BevNodeSelfBlood();
				break;
			case BevNodeType.SelfBuff:
				node = new BevNodeSelfBuff();
				break;
			// SelfBuffSkill builds BevNodeSelBuffSkill, and SelfBuffSkillForParty below builds
			// BevNodeSelBuffSkillForParty.
			case BevNodeType.SelfBuffSkill:
				node = new BevNodeSelBuffSkill();
				break;
			case BevNodeType.SelfResumeSkill:
				node = new BevNodeSelfResumeSkill();
				break;
			case BevNodeType.SkillForAttact:
				node = new BevNodeSkillForAttack();
				break;
			// DisForSkill builds BevNodeSkillDistance, which picks a usable skill and checks
			// distance against that skill's range. SkillDis below builds a different class,
			// BevNodeSKillIdDistance.
			case BevNodeType.DisForSkill:
				node = new BevNodeSkillDistance();
				break;
			case BevNodeType.RandomSkill:
				node = new BevNodeRandomSkill();
				break;
			case BevNodeType.Del:
				node = new BevNodeDelRole();
				break;
			case BevNodeType.ParameterForDistance:
				node = new BevNodeParameterForDistance();
				break;
			case BevNodeType.DelayTime:
				node = new BevNodeDelayTime();
				break;
			case BevNodeType.MobDie:
				node = new BevNodeMobDie();
				break;
			case BevNodeType.QTEDie:
				node = new BevNodeQTEDie();
				break;
			case BevNodeType.SkillCount:
				node = new BevNodeSkillCount();
				break;
			case BevNodeType.SelfResumeSkillForParty:
				node = new BevNodeSelfResumeSkillForParty();
				break;
			case BevNodeType.SelfBuffSkillForParty:
				node = new BevNodeSelBuffSkillForParty();
				break;
			case BevNodeType.Random:
				node = new BevNodeRandom();
				break;
			// AttactDis builds BevNodeAttactDistance, the attack-range attribute check. It does
			// not build BevNodeAttDis, which AttDis builds with a random range threshold.
			case BevNodeType.AttactDis:
				node = new BevNodeAttactDistance();
				break;
			case BevNodeType.SkillID:
				node = new BevNodeSkill();
				break;
			case BevNodeType.SkillOnce:
				node = new BevNodeOnceSkill();
				break;
			case BevNodeType.SelfBloodRange:
				node = new BevNodeSelfBloodRange();
				break;
			case BevNodeType.SkillDis:
				node = new BevNodeSKillIdDistance();
				break;
			case BevNodeType.BuffID:
				node = new BevNodeBuffId();
				break;
			case BevNodeType.Feature:
				node = new BevNodeFeature();
				break;
			case BevNodeType.MoveForwardPos:
				node = new BevNodeForwardPosition();
				break;
			case BevNodeType.Weakness:
				node = new BevNodeWeakness();
				break;
			case BevNodeType.ShowText:
				node = new BevNodeShowText();
				break;
			case BevNodeType.SkillTime:
				node = new BevNodeSkillTime();
				break;
			case BevNodeType.QTE:
				node = new BevNodeQTE();
				break;
			case BevNodeType.TargetBlood:
				node = new BevNodeTargetBlood();
				break;
			// BuffForSelf builds BevNodeBuffIdSelf, not BevNodeBuffforSelf; the latter belongs to
			// BuffSkillForSelf above.
			case BevNodeType.BuffForSelf:
				node = new BevNodeBuffIdSelf();
				break;
			case BevNodeType.RotateIdle:
				node = new BevNodeRotateIdle();
				break;
			case BevNodeType.AllyInView:
				node = new BevNodeAllyInView();
				break;
			case BevNodeType.AllyState:
				node = new BevNodeAllyState();
				break;
			// TargetAni is served by BevNodeTargetState; the enum and class names differ.
			case BevNodeType.TargetAni:
                node = new BevNodeTargetState();
                break;
			case BevNodeType.ResetCoolTime:
				node = new BevNodeResetCoolTime();
				break;
			case BevNodeType.PatrolRoute:
				node = new BevNodePatrolRoute();
				break;
			case BevNodeType.ResIdle:
				node = new BevNodeResIdle();
				break;
			case BevNodeType.Follow:
				node = new BevNodeFollow();
				break;
			case BevNodeType.Movie:
				node = new BevNodeMovie();
				break;
			case BevNodeType.ExcuteScript:
				node = new BevNodeExcuteScript();
				break;
			case BevNodeType.StopSkill:
				node = new BevNodeStopSkill();
				break;
			case BevNodeType.FantasyIsPlaying:
				node = new BevNodeFantasyIsPlaying();
				break;
			case BevNodeType.SwitchSkill:
				node = new BevNodeSwitchSkill();
				break;
			case BevNodeType.FollowNPC:
				node = new BevNodeFollowForNPC();
				break;
			case BevNodeType.CreateSoulEffect:
				node = new BevNodeCreateSoulEffect();
				break;
			case BevNodeType.RandomTime:
				node = new BevNodeRandomTime();
				break;
			// BFormADis builds BevNodeBFromAAngle; the names differ in spelling and in distance
			// versus angle.
			case BevNodeType.BFormADis:
				node = new BevNodeBFromAAngle();
				break;
			case BevNodeType.SightRange:
				node = new BevNodeSightDistance();
				break;
			// AttAllyCount counts allies already attacking the target, whereas AllyCountForDis a
			// few cases below counts allies near the target's position.
			case BevNodeType.AttAllyCount:
				node = new BevNodeAttAllyCount();
				break;
			case BevNodeType.AttDis:
				node = new BevNodeAttDis();
				break;
			case BevNodeType.ForwardSurround:
				node = new BevNodeForwardSurround();
				break;
			case BevNodeType.AllyCountForDis:
				node = new BevNodeAllyCountForDis();
				break;
			case BevNodeType.MoveFallBackForPoint:
				node = new BevNodeMoveFallBackForPoint();
				break;
			case BevNodeType.CurTime:
				node = new BevNodeCurTime();
				break;
			// AllyDie builds BevNodeAllyIsDie, which is true when its monster id no longer
			// resolves.
			case BevNodeType.AllyDie:
				node = new BevNodeAllyIsDie();
				break;
			case BevNodeType.PosDis:
				node = new BevNodePosDis();
				break;
			case BevNodeType.SkillForTime:
				node = new BevNodeSkillForTime();
				break;
			case BevNodeType.AttactEx:
				node = new BevNodeAttactEx();
				break;
			// RandomCurTime builds BevNodeRandomCurTime, which takes its wait from
			// input.exitTimeforBoss rather than from config.
			case BevNodeType.RandomCurTime:
				node = new BevNodeRandomCurTime();
				break;
			case BevNodeType.Spawn:
				node = new BevNodeSpawn();
				break;
			case BevNodeType.BossShow:
				node = new BevNodeBossShow();
				break;
			case BevNodeType.DelBuff:
				node = new BevNodeDeluff();
				break;
			case BevNodeType.IsAllyForward:
				node = new BevNodeIsAllyForward();
				break;
			case BevNodeType.MoveByPath:
				node = new BevNodeMoveByPath();
				break;
			// Adding a BevNodeType value requires a case here, plus ReadData and WriteData in its
			// class for any configuration it carries.
			default:
				break;
			}

			return node;
		}
	}
}
