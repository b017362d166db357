/*
 * Runs one role's behaviour tree: the role gets its own copy of the tree BevTreeID from the
 * BehaviorAI table (the nodes keep their own timers), and each think evaluates the root with the
 * role and its target, the player, as the input. ModBehaviorAI calls Think.
 */
namespace BevAI
{
	using UnityEngine;

	public class BevTreeRunner
	{
		private BevNode m_cRoot;
		private BevNodeInputParam m_cInput = new BevNodeInputParam();

		/// <summary>
		/// The think of the role's tree, or null when the table has no such tree.
		/// </summary>
		public static System.Action<Role> Create(Role role)
		{
			if (role == null || role.BevTreeID <= 0)
				return null;
			if (BevTreeData.BevInfoList.Count == 0)
				BevTreeData.LoadFromTxt();
			BevTreeInfo tree = BevTreeData.GetBevTree(role.BevTreeID);
			if (tree == null)
			{
				Debug.LogWarning("BevTreeRunner: no behaviour tree " + role.BevTreeID);
				return null;
			}
			BevTreeRunner runner = new BevTreeRunner();
			BevTreeInfo copy = new BevTreeInfo();
			copy.TreeID = tree.TreeID;
			for (int i = 0; i < tree.nodeList.Count; ++i)
			{
				BevStaticInfo node = BevStaticInfo.Copy(tree.nodeList[i]);
				BevTreeData.FindParent(node, copy);
				copy.nodeList.Add(node);
				if (node.ParentNodeID == 0 && runner.m_cRoot == null)
					runner.m_cRoot = node.Node;
			}
			if (runner.m_cRoot == null)
				return null;
			return runner.Think;
		}

		public void Think(Role role)
		{
			m_cInput.role = role;
			Player player = Player.Instance;
			m_cInput.targetRole = player != null && player != role && !player.IsDead() ? player : null;
			if (m_cInput.targetRole != null)
				m_cInput.dis = Vector3.Distance(role.GetPos(), m_cInput.targetRole.GetPos());
			m_cRoot.Evaluate(m_cInput);
		}
	}
}
