/*
 * Drives a progress-bar widget loaded from a prefab. The fill is shown by shifting the texture
 * offset of the "Progess" child's material, and the "Image" child's toggle button shows a color
 * state. ChangeBev picks the mode: A and B jump to empty or full, while AtoB and BtoA let Update
 * fill or drain over m_MaxTime seconds. The object is created lazily and is either owned by this
 * instance or shared through a static field. Showing and hiding are skipped while a movie is
 * playing.
 */
using UnityEngine;

public class StageBevUIProgF : UpdateBevBase
{
	private const string PrefabPath = "EZGUI/QuickTimeButton/ProgF";
	private const float m_ProgressOffsetA = 0.72f;
	private const float m_ProgressOffsetB = 0f;
	private Vector3 ShowPos = new Vector3(0, 130, 30);

	public enum BevType
	{
		None,
		A,
		AtoB,
		BtoA,
		B
	}
	private float m_MaxTime = 3f;
	private GameObject m_GameObject;
	/// <summary>
	/// Every instance built with unique = true uses this one object, so they all drive the same
	/// widget.
	/// </summary>
	private static GameObject m_GameObjectUnique;
	private bool m_Unique;
	private float m_Time;
	private BevType m_BevType;


	public StageBevUIProgF(bool unique, float maxtime)
	{
		m_Unique = unique;
		m_MaxTime = maxtime;
	}

	public StageBevUIProgF(bool unique, float maxtime, Vector3 showPos)
	{
		ShowPos = showPos;
		m_MaxTime = maxtime;
		m_Unique = unique;
	}


	GameObject GetGameObject()
	{
		GameObject go = m_Unique ? m_GameObjectUnique : m_GameObject;
		if (go != null) return go;

		// Created hidden at ShowPos on first use. It stays cached until that field is null again.
		go = LoadMachine.InstantiateObject((GameObject)ResourceLoader.Load(PrefabPath, typeof(GameObject)), ShowPos, Quaternion.identity) as GameObject;
		go.SetActive(false);
		if (m_Unique)
		{
			m_GameObjectUnique = go;
		}
		else
		{
			m_GameObject = go;
		}
		return go;
	}


	UIStateToggleBtn GetToggleBtn()
	{
		return GetGameObject().transform.FindChild("Image").GetComponent<UIStateToggleBtn>();
	}

	Material GetProgressMatrial()
	{
		return GetGameObject().transform.FindChild("Progess").renderer.material;
	}


	public void ResetPos(Vector3 pos)
	{
		GetGameObject().transform.position = pos;
	}

	public void ResetMaxValue(float maxValue)
	{
		// Keeps the current fill fraction when the duration changes. Example: 1.5 s of 3 s is 0.5,
		// and with a new maximum of 6, SetPercent sets m_Time to 3.
		float tmp = m_Time / m_MaxTime;
		m_MaxTime = maxValue;
		SetPercent(tmp);
	}


	public void ChangeBev(BevType bevtype)
	{
		m_BevType = bevtype;

		if (bevtype == BevType.None)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(false);
			}
		}
		else if (bevtype == BevType.A)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			m_Time = 0;
			SetValue(0f);
			GetToggleBtn().SetToggleState((int)U2FUishaderType.NoColor);
		}
		else if (bevtype == BevType.B)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			m_Time = m_MaxTime;
			SetValue(1f);
			GetToggleBtn().SetToggleState((int)U2FUishaderType.NoColor);
		}
		else if (bevtype == BevType.AtoB)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			GetToggleBtn().SetToggleState((int)U2FUishaderType.Yellow);
		}
		else if (bevtype == BevType.BtoA)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			GetToggleBtn().SetToggleState((int)U2FUishaderType.Yellow);
		}
	}



	void SetValue(float val)
	{
		float offsetX = TransformUtility.MapFloatIn01(val, m_ProgressOffsetA, m_ProgressOffsetB, true);
		GetProgressMatrial().SetTextureOffset("_MainTex", new Vector2(offsetX, 0));
		// Exactly empty or exactly full shows no color. Any value in between shows yellow.
		if (val == 0)
		{
			GetToggleBtn().SetToggleState((int)U2FUishaderType.NoColor);
		}
		else if (val == 1)
		{
			GetToggleBtn().SetToggleState((int)U2FUishaderType.NoColor);
		}
		else
		{
			GetToggleBtn().SetToggleState((int)U2FUishaderType.Yellow);
		}
	}

	public void SetPercent(float percent)
	{
		// Out-of-range input is clamped first, so m_Time always stays between 0 and m_MaxTime
		// here.
		percent = Mathf.Clamp01(percent);
		m_Time = m_MaxTime * percent;
		SetValue(percent);
	}

	///<summary> 更新该Behaviour</summary>
	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if (m_BevType == BevType.AtoB)
		{
			// The increment is added after this check, so completion is noticed on the call after
			// m_Time reaches the maximum. That call pins it to full and returns false to signal
			// the end.
			if (m_Time >= m_MaxTime)
			{
				m_Time = m_MaxTime;
				SetValue(1f);
				return false;
			}
			m_Time += GameTime.deltaTime;

			SetValue(m_Time / m_MaxTime);
		}
		else if (m_BevType == BevType.BtoA)
		{
			// This mirrors the filling branch: the drain ends on the call after m_Time reaches
			// zero.
			if (m_Time <= 0)
			{
				m_Time = 0;
				SetValue(0f);
				return false;
			}
			m_Time -= GameTime.deltaTime;

			SetValue(m_Time / m_MaxTime);
		}
		return true;
	}
}
