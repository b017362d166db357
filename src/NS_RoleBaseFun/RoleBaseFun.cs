/*
 * Shared helpers around roles: the role behind a GameObject, random and fixed positions around a
 * point (rings, discs, angles measured from a role's facing), the ground below a point, bone
 * lookups and copies, rigidbody switches, the "ally in the way" check of the monster AI, and the
 * loader of the line tables under Resources/conf.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NS_RoleBaseFun
{
	public class RoleBaseFun
	{
		/// <summary>
		/// The role whose body go is or belongs to (BindRole on it or on a parent), else null.
		/// </summary>
		public static Role GetRoleScriptFromGo(GameObject go)
		{
			if (go == null)
				return null;
			Transform t = go.transform;
			while (t != null)
			{
				BindRole bind = t.GetComponent<BindRole>();
				if (bind != null && bind.TheRole != null)
					return bind.TheRole;
				HurtRoleGameObject hurt = t.GetComponent<HurtRoleGameObject>();
				if (hurt != null && hurt.GetRole() != null)
					return hurt.GetRole();
				t = t.parent;
			}
			return null;
		}

		/// <summary>
		/// A point on the horizontal circle of radius around center, at angle degrees from the
		/// world forward axis (clockwise seen from above).
		/// </summary>
		public static Vector3 GetPosOnAngleRadius(Vector3 center, float radius, float angle)
		{
			float rad = angle * Mathf.Deg2Rad;
			return new Vector3(center.x + Mathf.Sin(rad) * radius, center.y, center.z + Mathf.Cos(rad) * radius);
		}

		/// <summary>
		/// Same as GetPosOnAngleRadius; kept for the callers that spread points evenly on a ring.
		/// </summary>
		public static Vector3 GetPosOnSameAngleInRadius(Vector3 center, float radius, float angle)
		{
			return GetPosOnAngleRadius(center, radius, angle);
		}

		/// <summary>
		/// A random point on the circle of radius around center.
		/// </summary>
		public static Vector3 GetRandomPosOnRadius(Vector3 center, float radius)
		{
			return GetPosOnAngleRadius(center, radius, Random.Range(0f, 360f));
		}

		/// <summary>
		/// A random point inside the disc of radius around center.
		/// </summary>
		public static Vector3 GetRandomPosInRadius(Vector3 center, float radius)
		{
			return GetPosOnAngleRadius(center, Random.Range(0f, radius), Random.Range(0f, 360f));
		}

		/// <summary>
		/// A point on the circle of radius around center, at a random angle in front of role
		/// (within 90 degrees either side of its facing).
		/// </summary>
		public static Vector3 GetRandomPosOnAngleRadius(Vector3 center, float radius, Role role)
		{
			return GetRandomPosOnAngleRadius(center, radius, role, -90f, 90f);
		}

		/// <summary>
		/// A point on the circle of radius around center, at an angle between roleAngle and side
		/// degrees measured from role's facing (0 straight ahead, 90 to its right, 180 behind);
		/// equal bounds give that exact angle.
		/// </summary>
		public static Vector3 GetRandomPosOnAngleRadius(Vector3 center, float radius, Role role, float roleAngle, float side)
		{
			float baseAngle = 0f;
			if (role != null && role.GetTrans() != null)
				baseAngle = role.GetTrans().rotation.eulerAngles.y;
			float angle = roleAngle == side ? roleAngle : Random.Range(Mathf.Min(roleAngle, side), Mathf.Max(roleAngle, side));
			return GetPosOnAngleRadius(center, radius, baseAngle + angle);
		}

		/// <summary>
		/// The ground below pos (a ray cast down from height above it); Vector3.zero when there is
		/// no ground.
		/// </summary>
		public static Vector3 GetGroundPoint(Vector3 pos, float height)
		{
			RaycastHit hit;
			Vector3 from = pos + Vector3.up * height;
			if (Physics.Raycast(from, Vector3.down, out hit, height * 2f))
				return hit.point;
			return Vector3.zero;
		}

		/// <summary>
		/// The first descendant of root (root included) named name, searched depth first.
		/// </summary>
		public static Transform FindDescendants(Transform root, string name)
		{
			if (root == null || string.IsNullOrEmpty(name))
				return null;
			if (root.name == name)
				return root;
			for (int i = 0; i < root.childCount; i++)
			{
				Transform found = FindDescendants(root.GetChild(i), name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Copies the local pose of src's hierarchy onto the same-named parts of dst; bVelocity
		/// also hands the movement to dst's rigidbodies.
		/// </summary>
		public static void CopyTransformsRecurse(Transform src, Transform dst, bool bVelocity)
		{
			if (src == null || dst == null)
				return;
			dst.localPosition = src.localPosition;
			dst.localRotation = src.localRotation;
			if (bVelocity && dst.rigidbody != null && src.rigidbody != null)
				dst.rigidbody.velocity = src.rigidbody.velocity;
			for (int i = 0; i < dst.childCount; i++)
			{
				Transform child = dst.GetChild(i);
				Transform srcChild = src.Find(child.name);
				if (srcChild != null)
					CopyTransformsRecurse(srcChild, child, bVelocity);
			}
		}

		public static void SetGravityToRigid(Transform root, bool bGravity)
		{
			if (root == null)
				return;
			foreach (Rigidbody r in root.GetComponentsInChildren<Rigidbody>())
				r.useGravity = bGravity;
		}

		public static void SetRigidSleep(Transform root)
		{
			if (root == null)
				return;
			foreach (Rigidbody r in root.GetComponentsInChildren<Rigidbody>())
			{
				r.velocity = Vector3.zero;
				r.Sleep();
			}
		}

		/// <summary>
		/// True when an ally of role stands between role and target (closer than target and
		/// within 30 degrees of the line to it).
		/// </summary>
		public static bool IsFriendForward(Role role, Role target)
		{
			if (role == null || target == null || SceneManager.RoleMan == null)
				return false;
			Vector3 pos = role.GetPos();
			Vector3 toTarget = target.GetPos() - pos;
			toTarget.y = 0f;
			float dis = toTarget.magnitude;
			if (dis <= 0.01f)
				return false;
			float cos30 = Mathf.Cos(30f * Mathf.Deg2Rad);
			foreach (Role ally in SceneManager.RoleMan.GetAllyRole(role))
			{
				if (ally == role || ally == target || ally.IsDead())
					continue;
				Vector3 toAlly = ally.GetPos() - pos;
				toAlly.y = 0f;
				float d = toAlly.magnitude;
				if (d <= 0.01f || d >= dis)
					continue;
				if (Vector3.Dot(toAlly / d, toTarget / dis) >= cos30)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The lines of the text table Resources/conf/name, without empty lines and without
		/// comment lines (starting with # or //). Empty list when the table is missing.
		/// </summary>
		public static List<string> LoadConfInAssets(string name)
		{
			List<string> lines = new List<string>();
			TextAsset asset = ResourceLoader.Load("conf/" + name, typeof(TextAsset)) as TextAsset;
			if (asset == null)
				return lines;
			foreach (string raw in asset.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				string trimmed = line.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//"))
					continue;
				lines.Add(line);
			}
			return lines;
		}
	}
}
