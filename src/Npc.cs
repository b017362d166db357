/*
 * Builds map-spawned NPC roles and runs their per-frame upkeep. Create makes the body object,
 * stores a new NpcInfo built from the given one, gives each NPC the next number from a shared
 * counter, then calls CreateModule, which registers modules through AddModel before InitRole.
 * CreateModule must run after info is set, because it and SetNpcAttribute read NpcInfo, and
 * modAttr and modMFS only exist once their modules are added. RoleProcess checks the distance to
 * the player about once a second and switches AI and body rendering on or off.
 */
using UnityEngine;

public class Npc : Role
{
    public string ClassName = "Npc";

    private ModAnimation modAni;
    private ModAttribute modAttr;

    public Npc()
    {
        _roleType = ROLE_TYPE.RT_NPC;
        MFSType = MFS_TALBE_TYPE.MONSTER;
    }

    /// <summary>
    /// Shared by all NPCs: Create takes the current value as the role ID and then increments it, so
    /// the first NPC gets 10000 and the next 10001.
    /// </summary>
    private static int nNextNpcID = 10000;
    public NpcInfo info;
    public NpcInfo NpcInfo
    {
        get { return info; }
        set { info = value; }
    }

    private Transform meshTrans;
    /// <summary>
    /// Time of the last distance check. Starting at 0 means the first check runs once GameTime.time
    /// passes 1.
    /// </summary>
    private float firstTime = 0f;
    public override void CreateModule()
    {
        base.CreateModule();

        _roleType = ROLE_TYPE.RT_NPC;

        AddModel(MODULE_TYPE.MT_MOTION);
        AddModel(MODULE_TYPE.MT_CONTROL_MFS);
        AddModel(MODULE_TYPE.MT_MOVE);
        AddModel(MODULE_TYPE.MT_ATTRIBUTE);
        // When bevNodeType is -1 the organization, collider, QTE, skill and AI modules are not
        // added here, so no ModBehaviorAI is created and RoleProcess has to check modAi for null.
        if (this.NpcInfo.bevNodeType != -1)
        {
            AddModel(MODULE_TYPE.MT_ORGANIZATION);
            AddModel(MODULE_TYPE.MT_COLLIDER);
            AddModel(MODULE_TYPE.MT_QTE);
            AddModel(MODULE_TYPE.MT_SKILL);
            AddModel(MODULE_TYPE.MT_AI_BEHAVIOR);
        }
        AddModel(MODULE_TYPE.MT_VOICE);
        // The click handler gets the same info reference, which Create has already set.
        NPCClick npcClick = gameObject.AddComponent<NPCClick>();
        npcClick.NI = info;

        RolePop.Create(this);

        // InitRole runs only after every module from this method is in _modList.
        InitRole();
    }

    public override int GetDetailType()
    {
        return info.ID;
    }
    public override float GetPrepareDis()
    {
        return info.prepareDis;
    }

    public override string GetHeadPath()
    {
        return info.HeadPicPath;
    }
    public override RoleStaticInfo GetStaticRoleInfo()
    {
        return NpcInfo;
    }

    public override float GetTurnSpeed()
    {
        // Fixed value that does not depend on NpcInfo.
        return 200;
    }

    public override void RoleProcess()
    {
        if (Player.Instance != null && GetTrans() != null)
        {
            // Throttles the check to about once a second. For example, with firstTime 4.2 and time
            // 5.3 the difference of 1.1 triggers it and firstTime becomes 5.3.
            if (GameTime.time - firstTime > 1f) 
            {
                firstTime = GameTime.time;
                float dis = Vector3.Distance(Player.Instance.GetPos(), GetPos());
                float maxDis = 60f;
                // If the NPC is more than 60 units from the player and no movie is playing, its AI
                // and body rendering are turned off. At 75 units with a movie playing they stay
                // on.
                if (dis > maxDis && !MovieManager.MovieMag.IsPlaying()) 
                {
                    if (modAi != null) 
                    {
                        modAi.Enable = false;
                    }
                    roleGameObject.EnableBodyRender(false);
                }
                else
                {
                    if (modAi != null)
                    {
                        modAi.Enable = true;
                    }
                    roleGameObject.EnableBodyRender(true);
                }
            }
            // The distance check above still runs while the body is hiding. Only the base update
            // is skipped.
            if (!roleGameObject.IsHiding)
            {
                base.RoleProcess();
            }
        }        
    }


    public void AddModel(MODULE_TYPE mt)
    {
        // Each case builds one module and may cache it in a field. Types with no case, such as
        // MT_MOVE, leave m null, so nothing is added.
        Module m = null;
        switch (mt)
        {
            // 动画
            case MODULE_TYPE.MT_MOTION:
                if (roleGameObject.RoleAnimation == null)
                {
                    roleGameObject.RoleBody.AddComponent<Animation>();
                }
                m = new ModAnimation(this, roleGameObject.RoleAnimation, roleGameObject.RoleController);
                modAni = m as ModAnimation;

                break;

            // 组队
            case MODULE_TYPE.MT_ORGANIZATION:
                m = new ModOrganization(this);
                break;
            //MFS controller
            case MODULE_TYPE.MT_CONTROL_MFS:
                m = new ModControlMFS(gameObject, this);
                modMFS = m as ModControlMFS;
                break;
            //control AI
            case MODULE_TYPE.MT_AI_BEHAVIOR:
                m = new ModBehaviorAI(this);
                modAi = m as ModBehaviorAI;
                break;
            // Buff
            case MODULE_TYPE.MT_BUFF:
                m = new ModBuffProperty(this);
                break;
            // 技能
            case MODULE_TYPE.MT_SKILL:
                m = new ModSkillProperty(this);
                break;
            // QTE
            case MODULE_TYPE.MT_QTE:
                m = new ModQTEProperty(this);
                break;
            // 属性
            case MODULE_TYPE.MT_ATTRIBUTE:
                m = new ModAttribute(this);
                modAttr = m as ModAttribute;
                // This depends on modAttr having been assigned on the line above.
                SetNpcAttribute();
                break;
            //战斗模块
            case MODULE_TYPE.MT_FIGHT:
                m = new ModFight(this);
                break;
            //碰撞组件
            case MODULE_TYPE.MT_COLLIDER:
                m = new ModColliderProperty(this);
                break;
            case MODULE_TYPE.MT_VOICE:
                m = new ModVoice(this);
                break;
        }

        if (m != null)
        {
            _modList.Add(m);
        }
    }



    /// <summary>
    /// 生成地图里出生的 Npc
    /// </summary>
    /// <param name="rootGO"></param>
    /// <param name="spawnInfo"></param>
    /// <param name="ni"></param>
    /// <returns></returns>
    public static Npc Create(UnityEngine.GameObject rootGO, GameObjSpawn.SpawnInfo spawnInfo, NpcInfo ni)
    {
        // The constructor already sets the role type and the MFS table type before the body object
        // exists.
        Npc role = new Npc();

        //随机生成一个模型
        role.roleGameObject.CreatGO(ni.ModelID, spawnInfo.position, spawnInfo.rotation);

        //绑定roleBind
        role.roleGameObject.RoleBind.SetRole(role);

        role.GetTrans().parent = rootGO.transform;
        GameObject go = role.roleGameObject.RoleBody;

        role._roleType = ROLE_TYPE.RT_NPC;
        role.SpawnInfo = spawnInfo;
        role.info = new NpcInfo(ni);

        // The body object is then renamed to the name followed by the ID, so Name "Guard" with ID
        // 3 gives "Guard3".
        role.RoleName = ni.Name;

        //改名
        go.name = ni.Name + ni.ID;

        role.ID = nNextNpcID;
        nNextNpcID++;

        if (ni.bevNodeType != -1)
        {
            role.BevTreeID = ni.bevNodeType;
        }

        role.SetChildrenGameObj(go);
        role.roleGameObject.EnableRagdoll(false);
        // This must come after info is set, because CreateModule reads info.bevNodeType and
        // NpcInfo.ViewRange.
        role.CreateModule();

        // An NPC spawned above the ground is moved 20 units down through its CharacterController
        // so it lands on the floor.
        if (role.roleGameObject.RoleController.isGrounded == false) 
        {          
            role.roleGameObject.RoleController.Move(-Vector3.up * 20);
        }

        if (role.modMFS != null) 
        {
            role.modMFS.ChangeStateToIdle();
        }

        SceneManager.RoleMan.CheckRoleInView(role);

        // modAttr is set here because CreateModule always adds MT_ATTRIBUTE. The walk speed is
        // written to both the original and the current move speed.
        role.modAttr.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED_ORIGN, ni.walkSpeed, true);
        role.modAttr.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED, ni.walkSpeed, true);

        return role;
    }

    /// <summary>
    /// View range comes from NpcInfo, while HP is always 200000.
    /// </summary>
    public void SetNpcAttribute() 
    {
        modAttr.SetAttributeNum(ATTRIBUTE_TYPE.ATT_VIEW_RANGE, NpcInfo.ViewRange, true);
        modAttr.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 200000, true);
    }

    public override void SetChildrenGameObj(GameObject go)
    {
    }
}
