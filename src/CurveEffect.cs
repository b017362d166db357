/*
 * Moves an object along a path smoothed by iTween.GetPathPoint, hopping from point to point and
 * destroying the object after the last one. Init starts the chain; each MoveTo schedules a
 * near-instant iTween move whose oncomplete calls MoveTo again, while Update pushes the object
 * forward along its facing.
 */
using System;
using UnityEngine;

public class CurveEffect : MonoBehaviour
{
	private Vector3[] pathNotes;

	private int pathIndex;

	private Role SourceRole;

	private Role TargetRole;

	public static void Create(Vector3[] notes)
	{
	}

	public void Init(Vector3[] notes, Role source, Role target)
	{
		this.pathNotes = iTween.GetPathPoint(notes);
		// Needs at least one point, since index 0 is read directly.
		base.transform.position = this.pathNotes[this.pathIndex];
		this.SourceRole = source;
		this.TargetRole = target;
		this.MoveTo();
	}

	private void MoveTo()
	{
		if (this.pathIndex >= this.pathNotes.Length)
		{
			this.PlayExplosions();
			this.DestroyEffect();
			return;
		}
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"position",
			this.pathNotes[this.pathIndex],
			"time",
			0.001f,
			"easetype",
			iTween.EaseType.linear,
			"oncomplete",
			"MoveTo"
		}));
		this.pathIndex++;
		// Faces the next point so that Update's forward push heads toward it.
		if (this.pathIndex < this.pathNotes.Length)
		{
			base.gameObject.transform.LookAt(this.pathNotes[this.pathIndex]);
		}
	}

	private void Update()
	{
		float distance = 50f;
		distance *= GameTime.deltaTime;
		base.transform.Translate(Vector3.forward * distance);
	}

	private void PlayExplosions()
	{
	}

	private void DestroyEffect()
	{
		if (base.gameObject == null)
		{
			return;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
