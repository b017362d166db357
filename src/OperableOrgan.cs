/*
 * Runs a mechanism that, once used, waits a configured delay and then fires stage gates and a
 * cutscene. The static Create instantiates the prefab under a root and adds this component with a
 * trigger box and a separate effect object. It also reads Do and Count and picks up the optional
 * Effect and AniObj children. Entering the trigger registers the item with the player, and
 * ActiveItem shows the prompt. Call starts the animation and the timer, and Update fires the
 * results once the delay has passed. Count 0 makes the mechanism single-use, and Count 1 lets it
 * be used again.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperableOrgan : OperableItemBase
{
	/// <summary>
	/// _bCollision stays true for a reusable mechanism and turns false after Call when Count is 0.
	/// _bState is false only between Call and the moment Update fires, so starting it as true keeps
	/// Update idle.
	/// </summary>
	bool _bCollision = true;
	bool _bState = true;


	OperableOrganInfo _organInfo;
	

	public Animation _animation;
	public Transform _effect;

	private GameObjSpawn.SpawnInfo _spawnInfo;
	public GameObjSpawn.SpawnInfo SpawnInfo
	{
		get { return _spawnInfo; }
		set { _spawnInfo = value; }
	}

	private static List<OperableItemBase> Itemlist = new List<OperableItemBase>();

	/// <summary>
	/// The component is added to the instantiated prefab, not to rootGO, and takes a new
	/// OPERABLE_INDEX.
	/// </summary>
	public static OperableOrgan Create(GameObject rootGO, GameObjSpawn.SpawnInfo spawnInfo, OperableItemInfoBase info)
	{
		OperableOrganInfo organInfo = info as OperableOrganInfo;
		GameObject go = (GameObject)ResourceLoader.Load("Prefabs/Operable/" + organInfo.Name, typeof(GameObject));

		GameObject organGo = LoadMachine.InstantiateObject(go, Vector3.zero, Quaternion.identity) as GameObject;
		organGo.name = organInfo.Name;
		organGo.transform.parent = rootGO.transform;
		organGo.transform.position = spawnInfo.position;
		organGo.transform.rotation = spawnInfo.rotation;
		OperableOrgan script = organGo.AddComponent<OperableOrgan>();
		script.SpawnInfo = spawnInfo;

		script._organInfo = organInfo;

		BoxCollider coll = script.transform.gameObject.AddComponent<BoxCollider>();
		// A trigger box of 4 by 3 by 4 units, centred on the object.
		coll.size = new Vector3(4.0f, 3.0f, 4.0f);
		coll.center = new Vector3(0,0,0);
		coll.isTrigger = true;
		
		GameObject goEffect = (GameObject)ResourceLoader.Load("Prefabs/Operable/Effect/" + script._organInfo.EffectName, typeof(GameObject));
		script.effectGo = LoadMachine.InstantiateObject(goEffect, Vector3.zero, Quaternion.identity) as GameObject;
		script.effectGo.name = "PhyEffect";
		script.effectGo.transform.parent = script.transform;
		// The offset is added along world axes, so the spawn rotation does not turn it. For
		// example, position (10,0,5) with offset (0,1.5,0) places the effect at (10,1.5,5).
		script.effectGo.transform.position = new Vector3(script.transform.position.x + organInfo.EffectPositionX, script.transform.position.y + organInfo.EffectPositionY, script.transform.position.z + organInfo.EffectPositionZ);
		script.effectGo.transform.rotation = spawnInfo.rotation;


		script.useAble = (script._organInfo.Do == 1) ? true : false;
		// The marker effect shows only when the mechanism is usable.
		script.effectGo.SetActiveRecursively(script.useAble);


		script.type = OperableItemType.Op_OrganOpe;
		script.index = OperableItemBase.OPERABLE_INDEX;
		script.id = script._organInfo.ID;

		OperableItemBase.OPERABLE_INDEX++;
		// Both children are optional. The "Effect" child stays hidden until Call.
		script._effect = organGo.transform.FindChild("Effect");
		if (script._effect != null)
		{
			script._effect.gameObject.SetActiveRecursively(false);
		}
		Transform trans = organGo.transform.FindChild("AniObj");
		if (trans != null)
		{
			script._animation = trans.GetComponent<Animation>();
		}



		return script;
	}

	public GameObject effectGo = null;


	/// <summary>
	/// With Count 1, it returns true on each entry and shows the prompt unless Call already ran or
	/// a movie is playing. With Count 0, it prompts until Call has run, then unregisters itself and
	/// hides the prompt. Any other Count returns false without a prompt, and an unusable mechanism
	/// always unregisters and returns false.
	/// </summary>
	public override bool ActiveItem()
	{
		if (useAble)
		{
			if (_organInfo.Count == 1 && _bCollision)
			{
				if (!_bFCall && !MovieManager.MovieMag.IsPlaying())
				{
					GUIControl.OpeText.active = true;
				}
				_bCollision = true;
				return true;
			}
			else if (_organInfo.Count == 0)
			{
				if (_bCollision)
				{
					if (!_bFCall)
					{
						GUIControl.OpeText.active = true;
					}

					return true;
				}
				else
				{
					Player player = SceneManager.RoleMan.GetPlayer();
					if (player != null) player.RemoveEnableOperable(this);
					GUIControl.OpeText.active = false;
				}

			}
		}
		else
		{
			Player player = SceneManager.RoleMan.GetPlayer();
			if (player != null) player.RemoveEnableOperable(this);
			GUIControl.OpeText.active = false;

			return false;
		}



		return false;

	}

	/// <summary>
	/// Clears _bState and records the time, which arms Update's timer. The marker effect object is
	/// destroyed, so it does not return even for a reusable mechanism.
	/// </summary>
	public override void Call()
	{
		_bFCall = true;
		GUIControl.OpeText.active = false;
		_bState = false;
		creationTime = GameTime.time;
		if (_organInfo.Count == 0)
		{
			_bCollision = false;
		}
		else
		{
			_bCollision = true;
		}
		if (_organInfo.AniName != "null")
		{
			_animation.Blend(_organInfo.AniName);
		}
		if (_effect != null)
		{
			_effect.gameObject.SetActiveRecursively(true);
		}
		if (effectGo != null) Destroy(effectGo.gameObject);

	}

	public void OnTriggerEnter(Collider Collision)
	{
		if (Collision.gameObject.tag == "Player")
		{
			Player player = SceneManager.RoleMan.GetPlayer();
			if (player != null) player.AddEnableOperable(this);


			ActiveItem();
		}

	}


	/// <summary>
	/// Time of the last Call; Update reads it to measure the delay.
	/// </summary>
	private float creationTime;
	public void OnTriggerExit(Collider Collision)
	{
		if (Collision.gameObject.tag == "Player")
		{
			GUIControl.OpeText.active = false;


			Player player = SceneManager.RoleMan.GetPlayer();
			if (player != null) player.RemoveEnableOperable(this);
		}

	}


	/// <summary>
	/// Fires once per Call, in this order: StageColl, then StageName, then the movie when AniID is
	/// not 0. A value of "null" means no gate. For example, with Time 1.5 and Call at 10.0, it
	/// fires on the first frame after 11.5.
	/// </summary>
	public void Update()
	{

		if (!_bState && GameTime.time > creationTime + _organInfo.Time)
		{
			if (_organInfo.StageColl != "null")
			{
				Singleton<StageGateManager>.GetInstance().Excute(_organInfo.StageColl);
			}
			if (_organInfo.StageName != "null")
			{
				Singleton<StageGateManager>.GetInstance().Excute(_organInfo.StageName);
			}
			if (_organInfo.AniID != 0)
			{

				MovieManager.MovieMag.PlayMovie(_organInfo.AniID);


			}

			GUIControl.OpeText.active = false;
			_bState = true;

		}

	}


	public override void LogicEnable()
	{
		base.LogicEnable();
		bProcess = true;
	}


	/// <summary>
	/// The active flags are recorded before deactivation clears them: slot 0 holds this object and
	/// slot 1 holds the Effect child.
	/// </summary>
	public override void LogicDiable()
	{
		base.LogicDiable();
		bProcess = false;
		ClearObjArray();

		AddObjToArray(0, this.gameObject, true);
		if (_effect != null) AddObjToArray(1, _effect.gameObject, _effect.gameObject.active);
		gameObject.SetActiveRecursively(false);
	}
}
