/*
 * Counts how many of its TriggerObjects currently hold their object, and fires stage lists when
 * the count reaches the total, drops from full, or falls to zero. Enter and Exit are fed by the
 * TriggerObject events subscribed in Start, so occupancy before Start is not counted. Exit fires
 * OnFullLoseOneStage before it decrements.
 */
using UnityEngine;
[AddComponentMenu("关卡/关卡触发器/指定名称触发器集合")]
public class TriggerCollection : MonoBehaviour
{

	public TriggerObject[] trigger;

	bool isFill = false;

	int activeCount = 0;

	public GameObject[] OnFullStage;

	public GameObject[] OnFullLoseOneStage;

	public GameObject[] OnLoseAllStage;

	void SetChild()
	{
		// An array left empty in the inspector is filled from this object and its descendants.
		if (trigger == null || trigger.Length == 0)
			trigger = this.transform.GetComponentsInChildren<TriggerObject>();
		for (int i = 0; i < trigger.Length; i++)
		{
			trigger[i].OnGetObject += Enter;
			trigger[i].OnLoseObject += Exit;
		}
	}
	// Use this for initialization
	void Start()
	{
		SetChild();
	}

	void Enter(object sender, TrggerEventArgs e)
	{
		activeCount++;
		// With three triggers, the third Enter fires OnFullStage.
		if (activeCount == trigger.Length)
		{
			isFill = true;
			StageGateMonoBase.ExStageInGameObject(OnFullStage, new StageGateTriggerArgs());
		}
	}

	void Exit(object sender, TrggerEventArgs e)
	{
		if (isFill)
		{
			isFill = false;
			StageGateMonoBase.ExStageInGameObject(OnFullLoseOneStage, new StageGateTriggerArgs());
		}
		activeCount--;
		if (activeCount <= 0)
		{
			StageGateMonoBase.ExStageInGameObject(OnLoseAllStage, new StageGateTriggerArgs());
		}
	}
}
