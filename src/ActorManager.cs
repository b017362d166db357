/*
 * Finds the GameObject behind an id: an effect instance (EffectManager ids, 100000 and up) or a
 * role (RoleManager ids). Also holds the main camera's GameObject.
 */
using UnityEngine;

public class ActorManager : Singleton<ActorManager>
{
	public GameObject MainCamera;

	public ActorManager()
	{
	}

	/// <summary>
	/// The same for an id given unsigned (a ROLE_TYPE value of the legacy prototype).
	/// </summary>
	public GameObject GetObject(uint id)
	{
		return id > int.MaxValue ? null : GetObject((int)id);
	}

	/// <summary>
	/// The effect's or role's GameObject, null when the id is unknown or its object is gone.
	/// </summary>
	public GameObject GetObject(int id)
	{
		if (id >= EffectManager.FIRST_EFFECT_ID)
		{
			EffectManager em = EffectManager.Instance;
			if (em != null)
			{
				UnityUtility.EffectBase eb = em.GetEffectById(id);
				if (eb != null)
					return eb.gameObject;
			}
			return null;
		}
		if (SceneManager.RoleMan != null)
		{
			Role role = SceneManager.RoleMan.GetRole(id);
			if (role != null)
				return role.gameObject;
		}
		return null;
	}
}
