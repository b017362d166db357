/*
 * Restarts every particle system in the list when any collider enters this object's trigger, and
 * clears and stops them all when any collider leaves while IsLeaveStop is set. Play and Stop are
 * public, so they can also be called directly.
 */
using UnityEngine;
using System.Collections.Generic;

/*
粒子群碰撞触发扩展脚本组件
*/

public class ParticleGroupTriggerExpand : MonoBehaviour
{
	public	List<ParticleSystem> _ParticleGroup = new List<ParticleSystem>();
	public string 	text = "碰撞离开粒子群是否停止播放";
	public bool 	IsLeaveStop;
	// Use this for initialization
	void Start () {
	
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		Play();
	}
		
	void  OnTriggerExit(Collider other)
	{
		if (IsLeaveStop)
			Stop();
	}
	
	public void Play()
	{
		if (_ParticleGroup == null || _ParticleGroup.Count <1)
		{
			return;
		}
		foreach(ParticleSystem onePar in _ParticleGroup)
		{
			if (onePar !=null)
			{
				// With IsLeaveStop false, each system is cleared and stopped first, so every entry
				// restarts from empty.
				onePar.Simulate(0.0f);
				if (!IsLeaveStop)
				{
					onePar.Clear(true);
					onePar.Stop(true);
				}
				onePar.Play(true);
			}
		}
	}

	public void Stop()
	{
		if (_ParticleGroup == null || _ParticleGroup.Count <1)
		{
			return;
		}
		foreach(ParticleSystem onePar in _ParticleGroup)
		{
			if (onePar !=null)
			{
				// A direct call clears and stops whatever IsLeaveStop holds.
				onePar.Simulate(onePar.time / 1000.0f);
				onePar.Clear(true);
				onePar.Stop(true);
			}
		}
	}

	
	
	// Update is called once per frame
	void Update () {
	
	}
}
