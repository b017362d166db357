/*
 * Moves this effect object each frame toward a point above a chosen role; once it is within 0.3
 * units it ends itself and heals that role slightly. Play picks the effect's role from the scene
 * role list and shows the child "honghun". Update then eases the object toward its target with
 * SmoothDamp, taking the landing role ID from parameter 0 of Data, which Create registers with -1
 * as the default. Stop runs either on arrival or when no role was found; it applies the heal,
 * hides "honghun" and clears bRun so that Update does nothing further.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 耀斑事件
/// </summary>
public class FlareEffectWidget : CFantasyWidget
{
    // 变量定义
    private bool bRun;                        // 开始标识（启动时必要的数据初始化后才开始实体逻辑）
    private float fTimeSpeed;

    /// <summary>
    /// Role found in Play. Its position is the default landing point, and its HP is what Stop
    /// raises; null means no matching role was found.
    /// </summary>
    private Role m_dreambird = null; //效果目标

    /// <summary>
    /// Approximate time SmoothDamp takes to close the gap. Create overwrites it with a random value
    /// from 1.2 to 1.7 seconds.
    /// </summary>
    private float fSmoothTime = 1.4f;                //飞行时间
    /// <summary>
    /// Velocity that SmoothDamp carries from frame to frame through ref, which keeps the easing
    /// continuous.
    /// </summary>
    private Vector3 velocity = Vector3.zero;      //飞行速度
    private Vector3 targetPos = Vector3.zero;     //飞行目标定位
    private float fSmoothTimeSpeed = 0.002f;      //飞行速度倍数
    // 方法定义
    public FlareEffectWidget()
    {
      
    }

    /// <summary>
    /// 构建（一次初始化，只有新建时才会调用，之后出场特效叫回池中就不会再调用这里了）
    /// CFantasyWidget默认已绑定gameObject和transform，
    /// 如果有变的情况下请在函数中修改之，确保此函数调用完后可以动作
    /// 如果找不到组件，请检查是否尚未绑定而返回false
    /// </summary>
    /// <returns></returns>
    public override bool Create()
    {
        //降落速度随机
        fSmoothTime = UnityEngine.Random.Range(1.2f, 1.7f);

        //降落目标点（-1为默认目标）
        Data.AddParameters(-1, "降落目标点ID");

        return true;
    }

    /// <summary>
    /// 绑定至gameObject后，需要在此函数内播放起来
    /// 如果播放失败，请在此函数内返回false
    /// </summary>
    /// <returns></returns>
    public override bool Play()
    {
        //获取效果的目标，这个目标必须在场景中存在
        m_dreambird = null;
        List<Role> roleList = SceneManager.RoleMan.GetRoleList();
        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; i++)
            {
                // Takes the first role whose spawn object type equals this fixed type; the break
                // ignores any later match.
                if (roleList[i].SpawnInfo.ObjectType == 1104004)
                {
                    m_dreambird = roleList[i];
                    break;
                }
            }
        }
        //场景中的红魂显示出来
        GameObject mRedSoul = gameObject.transform.FindChild("honghun").gameObject;
        if (mRedSoul != null && !mRedSoul.activeSelf)
            mRedSoul.SetActive(true);
        bRun = true;
        return true;
    }

    /// <summary>
    /// 停止播放时，强制由外部调用的过渡函数（如果时间到了，就由内部调用，之后由FantasyAssist.Instance.WidgetMan.StopWidget()统一调用）
    /// 请调动基类的Stop()，并使用Release()来调用资源管理器释放资源（如果是池的就回池）
    /// </summary>
    public override void Stop()
    {
        if (m_dreambird != null)
        {
            ModAttribute mod = m_dreambird.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            if (mod != null)
            {
                float nMaxHP = mod.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                if (mod.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) < nMaxHP)
                {
                    // The amount passed is 1% of max HP, e.g. 50 when max HP is 5000, and nothing
                    // is passed when HP is already at max.
                    nMaxHP = nMaxHP * 0.01f;
                    mod.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, nMaxHP, true);
                }

                Debug.Log(Data.ID + " => Add hp : " + mod.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            }
        }
        bRun = false;

        //场景中的红魂隐藏起来
        GameObject mRedSoul = gameObject.transform.FindChild("honghun").gameObject;
        if (mRedSoul != null && mRedSoul.activeSelf)
            mRedSoul.SetActive(false);

       base.Stop();
    }

    /// <summary>
    /// 当弹出某界面需要暂停播放时，所调用的函数
    /// </summary>
    public override void Pause()
    {
    }

    /// <summary>
    /// 暂停后再开始（一般Pause里暂停了哪些，这里请调用值类型的逻辑）
    /// </summary>
    public override void AfterPausePlay()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!bRun)
        {
            return;
        }

        if (m_dreambird != null)
        {
            fTimeSpeed = FantasyAssist.Instance.TimerMan.FantasyDeltaTime;

            // Angle in degrees between the current position and the previous target, both taken as
            // vectors from the world origin. It does not offset the next target.
            float angle = Vector3.Angle(transform.position, targetPos);

            //获取降落目标
            int nTargetRoleID = Data.GetIntPar(0);
            Vector3 pos = m_dreambird.GetTrans().position;
            // -1 means no landing role was set, so the effect role's own position stays the
            // target; an ID that finds no role falls back to it too.
            if(nTargetRoleID != -1)
            {
                Role role = SceneManager.RoleMan.GetRole(nTargetRoleID);
                if (role != null)
                {
                    pos = role.GetTrans().position;
                }
            }

            // The 8 to 12 unit lift is drawn again every frame, so the target moves up and down
            // while the object eases toward it.
            targetPos = pos + new Vector3(0f, UnityEngine.Random.Range(8f, 12f), 0f);
            
            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, fSmoothTime);

            //距离小于某个值，就可以结束
            float nDis = Vector3.Distance(transform.position, targetPos);
            if (nDis < 0.3f)
            {
                //调用结束
                Stop();
            }
        }
        else
        {
            Debug.LogError("Role  Menghuaniao is no find ! fantasy widget kill stop!");
            // Stop clears bRun, so this error is logged once rather than every frame.
            Stop();
        }
    }
}
