          
/// <summary>
/// 关卡组件的一些参数
/// </summary>
public class StageGateConfig
{ 
    /// <summary>
    /// 关卡数据表路径
    /// </summary>
    public const string STAGE_GATE_TABLE_PATH = "conf/DataFile/StageGateTable";
    /// <summary>
    /// 固定参数数量(执行次数，激活，循环)
    /// </summary>
    public const int STAGE_GATE_FIXED_ARGS = 3;

    /// <summary>
    /// Prefix for the first group of component menu paths; the handler components here pass
    /// AddComponentMenu literal strings equal to COMPONENT_Handle_PATH followed by a name.
    /// </summary>
    public const string COMPONENT_TOP_PATH = "关卡/";
    /// <summary>
    /// Each of these four joins the top prefix with one subfolder, so every path ends in a slash
    /// and can take a component name appended directly.
    /// </summary>
    public const string COMPONENT_Trigger_PATH = COMPONENT_TOP_PATH + "机关/";
    public const string COMPONENT_Handle_PATH = COMPONENT_TOP_PATH + "关卡处理/";
    public const string COMPONENT_StageTrigger_PATH = COMPONENT_TOP_PATH + "关卡触发器/";
    public const string COMPONENT_Other_PATH = COMPONENT_TOP_PATH + "其他/";

    /// <summary>
    /// The paths from here on sit under a second top-level prefix, each naming one group of
    /// components.
    /// </summary>
    public const string COMPONENT_MONSTER_PATH = "关卡2/" + "刷怪/";        //刷新怪物相关的类
    public const string COMPONENT_Tran_PATH = "关卡2/" + "位移/";           //角色或其他物体的位移变化
    public const string COMPONENT_TranSpline_PATH = COMPONENT_Tran_PATH + "曲线/";     //线型位移
    public const string COMPONENT_Condition_PATH = "关卡2/" + "条件检测/";   //检测一些条件
    /// <summary>
    /// Role control and QTE components share this one group.
    /// </summary>
    public const string COMPONENT_QTE_PATH = "关卡2/" + "角色控制/";         //角色控制相关，包括角色与QTE
    public const string COMPONENT_Button_PATH = "关卡2/" + "按键/";         //按键相关
    public const string COMPONENT_Task_PATH = "关卡2/" + "任务/";           //关卡任务相关
    public const string COMPONENT_Simpler_PATH = "关卡2/" + "简单/";       //简单的基本逻辑关卡
    public const string COMPONENT_Stage_PATH = "关卡2/" + "关卡列表/";     //各章关卡组
    /// <summary>
    /// Unlike its neighbours, the delay group is built on the first prefix, not the second.
    /// </summary>
    public const string COMPONENT_Time_PATH = "关卡/" + "延时/";           //延时相关
    public const string COMPONENT_UI_PATH = "关卡2/" + "显示/";
    public const string COMPONENT_CameraEffect_Path = "关卡2/" + "摄像机特效/";     //摄像机捡到用图像特效
    public const string COMPONENT_Tool_PATH = "关卡2/" + "工具/";         //工具关卡组
    public const string COMPONENT_Harm_PATH = "关卡2/" + "伤害/";          //伤害相关
    public const string COMPONENT_Hurt_PATH = "关卡2/" + "受伤/";         //受伤相关
    public const string COMPONENT_AI_PATH = "关卡2/" + "AI/";            //AI类
    public const string COMPONENT_Effect_PATH = "关卡2/" + "特效/";      //特效
    public const string COMPONENT_Camera_PATH = "关卡2/" + "摄像机/";    //摄像机
    public const string COMPONENT_Triggers_PATH = "关卡2/" + "触发器/";  //触发器
    public const string COMPONENT_Animation_PATH = "关卡2/" + "动画/";   //动画类
    public const string COMPONENT_Audio_PATH = "关卡2/" + "声音/";       //音频
     
    /// <summary>
    /// Chapter groups nest one level deeper, under COMPONENT_Stage_PATH.
    /// </summary>
    public const string COMPONENT_Stage1_PATH = COMPONENT_Stage_PATH + "第一章/";    //第一章   
    public const string COMPONENT_Stage3_PATH = COMPONENT_Stage_PATH + "第三章/";    //第三章
}
