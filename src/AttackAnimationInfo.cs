/*
 * One attack animation of a weapon (an entry of AttackTableInfo.AtkAniInfList): its ID and the
 * combo steps played one after another. A step (ComboInfo) holds the animation, its hit timing,
 * camera shake and time-scale ids, invincible window, turning and knock-back; AttackType picks the
 * attack behaviour (0 a sword step with its hit colliders, 1 a magic step that fires bullets).
 * Times given as fractions of the animation (StartRotateTime, EndRotateTime) are scaled by the
 * clip length where they are used.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackAnimationInfo
{
	/// <summary>
	/// 攻击动画ID
	/// </summary>
	public int ID;

	/// <summary>
	/// 连招中的每一段
	/// </summary>
	public List<ComboInfo> ComboInfoList = new List<ComboInfo>();

	public class ComboInfo
	{
		public int id;                          // 动作（ACTION_INDEX）
		public int AttackType;                  // 0 近战 1 法术（AttackUpdateBase.CreatAttackBev）
		public int AttackID;                    // 受击表现（FightInfo.hurtBev）
		public float AttackValue;               // 伤害加成（harmScale = AttackValue + 1）
		public float EnergyGet;                 // 命中获得的符能
		public int AttackShakeID;               // 命中时的震屏
		public int TimeScaleID;                 // 命中时的时间缩放
		public int WeaponMaterial;              // 武器材质
		public float HForce;                    // 水平击退力
		public float VForce;                    // 垂直击飞力
		public float CloseAttackTime;           // 攻击结束时间（秒）
		public float StartIgnorTime;            // 从此时起可被打断（秒）
		public float MinWuDi;                   // 无敌开始（秒）
		public float MaxWuDi;                   // 无敌结束（秒）
		public int AniShakeID;                  // 动作中的震屏
		public float shakeStartTime;            // 动作震屏开始（秒）
		public int TimeChange;                  // 动作中的时间缩放
		public float TimeChangeStart;           // 动作时间缩放开始（秒）
		public float RotateSpeed;               // 转向速度
		public int FollowType;                  // RotateToTarget.ROTATE_FOLLOW_TYPE
		public int RotateType;                  // RotateToTarget.ROTATE_TYPE
		public float StartRotateTime;           // 转向开始（动作长度的比例）
		public float EndRotateTime;             // 转向结束（动作长度的比例）
	}

	/// <summary>
	/// 近战一段：武器上的三个碰撞部位（全 0 用整把武器，负数不开碰撞）
	/// </summary>
	public class ComboInfoSwordWeapon : ComboInfo
	{
		public int ColliderPart1;
		public int ColliderPart2;
		public int ColliderPart3;
	}

	/// <summary>
	/// 法术一段：发射的子弹
	/// </summary>
	public class ComboInfoMagicWeapon : ComboInfo
	{
		public BulletData[] bulletData = new BulletData[0];

		public class BulletData
		{
			public int BulletID;                        // 伤害物（HarmObjectManager）
			public float BulletSpeed;                   // 0: 不移动
			public Vector3 SendPosition;                // 相对施法者的发射点
			public Vector3 SendEuler;                   // 相对施法者的发射角度
			public bool IsBindSender;                   // 跟随施法者
			public bool IsStrongAttack;                 // 可多次伤害
			public int RelativeDirectionType;           // 1: 受击方向取伤害物自身
			public int AdditionalHarmID;                // 附加伤害物（0 无）
			public float AdditionalHarm;                // 附加伤害值
			public float[] SendTime = new float[0];     // 每次发射的时间（秒）
			public int[] SendEffect = new int[0];       // 每次发射的特效（0 无）
			public Vector3[] EffectPos = new Vector3[0];
			public Vector3[] EffectEuler = new Vector3[0];
		}
	}
}
