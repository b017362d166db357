/*
 * Shows or hides a key prompt through a StageBevUIToggle: Active selects the default color and
 * Inactive selects None. Each applies only when it changes the state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/显示/F键")]
public class StageUIShowOneKey : StageState
{
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public static Vector3 m_ShowPos = new Vector3(0, 128.8f, 30);
    public StageBevUIToggle m_BevUi;
	public override string GetGroup (string str){
		return base.GetGroup("关卡2/显示/");
	}
	public override string GetTitle ()
	{
		return "F键";
	}
	public override Dictionary<string, int> GetCmds ()
	{
		Dictionary<string, int> result = new Dictionary<string, int>();
        result.Add("显示", StateActive);
        result.Add("隐藏", StateDisactive);
		return result;
	}

    protected override void Awake()
    {
        base.Awake();

        // Created in Awake, replacing whatever the inspector assigned to m_BevUi.
        m_BevUi = new StageBevUIToggle(true);
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
		if (false == base.Excute(args))
			return false;

        if (args.State  == StateActive && m_State != StateActive)
        {
            m_BevUi.Show(StageBevUIToggle.ColorType.Default);
            m_State = StateActive;
		}
        else if (args.State  == StateDisactive && m_State != StateDisactive)
        {
            // Inactive still calls Show, with ColorType.None, instead of any separate hide call.
            m_BevUi.Show(StageBevUIToggle.ColorType.None);
            m_State = StateDisactive;
        }
		
		return true;
    }
}
