/*
 * The clips of one action (an ACTION_INDEX) for every model: each AniInfoNode names the clip that
 * plays the action on the models of one animation set (meshIndex = RoleModelInfo.AnimationIndex),
 * its base speed, its sound, the effects it starts, the extra attack windows and the moves it
 * makes. An action may list several clips for one set; one of them is picked at random.
 */
using System.Collections.Generic;

public class AniInfo
{
	/// <summary>
	/// An extra attack window inside a clip, in seconds from the clip's start.
	/// </summary>
	public class AtkExAniInfo
	{
		public float StartTime;
		public float EndTime;
	}

	/// <summary>
	/// An effect started by a clip.
	/// </summary>
	public class AniEffectInfo
	{
		public int EffectId;
		public float StartTime;
	}

	/// <summary>
	/// A move made by a clip (a hurt clip that pushes the role back).
	/// </summary>
	public class AniMoveInfo
	{
		public float StartTime;
		public float EndTime;
		public float Speed;
	}

	public class AniInfoNode
	{
		public int ActionIndex;
		public int meshIndex;
		public string Name = string.Empty;
		public float SpeedRateBase = 1f;
		public int SoundIdx;
		public List<AniEffectInfo> AniEffectInfoList = new List<AniEffectInfo>();
		public List<AtkExAniInfo> AniAtkExInfoList = new List<AtkExAniInfo>();
		public List<AniMoveInfo> AniMoveList = new List<AniMoveInfo>();
	}

	public int ActionIndex;
	public List<AniInfoNode> AniNameList = new List<AniInfoNode>();

	/// <summary>
	/// The clips of this action for one animation set.
	/// </summary>
	public List<AniInfoNode> GetNodes(int meshIndex)
	{
		List<AniInfoNode> list = new List<AniInfoNode>();
		foreach (AniInfoNode node in AniNameList)
		{
			if (node.meshIndex == meshIndex)
				list.Add(node);
		}
		return list;
	}
}
