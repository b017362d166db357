/*
 * Defines the parameter object passed down a tree during evaluation and two composite nodes. The
 * selector succeeds on the first true child, and the sequence requires every child to be true.
 * Both stop at the deciding child, so later children are not evaluated on that pass and their side
 * effects, such as timer registration, do not happen.
 */
namespace BevAI
{
	using UnityEngine;

	public class BevTreeNodeInfo
	{
		public int ID;
		public int ParentID;
		public BevNodeType nodeType;
	}

    /// <summary>
    /// One instance is passed to every node of a pass, so a value a node writes, such as
    /// exitTimeforBoss, is seen by the nodes evaluated after it.
    /// </summary>
    public class BevNodeInputParam {
        public Role role;
        public Role targetRole;
        public float dis;
        public float exitTime = 10.0f;//default value
        public float exitTimeforBoss;
        public BevNodeType type;
        public RoleStatusFlag rlSttsFlg;

        public float hadAttackTimes;	//已经攻击过的次数
        public float attackTimes;		//期望攻击的次数

        /// <summary>
        /// These module accessors look the module up on role at every read and ignore assigned
        /// values, so role must be set before any of them is used.
        /// </summary>
        public ModAttribute Att
        {
            get
            {
                return role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            }
            set { }
        }

        public ModSkillProperty Skill
        {
            get
            {
                return role.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
            }
            set { }
        }

        public ModFight Fight
        {
            get
            {
                return role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            }
            set { }
        }

        public ModBuffProperty Buff
        {
            get
            {
                return role.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            }
            set { }
        }

        public ModAnimation Ani
        {
            get
            {
                return role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
            }
            set { }
        }

		public AiAttackData.Data AttackData
		{
			get
			{
				return Singleton<AiAttackData>.GetInstance().GetData( role.GetDetailType() );
			}
		}
	}

	public class BevNodeSelector : BevNode
	{
		public BevNodeSelector()
		{
			
		}
		
		public override bool Evaluate (BevNodeInputParam input)
		{
			for (int i = 0; i < childNodeList.Count; i++)
			{
				bool bValue = childNodeList[i].Evaluate(input);
				if (bValue)
				{
					lastTrueTime = GameTime.time;
					return true;
				}
			}
			return false;
		}
	}
	
	public class BevNodeSequence : BevNode
	{
		public BevNodeSequence()
		{
		}
		
		/// <summary>
		/// With no children the loop is skipped and the sequence returns true, whereas an empty
		/// selector returns false.
		/// </summary>
		public override bool Evaluate(BevNodeInputParam input)
		{
			for (int i = 0; i < childNodeList.Count; i++)
			{
				bool bValue = childNodeList[i].Evaluate(input);
				if (bValue==false)
					return false;
			}
			
			lastTrueTime = GameTime.time;	
			return true;
		}
	}
}
