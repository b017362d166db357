/*
 * Plays a monster's feature animation with a camera close-up, but only when GameData's hash for
 * that MonsterID is zero. OnEnter rejects non-monsters. For a zero hash it runs base entry, plays
 * the event's animation once, disables hotkeys and points the player's camera at the event's
 * target with its height and distance. Update returns false once the animation stops playing.
 * OnExit changes the hash, restores hotkeys and the orbit camera, and requests idle.
 */
using UnityEngine;

public class ControlStateFeature : ControlStateBase
{
    Monster role;
    ACTION_INDEX actIdx = ACTION_INDEX.AN_FEATURE;

    public ControlStateFeature(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.FEATURE)
    {
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (!m_cAnimation.IsPlaying(actIdx))
            return false;

        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        if (m_cRole._roleType != ROLE_TYPE.RT_MONSTER)
            return false;

        role = m_cRole as Monster;
        if (role == null)
            return false;
        // For a nonzero hash, OnEnter still returns true without playing anything. actIdx then
        // keeps its last value, and Update's IsPlaying check alone decides how long the state
        // lasts.
        if (GameData.Instance.GetHash(role.MonInfo.MonsterID) == 0)
        {
            base.OnEnter(ceb);

            Transform target = null;
            float height = 0;
            float distance = 0;
            // Only a FEATURE input supplies target, height, distance and animation; other inputs
            // leave a null target and zero height and distance.
            switch (ceb.InputId)
            {
                case CONTROL_INPUT.FEATURE:
                    target = ((ControlEventFeature)ceb).Target;
                    height = ((ControlEventFeature)ceb).Height;
                    distance = ((ControlEventFeature)ceb).Distance;
                    actIdx = ((ControlEventFeature)ceb).ActIdx;
                    break;
            }

            m_cAnimation.PlayAnimation(actIdx, 1f, WrapMode.Once, false, false);

            if (Player.Instance != null)
            {
                KeyManager.hotKeyEnabled = false;
                Player.Instance.m_cModCamera.CameraLookTarget(target, height, distance);
            }
            else
                Debug.Log("Player is null!");
        }

        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        // These steps run whether or not OnEnter took the close-up branch. role is the Monster
        // saved in OnEnter.
        GameData.Instance.HashChange(role.MonInfo.MonsterID, 1);
        KeyManager.hotKeyEnabled = true;
        if (Player.Instance != null)
            Player.Instance.m_cModCamera.SetCameraState(ModCamera.CameraState.MouseOrbit);
        m_cControlMfs.ChangeStateToIdle();
    }

}
