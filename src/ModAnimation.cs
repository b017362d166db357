/*
 * The animation module of a role: plays the body's legacy Animation clips by action index. The
 * animation table (AniInfoStaticManager) gives the clip of each action for the role's animation
 * set (the model's AnimationIndex); an action without a row falls back to a clip named after its
 * number ("100") or its enum name ("AN_IDLE"). When a clip that does not loop has ended, the role
 * goes back to DefaultAni (idle), unless DefaultAni is AN_NONE (a dead role).
 */
using UnityEngine;
using System.Collections.Generic;

public class ModAnimation : Module
{
	/// <summary>
	/// 动画类型
	/// </summary>
	public enum ANIMATION_TYPE
	{
		AT_NONE = 0,
		AT_IDLE,
		AT_MOVE,
		AT_ATTACK,
		AT_HURT,
		AT_DIE,
	}

	private Animation m_cAnimation;
	private CharacterController m_cController;

	/// <summary>
	/// 默认动作, played when a clip that does not loop ends.
	/// </summary>
	public ACTION_INDEX DefaultAni = ACTION_INDEX.AN_IDLE;

	/// <summary>
	/// 当前动作
	/// </summary>
	public ACTION_INDEX _curAniIndex = ACTION_INDEX.AN_NONE;

	/// <summary>
	/// 当前动画速度
	/// </summary>
	public float m_fAniSpeed = 1f;

	public AniInfo.AniInfoNode CurAniInfo;
	public AnimationState CurrentAniState;

	private string m_strCurAniName = string.Empty;
	private string m_strFaceAniName = string.Empty;

	public ModAnimation(Role role, Animation animation, CharacterController controller) : base(role)
	{
		ModType = MODULE_TYPE.MT_MOTION;
		m_cAnimation = animation;
		m_cController = controller;
	}

	public Role Role
	{
		get { return m_cRole; }
	}

	public Animation RoleAnimation
	{
		get { return m_cAnimation; }
	}

	public override bool Init()
	{
		if (m_cRole != null && m_cRole.roleGameObject != null && m_cRole.roleGameObject.RoleAnimation != null)
			m_cAnimation = m_cRole.roleGameObject.RoleAnimation;
		if (m_cRole != null && m_cRole.roleGameObject != null && m_cRole.roleGameObject.RoleController != null)
			m_cController = m_cRole.roleGameObject.RoleController;
		return true;
	}

	public override void Reset()
	{
		DefaultAni = ACTION_INDEX.AN_IDLE;
		m_fAniSpeed = 1f;
		if (m_cAnimation != null)
			m_cAnimation.Stop();
		_curAniIndex = ACTION_INDEX.AN_NONE;
		m_strCurAniName = string.Empty;
		CurAniInfo = null;
		CurrentAniState = null;
	}

	public override void Process()
	{
		if (m_cAnimation == null || DefaultAni == ACTION_INDEX.AN_NONE)
			return;
		if (m_cRole != null && (m_cRole.IsDead() || m_cRole.IsDieing()))
			return;
		if (string.IsNullOrEmpty(m_strCurAniName) || !m_cAnimation.IsPlaying(m_strCurAniName))
		{
			if (_curAniIndex != DefaultAni || string.IsNullOrEmpty(m_strCurAniName))
				PlayAnimation(DefaultAni, 1f, WrapMode.Loop, false, false);
		}
	}

	#region 查找
	private int MeshIndex
	{
		get
		{
			if (m_cRole != null && m_cRole.roleGameObject != null && m_cRole.roleGameObject.ModelInfo != null)
				return m_cRole.roleGameObject.ModelInfo.AnimationIndex;
			return 0;
		}
	}

	public AniInfo.AniInfoNode GetAniInfoNodeByIdx(ACTION_INDEX idx)
	{
		AniInfo info = Singleton<AniInfoStaticManager>.GetInstance().GetAniInfo((int)idx);
		if (info != null)
		{
			List<AniInfo.AniInfoNode> nodes = info.GetNodes(MeshIndex);
			if (nodes.Count > 0)
				return nodes[0];
		}
		string name = FindClipName(idx);
		if (name == null)
			return null;
		AniInfo.AniInfoNode node = new AniInfo.AniInfoNode();
		node.ActionIndex = (int)idx;
		node.meshIndex = MeshIndex;
		node.Name = name;
		return node;
	}

	/// <summary>
	/// One of the action's clips for this role, picked at random.
	/// </summary>
	public AniInfo.AniInfoNode GetAniInfoNodeRandom(ACTION_INDEX idx)
	{
		AniInfo info = Singleton<AniInfoStaticManager>.GetInstance().GetAniInfo((int)idx);
		if (info != null)
		{
			List<AniInfo.AniInfoNode> nodes = info.GetNodes(MeshIndex);
			if (nodes.Count > 0)
				return nodes[Random.Range(0, nodes.Count)];
		}
		return GetAniInfoNodeByIdx(idx);
	}

	public string GetAniNameByIdx(ACTION_INDEX idx)
	{
		AniInfo.AniInfoNode node = GetAniInfoNodeByIdx(idx);
		return node != null ? node.Name : string.Empty;
	}

	/// <summary>
	/// The clip that the body has for an action without a table row, null when there is none.
	/// </summary>
	private string FindClipName(ACTION_INDEX idx)
	{
		if (m_cAnimation == null)
			return null;
		string byNumber = ((int)idx).ToString();
		if (m_cAnimation.GetClip(byNumber) != null)
			return byNumber;
		string byName = idx.ToString();
		if (m_cAnimation.GetClip(byName) != null)
			return byName;
		return null;
	}

	public float GetAnimationLength(ACTION_INDEX idx)
	{
		AniInfo.AniInfoNode node = GetAniInfoNodeByIdx(idx);
		if (node == null)
			return 0f;
		return GetAnimationLength(node.Name);
	}

	public float GetAnimationLength(int idx)
	{
		return GetAnimationLength((ACTION_INDEX)idx);
	}

	public float GetAnimationLength(string name)
	{
		if (m_cAnimation == null || string.IsNullOrEmpty(name))
			return 0f;
		AnimationState state = m_cAnimation[name];
		if (state == null)
			return 0f;
		return state.length;
	}
	#endregion

	#region 播放
	public bool IsPlaying(ACTION_INDEX idx)
	{
		if (m_cAnimation == null)
			return false;
		if (idx == _curAniIndex && !string.IsNullOrEmpty(m_strCurAniName))
			return m_cAnimation.IsPlaying(m_strCurAniName);
		string name = GetAniNameByIdx(idx);
		return !string.IsNullOrEmpty(name) && m_cAnimation.IsPlaying(name);
	}

	public bool IsPlaying(string name)
	{
		return m_cAnimation != null && !string.IsNullOrEmpty(name) && m_cAnimation.IsPlaying(name);
	}

	public bool PlayAnimation(ACTION_INDEX idx)
	{
		return PlayAnimation(idx, 1f, WrapMode.Once, false, false);
	}

	public bool PlayAnimation(ACTION_INDEX idx, float speed)
	{
		return PlayAnimation(idx, speed, WrapMode.Once, false, false);
	}

	public bool PlayAnimation(ACTION_INDEX idx, WrapMode wrapMode)
	{
		return PlayAnimation(idx, 1f, wrapMode, false, false);
	}

	public bool PlayAnimation(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace)
	{
		return PlayAnimation(idx, speed, wrapMode, bFace, false);
	}

	public bool PlayAnimation(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace, bool bReset)
	{
		return PlayAnimation(idx, speed, wrapMode, bFace, bReset, AnimationCullingType.BasedOnUserBounds, 0.2f);
	}

	public bool PlayAnimation(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace, bool bReset, AnimationCullingType cullingType)
	{
		return PlayAnimation(idx, speed, wrapMode, bFace, bReset, cullingType, 0.2f);
	}

	/// <summary>
	/// Plays the action's clip at speed (times the clip's base speed) with wrapMode. bFace plays a
	/// face clip over the body clip; bReset restarts a clip that already plays; fadeLength > 0
	/// cross-fades from the clip before. False when the role has no clip for the action.
	/// </summary>
	public bool PlayAnimation(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace, bool bReset, AnimationCullingType cullingType, float fadeLength)
	{
		return PlayNode(idx, GetAniInfoNodeByIdx(idx), speed, wrapMode, bFace, bReset, fadeLength);
	}

	public bool PlayAnimationRandom(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace, bool bReset)
	{
		return PlayAnimationRandom(idx, speed, wrapMode, bFace, bReset, 0.2f);
	}

	public bool PlayAnimationRandom(ACTION_INDEX idx, float speed, WrapMode wrapMode, bool bFace, bool bReset, float fadeLength)
	{
		return PlayNode(idx, GetAniInfoNodeRandom(idx), speed, wrapMode, bFace, bReset, fadeLength);
	}

	private bool PlayNode(ACTION_INDEX idx, AniInfo.AniInfoNode node, float speed, WrapMode wrapMode, bool bFace, bool bReset, float fadeLength)
	{
		if (m_cAnimation == null || node == null || string.IsNullOrEmpty(node.Name))
			return false;
		AnimationState state = m_cAnimation[node.Name];
		if (state == null)
			return false;

		if (bFace)
		{
			m_strFaceAniName = node.Name;
			state.wrapMode = wrapMode;
			state.speed = speed * node.SpeedRateBase;
			state.layer = 1;
			m_cAnimation.Play(node.Name);
			return true;
		}

		bool samePlaying = node.Name == m_strCurAniName && m_cAnimation.IsPlaying(node.Name);
		m_fAniSpeed = speed;
		state.wrapMode = wrapMode;
		state.speed = speed * node.SpeedRateBase;
		if (samePlaying && !bReset)
		{
			_curAniIndex = idx;
			CurAniInfo = node;
			CurrentAniState = state;
			return true;
		}
		if (bReset || samePlaying)
		{
			state.time = 0f;
			m_cAnimation.Stop(node.Name);
		}
		if (fadeLength > 0f && !string.IsNullOrEmpty(m_strCurAniName) && m_cAnimation.IsPlaying(m_strCurAniName))
			m_cAnimation.CrossFade(node.Name, fadeLength);
		else
			m_cAnimation.Play(node.Name);

		_curAniIndex = idx;
		m_strCurAniName = node.Name;
		CurAniInfo = node;
		CurrentAniState = state;
		return true;
	}

	public void StopAnimation()
	{
		if (m_cAnimation != null)
			m_cAnimation.Stop();
		_curAniIndex = ACTION_INDEX.AN_NONE;
		m_strCurAniName = string.Empty;
		CurrentAniState = null;
	}

	/// <summary>
	/// Changes the speed of the clip that plays now.
	/// </summary>
	public void SetCurSpeed(float speed)
	{
		m_fAniSpeed = speed;
		if (CurrentAniState != null)
		{
			float rate = CurAniInfo != null ? CurAniInfo.SpeedRateBase : 1f;
			CurrentAniState.speed = speed * rate;
		}
	}
	#endregion
}
