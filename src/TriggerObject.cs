/*
 * Watches its collider for an object named exactly objectName. The first match is stored, then
 * OnGetObject is raised and getObjectStage runs. A matching exit clears it, then OnLoseObject is
 * raised and loseObjectStage runs.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡/关卡触发器/指定名称物体触发器")]
public class TriggerObject : MonoBehaviour
{
	public string objectName = string.Empty;
	/// <summary>
	/// 对应触发的物体有进来时调用的关卡
	/// </summary>
	public GameObject[] getObjectStage;
	/// <summary>
	/// 对应触发的物体有出去时调用的关卡
	/// </summary>
	public GameObject[] loseObjectStage;
	/// <summary>
	/// trigger查找到的物体
	/// </summary>
	GameObject momsGodBaby;
	public event TriggerEventHandler OnGetObject;
	public event TriggerEventHandler OnLoseObject;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == objectName)
		{
			// While a match is held, further same-named entrants are ignored, and the exit of any
			// same-named object clears the slot.
			if (momsGodBaby == null)
			{
				momsGodBaby = other.gameObject;
				if (OnGetObject != null)
					OnGetObject(this, new TrggerEventArgs(this.gameObject));
				StageGateMonoBase.ExStageInGameObject(getObjectStage, new StageGateTriggerArgs());

			}
		}
	}
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.name == objectName)
		{
			if (momsGodBaby != null)
			{
				momsGodBaby = null;
				if (OnLoseObject != null)
					OnLoseObject(this, new TrggerEventArgs(this.gameObject));
				StageGateMonoBase.ExStageInGameObject(loseObjectStage, new StageGateTriggerArgs());
			}
		}

	}
}
