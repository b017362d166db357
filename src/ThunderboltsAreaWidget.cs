/*
 * Stages a nearby thunderstorm. Play dims the scene's "Directional light", snaps the child strike
 * objects "0" to "7" onto the terrain, hides them, and registers heartbeat callbacks with the
 * timer manager. Every 0.15 seconds OnAllotThunder draws a random time part and eases the light
 * down. Slower heartbeats, each on its own interval, fire a strike only when their number equals
 * the current part; a strike re-activates one child, flashes the light, and a delayed event dims
 * it again 0.1 seconds later. Stop removes the heartbeats by the IDs saved in heartIDs and
 * restores the light's original intensity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//附近闪电
#region 程序
public class ThunderboltsAreaWidget : CFantasyWidget
{
    // 变量定义
    private bool bRun; //场景物件的开始标志
    //灯光自动关联
    private string defultLightName = "Directional light";
    /// <summary>
    /// Found by name in Play. Its intensity is saved into defultIntensity there and restored in
    /// Stop; when it is null the light is left untouched throughout.
    /// </summary>
    private Light defultLight;
    //灯光基础值
    private float defultIntensity = 0.8f;
    //灯光雷暴等级弱值
    private float changeIntensity = 0.6f;
    //当前闪电时段
    private int CurrentTimePart;
    //闪电心跳包ID
    List<int> heartIDs = new List<int>();
    //闪电 特效物体总计个数
    private int ThunderCount = 8;
    //闪电 特效物体 
    private GameObject[] thunderbolts = new GameObject[8];
    //心跳周期调用 方法名称
    private string[] methname = new string[] { "OnThunder0",
                                             "OnThunder1",
                                             "OnThunder2",
                                             "OnThunder3",
                                             "OnThunder4",
                                             "OnThunder5",
                                             "OnThunder6" };
    //心跳周期调用间隔（秒）
    private float[] timename = new float[] { 5f, 6f, 7f, 8f, 9f, 10f };
    // 方法定义
    public ThunderboltsAreaWidget()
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
        //添加参数
        Data.AddParameters(-1, "1");
        return true;
    }

    /// <summary>
    /// 绑定至gameObject后，需要在此函数内播放起来
    /// 如果播放失败，请在此函数内返回false
    /// </summary>
    /// <returns></returns>
    public override bool Play()
    {
        //===========场景自动灯光========================================
        //改变场景自动灯光的亮度
        GameObject lightitem = GameObject.Find(defultLightName);
        if (lightitem != null)
        {
            defultLight = lightitem.GetComponent<Light>();
            // The scene's current intensity is kept for Stop before the light is dropped to
            // changeIntensity, 0.6, so Stop restores what the scene had rather than the 0.8
            // initial value.
            defultIntensity = defultLight.intensity;
            defultLight.intensity = changeIntensity;
        }
        //===========================================================

        //初始化雷暴区域位置 放置的特效 雷暴
        if(ThunderCount > 0)
        {
            for (int i = 0; i < ThunderCount; i++)
            {
                // Strike objects are children named by their index, "0" to "7"; a missing child
                // leaves its slot in thunderbolts null.
                Transform thunder_Tran = transform.FindChild(i.ToString());
                if (thunder_Tran != null)
                {
                    //=============雷暴位置自动进行Y轴上调===================
                    float f = Terrain.activeTerrain.SampleHeight(thunder_Tran.position);
                    // Sets the child's height to the terrain sample plus 0.01 so the strike sits
                    // on the ground. This needs an active Terrain in the scene.
                    thunder_Tran.position = new Vector3(thunder_Tran.position.x, f + 0.01f, thunder_Tran.position.z);
                    //======================================================
                    thunderbolts[i] = thunder_Tran.gameObject;
                    thunderbolts[i].SetActiveRecursively(false);
                }
            }
        }
        //==============心跳系统调用======================================
        if (FantasyAssist.Instance != null && FantasyAssist.Instance.TimerMan != null)
        {
            heartIDs.Clear();
            // Heartbeat IDs start at 4: 4 goes to OnAllotThunder and 5 to 10 to the strike
            // callbacks. They are recorded so Stop can remove exactly these.
            int index = 4;
            //每隔0.15获取一次 闪电区域位置 
            FantasyAssist.Instance.TimerMan.AddHeartbeatPacket(index, 0.15f, this, "OnAllotThunder");
            heartIDs.Add(index);
            index++;

            // Only the first six names are registered, pairing OnThunder0 to OnThunder5 with
            // intervals of 5 to 10 seconds.
            for(int i=0;i < 6;i++)
            {
                FantasyAssist.Instance.TimerMan.AddHeartbeatPacket(index, timename[i], this, methname[i]);
                heartIDs.Add(index);
                index++;
            }
        }
        //=============================================================
        bRun = true;
        return true;
    }

    /// <summary>
    /// 分配闪电时段
    /// </summary>
    public void OnAllotThunder()
    {
        if (IsStop)
        {
            return;
        }

        //随机范围
        CurrentTimePart = UnityEngine.Random.Range(0, 6);

        //调节亮度
        if(defultLight != null && defultLight.intensity > changeIntensity)
        {
            // Lowers the light by 0.01 per 0.15 second tick while it is above 0.6; from 0.8 that
            // takes 20 ticks, about 3 seconds.
            defultLight.intensity -= 0.01f; //每0.15秒变暗0.01
        }
    }

    public void OnThunder0()
    {
        if (CurrentTimePart != 0 || IsStop)
        {
            return;
        }
        // Random.Range(0, ThunderCount) yields 0 to 7, so the strike index is drawn from all
        // eight slots.
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder1()
    {
        if (CurrentTimePart != 1 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder2()
    {
        if (CurrentTimePart != 2 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder3()
    {
        if (CurrentTimePart != 3 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder4()
    {
        if (CurrentTimePart != 4 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder5()
    {
        if (CurrentTimePart != 5 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    public void OnThunder6()
    {
        if (CurrentTimePart != 6 || IsStop)
        {
            return;
        }
        OnThunder(UnityEngine.Random.Range(0, ThunderCount));
    }

    /// <summary>
    /// 心跳发送开关播放闪电
    /// </summary>
    /// <param name="idx"></param>
    public void OnThunder(int idx)
    {
        if (idx < 0 || idx >= thunderbolts.Length || IsStop)
        {
            return;
        }

        // Deactivating a strike that is still active means the following activation enables it
        // anew instead of leaving it as it was.
        if (thunderbolts[idx].activeSelf)
        {
            thunderbolts[idx].SetActiveRecursively(false);
        }
        thunderbolts[idx].SetActiveRecursively(true);

        //闪电时楼宇的亮度
        if (defultLight != null)
        {
            defultLight.intensity = 1.58f;  //闪电瞬间的强度
            // The flash lasts 0.1 seconds, after which OnThunderLight sets the light back to the
            // dimmed level.
            FantasyAssist.Instance.TimerMan.AddDelayFantasyTimeEvent(0.1f, this, "OnThunderLight");
        }
    }

    public void OnThunderLight()
    {
        // The delayed event can arrive after Stop; without this check it would overwrite the
        // intensity Stop just restored.
        if (IsStop)
        {
            return;
        }
        defultLight.intensity = changeIntensity;
    }

    /// <summary>
    /// 停止播放时，强制由外部调用的过渡函数（如果时间到了，就由内部调用，之后由FantasyAssist.Instance.WidgetMan.StopWidget()统一调用）
    /// 请调动基类的Stop()，并使用Release()来调用资源管理器释放资源（如果是池的就回池）
    /// </summary>
    public override void Stop()
    {
        //停止
        bRun = false;

        //移除心跳
        if (heartIDs != null)
        {
            foreach (int id in heartIDs)
            {
                // IDs stay in the list after removal; Play clears the list before registering
                // again.
                FantasyAssist.Instance.TimerMan.RemoveHeartbeatPacket(id);
            }
        }

        //恢复楼宇的亮度
        if (defultLight != null)
        {
            defultLight.intensity = defultIntensity;
        }
        Debug.Log("ThunderboltsAreaWidget stop");
        // 调用基类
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

    }
}
#endregion
