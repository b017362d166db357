/*
 * Carries one hit to listeners: the other collider and, where the detector knows them, the contact
 * point, surface normal and relative speed. Values are set only by the constructors, and any not
 * passed stay Vector3.zero.
 */
using UnityEngine;
using System;

///碰撞检测
public class HitEventArgs : EventArgs
{
	public HitEventArgs(Collider otherCollider)
	{
		collider = otherCollider;
	}

	public HitEventArgs(Collider otherCollider, Vector3 HitPoint)
	{
		collider = otherCollider;
		hitPoint = HitPoint;
	}

	public HitEventArgs(Collider otherCollider, Vector3 HitPoint, Vector3 HitNormal)
	{
		collider = otherCollider;
		hitPoint = HitPoint;
		hitNormal = HitNormal;
	}

	public HitEventArgs(Collider otherCollider, Vector3 HitPoint, Vector3 HitNormal, Vector3 RelativeSpeed)
	{
		collider = otherCollider;
		hitPoint = HitPoint;
		hitNormal = HitNormal;
		relativeSpeed = RelativeSpeed;
	}

	public Collider collider{ get; private set; }
	
	public Vector3 hitPoint{ get; private set; }
	
	public Vector3 hitNormal{ get; private set; }

	public Vector3 relativeSpeed{ get; private set; }
}
