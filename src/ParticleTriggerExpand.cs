/*
 * Controls the ParticleSystem on the same object. It is stopped at Start and restarted when any
 * collider enters the trigger. On exit it is cleared and stopped only when IsLeaveStop is set.
 */
using UnityEngine;

/*
粒子碰撞触发扩展脚本组件
*/

public class ParticleTriggerExpand : MonoBehaviour
{
	ParticleSystem _Particle;
	public bool 	IsLeaveStop;
	public string 	text = "碰撞离开粒子是否停止播放";

	// Use this for initialization
	void Start ()
	{
		_Particle = GetComponent<ParticleSystem>();
		if (_Particle == null)
		{
			Debug.LogError(name +" is no ParticleSystem Component!" );
			return;
		}
		_Particle.Stop(true);
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if (_Particle == null)
			return;
		_Particle.Simulate(0.0f);
		// When IsLeaveStop is false an exit never stops the effect, so each entry clears and stops
		// it first to restart from empty.
		if (!IsLeaveStop)
		{
			_Particle.Clear(true);
			_Particle.Stop(true);
		}
		_Particle.Play(true);
	}
		
	void  OnTriggerExit(Collider other)
	{
		if (IsLeaveStop && _Particle != null)
		{
			_Particle.Simulate(_Particle.time / 1000.0f);
			_Particle.Clear(true);
			_Particle.Stop(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
