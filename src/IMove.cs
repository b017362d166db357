/*
 * Movement contract: reset with an action and a speed, aim at a Transform or a point, update it
 * each step, and stop it.
 */
using UnityEngine;

public interface IMove
{
	bool Update();

	void Reset(ACTION_INDEX ai, float speed);

	void Stop();

	void SetTargetTrans(Transform target);

	void SetTargetPos(Vector3 target);
}
