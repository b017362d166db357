/*
 * Extra animation sets attached to roles for a while (Singleton<RoleAnimationManager>): a cut-scene
 * or a talent adds its clips to a role's Animation under a RoleAnimationType (AttachAnimation), and
 * DetachAnimation takes them off again once the cut-scene or talent is over.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleAnimationManager : Singleton<RoleAnimationManager>
{
	private Dictionary<Role, Dictionary<RoleAnimationType, List<string>>> m_dicAttached =
		new Dictionary<Role, Dictionary<RoleAnimationType, List<string>>>();

	/// <summary>
	/// Adds the clips to role's Animation under type; false when the role has no Animation.
	/// </summary>
	public bool AttachAnimation(RoleAnimationType type, Role role, AnimationClip[] clips)
	{
		if (role == null || role.roleGameObject.RoleAnimation == null || clips == null)
			return false;
		Dictionary<RoleAnimationType, List<string>> byType;
		if (!m_dicAttached.TryGetValue(role, out byType))
		{
			byType = new Dictionary<RoleAnimationType, List<string>>();
			m_dicAttached[role] = byType;
		}
		List<string> names;
		if (!byType.TryGetValue(type, out names))
		{
			names = new List<string>();
			byType[type] = names;
		}
		Animation ani = role.roleGameObject.RoleAnimation;
		foreach (AnimationClip clip in clips)
		{
			if (clip == null || names.Contains(clip.name))
				continue;
			ani.AddClip(clip, clip.name);
			names.Add(clip.name);
		}
		return true;
	}

	/// <summary>
	/// Takes the clips attached under type off role's Animation; false when none were attached.
	/// </summary>
	public bool DetachAnimation(RoleAnimationType type, Role role)
	{
		if (role == null)
			return false;
		Dictionary<RoleAnimationType, List<string>> byType;
		List<string> names;
		if (!m_dicAttached.TryGetValue(role, out byType) || !byType.TryGetValue(type, out names))
			return false;
		byType.Remove(type);
		if (byType.Count == 0)
			m_dicAttached.Remove(role);
		Animation ani = role.roleGameObject.RoleAnimation;
		if (ani != null)
		{
			foreach (string name in names)
			{
				if (ani.IsPlaying(name))
					ani.Stop(name);
				ani.RemoveClip(name);
			}
		}
		return true;
	}
}
