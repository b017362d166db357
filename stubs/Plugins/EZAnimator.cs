// Stand-in for the sprite UI kit's EZAnimator: the object that steps every running EZAnimation each frame on game time.
using System.Collections.Generic;
using UnityEngine;

public class EZAnimator : MonoBehaviour
{
	static EZAnimator s_instance;
	readonly List<EZAnimation> m_anims = new List<EZAnimation>();

	internal static void Add(EZAnimation anim)
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<EZAnimator>();
		}
		s_instance.m_anims.Add(anim);
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// Completion delegates may start new animations: step a copy.
		List<EZAnimation> anims = new List<EZAnimation>(m_anims);
		foreach (EZAnimation a in anims)
		{
			if (!a.Step(dt))
				m_anims.Remove(a);
		}
	}
}
