/*
 * The component that marks a scene actor: an object that ActorManager finds by id (an effect
 * instance or a role's body). A GameObject found that way converts to its Actor, which is added on
 * first use, so the caller reaches the object's other components through it.
 */
using UnityEngine;

public class Actor : MonoBehaviour
{
	public static implicit operator Actor(GameObject go)
	{
		if (go == null)
			return null;
		Actor actor = go.GetComponent<Actor>();
		if (actor == null)
			actor = go.AddComponent<Actor>();
		return actor;
	}
}
