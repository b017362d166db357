/*
 * Drives a push-the-box interaction as a state machine held in m_State. An Active command makes
 * CheckCollide cast rays from the box to find which of four sides the player is on, then stores
 * that side as m_CurPointIndex and shows the prompt. The act key hooks the player onto the
 * matching point in m_TranPoints. Direction keys move box and player together through paired
 * movers, while Update pins the player to that point. The kick key unhooks, plays a kick animation
 * and, after m_KickTime, launches the box along the A direction until its velocity stops pointing
 * that way. Each key helper is polled only in the states Update lists, so the state decides which
 * input is heard.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/推箱子(CharacterController)")]
public class StagePushBoxByCharacterController : StageState
{
    /// <summary>
    /// Values 3 to 10 give each direction key a pressed (Down) and a released (Up) state. Excute
    /// also reserves 100 to 103 for the player's side index, so new states must stay outside that
    /// range.
    /// </summary>
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateBreak = 2;
    public const int StateADown = 3;
    public const int StateAUp = 4;
    public const int StateBDown = 5;
    public const int StateBUp = 6;
    public const int StateCDown = 7;
    public const int StateCUp = 8;
    public const int StateDDown = 9;
    public const int StateDUp = 10;
    public const int StateHook = 19;
    public const int StateUnhook = 20;
    public const int StateKick = 21;
    public const int StateKickEnd = 22;

    /// <summary>
    /// Passed to StageExParam.ExParam when the player hooks onto or unhooks from the box.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnHook;
    public StageGateTriggerArgsCombine[] OnUnhook;

    /// <summary>
    /// These arrays go to StageExParam.ExParam as the matching transition happens: activation,
    /// deactivation, each direction press and release, kick and kick end.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnADown;
    public StageGateTriggerArgsCombine[] OnAUp;
    public StageGateTriggerArgsCombine[] OnBDown;
    public StageGateTriggerArgsCombine[] OnBUp;
    public StageGateTriggerArgsCombine[] OnCDown;
    public StageGateTriggerArgsCombine[] OnCUp;
    public StageGateTriggerArgsCombine[] OnDDown;
    public StageGateTriggerArgsCombine[] OnDUp;
    public StageGateTriggerArgsCombine[] OnBreak;
    public StageGateTriggerArgsCombine[] OnKick;
    public StageGateTriggerArgsCombine[] OnKickEnd;

    /// <summary>
    /// Delay in seconds between the kick press and the box starting to move, counted by
    /// StageBevAfterAWhile in Update.
    /// </summary>
    public float m_KickTime = 0.57f;
    public KeyCode m_CodeAct = KeyCode.F;
    /// <summary>
    /// Key A always pushes away from the player's side (see GetDirectionFromInput), and B, C and D
    /// follow around from it, so these keys act relative to the player, not to world axes.
    /// </summary>
    public KeyCode m_CodeA = KeyCode.W;
    public KeyCode m_CodeB = KeyCode.D;
    public KeyCode m_CodeC = KeyCode.S;
    public KeyCode m_CodeD = KeyCode.A;
    public KeyCode m_CodeKick = KeyCode.Space;

    /// <summary>
    /// Movers for the box and for the player during a push. Each direction press rebuilds both with
    /// the same velocity, so the two move together.
    /// </summary>
    private StageBevTranByCharacterController m_BevBy;
    private StageBevTranByCharacterController m_BevByPlayer;
    /// <summary>
    /// Mover for the kicked box. It is non-null only from the end of the kick delay until the box
    /// stops.
    /// </summary>
    private StageBevTranAccCharacterController m_BevAccBox;
    private StageBevAfterAWhile m_BevKickAfterAWhile;
    private StageBevRoleAnim m_BevKickAnim;

    /// <summary>
    /// Stand points in the ray order used by CheckCollide (forward, right, back, left), so there
    /// must be an entry for each side index 0 to 3.
    /// </summary>
    public Transform[] m_TranPoints;
    /// <summary>
    /// Side of the box the player was found on, 0 to 3. Only Excute sets it, from a 100 to 103
    /// command, and MoveToPoint and GetDirectionFromInput read it.
    /// </summary>
    private int m_CurPointIndex;
    /// <summary>
    /// Push speed shared by box and player: 10 along A on side 0 gives a velocity of (0, 0, -10).
    /// </summary>
    public float m_Speed = 10f;
    public float m_KickSpeed = 10f;
    public float m_BoxBeKickTime = 1f;
    public int m_AudioPushIDA = 200002;
    public int m_AudioKickIDA = 200003;

    /// <summary>
    /// The box itself. Reset reads its transform as the audio target, so it must be assigned before
    /// Reset runs.
    /// </summary>
    public CharacterController m_TranXiangzi;

    private StageBevButtonUpdown m_BevButtonA;
    private StageBevButtonUpdown m_BevButtonB;
    private StageBevButtonUpdown m_BevButtonC;
    private StageBevButtonUpdown m_BevButtonD;
    /// <summary>
    /// Act-key helper wired to CallButtonHook. Excute resets it on each activation, and To resets
    /// it after a forced unhook.
    /// </summary>
    private StageBevButtonToggle m_BevButtonHook;
    private StageBevButtonUpdown m_BevButtonKick;
    private StageBevUIToggle m_BevUi;
    private StageBevAudioAttach m_BevAudioPush;
    private StageBevAudioAttach m_BevAudioKick;
    private bool m_bHood;
    private Transform m_RoleParent;

    /// <summary>
    /// Length of each of the four rays CheckCollide casts from the box position.
    /// </summary>
    public float m_CastDistance = 10f;

    /// <summary>
    /// The argument is ignored; the base always receives the fixed group path.
    /// </summary>
    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/");
    }

    public override string GetTitle()
    {
        return "推箱子(CharacterController)";
    }

    /// <summary>
    /// Only activate, deactivate and break are offered as commands. The side codes 100 to 103 and
    /// the key-driven states are reached internally.
    /// </summary>
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();

        dic.Add("激活", StateActive);
        dic.Add("取消激活", StateDisactive);
        dic.Add("打断", StateBreak);

        return dic;
    }

    /// <summary>
    /// The UI toggle is created once here, while Reset rebuilds the button and audio helpers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_BevUi=new StageBevUIToggle(true);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        // Nothing runs when the base class rejects the command.
        if (!base.Excute(args))
            return false;

        // 检测
        if (args.State >= 100 && args.State <= 103)
        {
            // A side report from CheckCollide: 101 stores side 1, then continues as an activation.
            // Skipping the else-if below means the rays are not cast again, which would otherwise
            // loop. The index is already stored even if the activation is then rejected.
            m_CurPointIndex = args.State % 100;
            args.State = StateActive;
        }
        else if (args.State == StateActive)
        {
            // A plain activation only triggers the raycasts. CheckCollide re-enters Excute with
            // 100 to 103 or with StateDisactive, and this call returns true whatever the outcome.
            CheckCollide();
            return true;
        }

        // A side report while already active only updates m_CurPointIndex; nothing else changes.
        if (args.State == StateActive && m_State != StateActive)
        {
            // Activation is accepted only from StateDisactive, StateKickEnd, or the base states
            // StateEnable and StateDisable. Any state where the player is holding or pushing the box
            // blocks it.
            if (m_State != StateDisactive && 
                m_State != StateDisable && m_State != StateEnable &&
                m_State != StateKickEnd)
                return false;

            m_State = StateActive;

            m_BevUi.Show(StageBevUIToggle.ColorType.Default);

            // m_BevButtonHook is created in Reset, so Reset must have run before the first
            // activation.
            m_BevButtonHook.Reset();

            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // Deactivation is accepted only while the player is not attached, from StateActive or
            // StateUnhook. A hooked, pushing or kicking player keeps the box active.
            if (m_State != StateUnhook && m_State != StateActive)
                return false;

            m_BevUi.Show(StageBevUIToggle.ColorType.None);

            m_State = StateDisactive;

            StageExParam.ExParam(OnDisactive);
        }
        else if (args.State == StateBreak && args.State != StateDisactive)
        {
            // A break comes from OnHurt or from a command. It stops the push loop and releases
            // input through To; m_State itself is not set to StateBreak here.
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);

            To(StateBreak);
        }
        // True for every command the base accepts, including a break or a repeat of the current
        // state.
        return true;
    }

    /// <summary>
    /// Only StateBreak has an effect. It simulates releasing all four direction keys, so a Down
    /// state becomes its Up state. It then simulates an act-key release, which turns a hooked or Up
    /// state into StateUnhook and returns the role through QTEToMFS. Example: StateADown becomes
    /// StateAUp, then StateUnhook.
    /// </summary>
    protected void To(int state)
    {
        if (state == StateBreak)
        {
            CallButtonUp(m_CodeA);
            CallButtonUp(m_CodeB);
            CallButtonUp(m_CodeC);
            CallButtonUp(m_CodeD);

            CallButtonHook(m_CodeAct, false);
            m_BevButtonHook.Reset();
        }
    }

    /// <summary>
    /// Rays go forward, right, back and left from the box, in that order. The first one that hits
    /// the player fires Excute with 100 + the ray's index and stops. If no ray hits, the box is
    /// deactivated.
    /// </summary>
    private void CheckCollide()
    {
        RaycastHit[] hits;

        // RaycastAll returns every collider along the ray, so the player is found even behind
        // other objects within m_CastDistance.
        hits = Physics.RaycastAll(m_TranXiangzi.transform.position, Vector3.forward, m_CastDistance);
        foreach (RaycastHit h in hits)
        {
            if (StageTriggerCollider.IsPlayer(h.collider.gameObject))
            {
                // Side 0 here selects stand point 0 and the side-0 row of GetDirectionFromInput.
                Excute(new StageGateTriggerArgs(null, 100));
                return;
            }
        }
        hits = Physics.RaycastAll(m_TranXiangzi.transform.position, Vector3.right, m_CastDistance);
        foreach (RaycastHit h in hits)
        {
            if (StageTriggerCollider.IsPlayer(h.collider.gameObject))
            {
                Excute(new StageGateTriggerArgs(null, 101));
                return;
            }
        }
        hits = Physics.RaycastAll(m_TranXiangzi.transform.position, Vector3.back, m_CastDistance);
        foreach (RaycastHit h in hits)
        {
            if (StageTriggerCollider.IsPlayer(h.collider.gameObject))
            {
                Excute(new StageGateTriggerArgs(null, 102));
                return;
            }
        }
        hits = Physics.RaycastAll(m_TranXiangzi.transform.position, Vector3.left, m_CastDistance);
        foreach (RaycastHit h in hits)
        {
            if (StageTriggerCollider.IsPlayer(h.collider.gameObject))
            {
                Excute(new StageGateTriggerArgs(null, 103));
                return;
            }
        }
        // Reached when none of the four rays finds the player. Excute accepts this deactivation
        // only from StateActive or StateUnhook.
        Excute(new StageGateTriggerArgs(null, StateDisactive));
    }

    protected void Update()
    {
        // hook.
        if (m_State == StateActive ||
            m_State == StateHook ||
            m_State == StateAUp || m_State == StateBUp ||
            m_State == StateCUp || m_State == StateDUp ||
            m_State == StateUnhook)
        {
            if (m_BevButtonHook != null)
            {
                m_BevButtonHook.Update();
            }
        }

        // kick.
        if (m_State == StateHook ||
            m_State == StateAUp || m_State == StateBUp ||
            m_State == StateCUp || m_State == StateDUp ||
            m_State == StateADown)
        {
            if (m_BevButtonKick != null)
            {
                m_BevButtonKick.Update();
            }
        }

        // ABCD.
        if (m_State == StateHook ||
            m_State == StateAUp || m_State == StateBUp ||
            m_State == StateCUp || m_State == StateDUp)
        {
            if (m_BevButtonA != null)
            {
                m_BevButtonA.Update();
            }

            if (m_BevButtonB != null)
            {
                m_BevButtonB.Update();
            }

            if (m_BevButtonC != null)
            {
                m_BevButtonC.Update();
            }

            if (m_BevButtonD != null)
            {
                m_BevButtonD.Update();
            }
        }
        // A
        else if (m_State == StateADown)
        {
            if (m_BevButtonA != null)
            {
                m_BevButtonA.Update();
            }
        }
        // B
        else if (m_State == StateBDown)
        {
            if (m_BevButtonB != null)
            {
                m_BevButtonB.Update();
            }
        }
        // C
        else if (m_State == StateCDown)
        {
            if (m_BevButtonC != null)
            {
                m_BevButtonC.Update();
            }
        }
        // D
        else if (m_State == StateDDown)
        {
            if (m_BevButtonD != null)
            {
                m_BevButtonD.Update();
            }
        }

        // The movers step first, then MoveToPoint overwrites the player's position and rotation
        // with the stand point every frame.
        if (m_State == StateADown || m_State == StateBDown ||
            m_State == StateCDown || m_State == StateDDown)
        {
            if (m_BevBy != null)
            {
                m_BevBy.Update();
            }
            if (m_BevByPlayer != null)
            {
                m_BevByPlayer.Update();
            }
            MoveToPoint();
        }

        // when kick
        if (m_BevKickAnim != null)
        {
            if (!m_BevKickAnim.Update())
            {
                m_BevKickAnim = null;
                StageRoleCtl.QTEToMFS();
            }
        }
        if (m_State == StateKick)
        {
            if (m_BevKickAfterAWhile != null)
            {
                if (!m_BevKickAfterAWhile.Update())
                {
                    // The delay has passed, so the box is launched along A for the current side.
                    // Side 2 with m_KickSpeed 10 gives (0, 0, 10).
                    m_BevKickAfterAWhile = null;

                    Vector3 kickSpeed = GetDirectionFromInput(m_CodeA) * m_KickSpeed;

                    m_BevAccBox = new StageBevTranAccCharacterController(m_TranXiangzi, false,
                                        StageBevTranAccCharacterController.MoveType.Positive,
                                        StageBevTranAccCharacterController.TranType.Pos,
                                        kickSpeed,
                                        StageBevTranTwoPoint.CalculaterMoveSp(kickSpeed, Vector3.zero, m_BoxBeKickTime, 100f) * 100f,
                                        Vector3.zero, Vector3.zero);
                }
            }
            if (m_BevAccBox != null)
            {
                if (m_BevAccBox.Update())
                {
                    // The kick ends once the box velocity no longer points along the kick
                    // direction (dot product zero or below). This is checked only on frames where
                    // the mover's Update returns true. StateKickEnd then lets Excute accept a new
                    // activation.
                    if (Vector3.Dot(m_BevAccBox.GetPosSpeed(), GetDirectionFromInput(m_CodeA)) <= 0)
                    {
                        m_BevAccBox = null;

                        m_State = StateKickEnd;
                        StageExParam.ExParam(OnKickEnd);
                    }
                }
            }
        }
    }

    private void MoveToPoint()
    {
        // Requires an entry at m_CurPointIndex. Only world position and rotation are copied; the
        // parent is left unchanged.
        Player.Instance.GetTrans().position = m_TranPoints[m_CurPointIndex].position;
        Player.Instance.GetTrans().rotation = m_TranPoints[m_CurPointIndex].rotation;
    }

    /// <summary>
    /// Registered with MFSToQTE on hook and on kick, so damage to the player during either becomes
    /// a break command.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }

    /// <summary>
    /// Called by the act-key helper and by To: bo true hooks, false unhooks.
    /// </summary>
    private void CallButtonHook(KeyCode key, bool bo)
    {
        if (bo)
        {
            if (m_State == StateActive ||
                m_State == StateUnhook)
            {
                // The hook happens only if MFSToQTE succeeds; otherwise the state stays Active or
                // Unhook and nothing fires.
                if (StageRoleCtl.MFSToQTE(null, OnHurt))
                {
                    m_RoleParent = Player.Instance.GetTrans().parent;
                    // Snaps the player onto the stand point for the side CheckCollide found.
                    MoveToPoint();

                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
                    m_State = StateHook;

                    StageExParam.ExParam(OnHook);

                    // The prompt is hidden while attached and shown again on unhook.
                    m_BevUi.Show(StageBevUIToggle.ColorType.None);
                }
            }
        }
        else
        {
            // Unhooking is ignored during a Down state and during a kick.
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp)
            {
                m_BevUi.Show(StageBevUIToggle.ColorType.Default);

                m_State = StateUnhook;

                StageRoleCtl.QTEToMFS();

                StageExParam.ExParam(OnUnhook);
            }
        }
    }

    /// <summary>
    /// Sets both push movers to MoveType.NONE; a null mover is skipped.
    /// </summary>
    private void ResetVel()
    {
        if (m_BevBy != null)
            m_BevBy.ChangeBev(StageBevTranByCharacterController.MoveType.NONE);
        if (m_BevByPlayer != null)
            m_BevByPlayer.ChangeBev(StageBevTranByCharacterController.MoveType.NONE);
    }

    /// <summary>
    /// A press is accepted only from StateHook or an Up state, so one key at a time can push. Each
    /// branch starts the looping push sound, plays that direction's push animation, and replaces
    /// both movers with the velocity GetDirectionFromInput(key) * m_Speed.
    /// </summary>
    private void CallButtonDown(KeyCode code)
    {
        if (code == m_CodeA)
        {
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp)
            {
                m_State = StateADown;
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_FORWARD);
                // Halts the previous movers before they are replaced.
                ResetVel();

                m_BevBy = new StageBevTranByCharacterController(m_TranXiangzi, false,
                                                        StageBevTranByCharacterController.MoveType.Positive,
                                                        StageBevTranByCharacterController.TranType.Pos,
                                                        GetDirectionFromInput(m_CodeA) * m_Speed, Vector3.zero);
                m_BevByPlayer = new StageBevTranByCharacterController(Player.Instance.roleGameObject.RoleController, false,
                                        StageBevTranByCharacterController.MoveType.Positive,
                                        StageBevTranByCharacterController.TranType.Pos,
                                        GetDirectionFromInput(m_CodeA) * m_Speed, Vector3.zero);

                StageExParam.ExParam(OnADown);
            }
        }

        if (code == m_CodeB)
        {
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp)
            {
                m_State = StateBDown;
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_RIGHT);
                ResetVel();

                m_BevBy = new StageBevTranByCharacterController(m_TranXiangzi, false,
                                                                StageBevTranByCharacterController.MoveType.Positive,
                                                                StageBevTranByCharacterController.TranType.Pos,
                                                                GetDirectionFromInput(m_CodeB) * m_Speed, Vector3.zero);
                m_BevByPlayer = new StageBevTranByCharacterController(Player.Instance.roleGameObject.RoleController, false,
                                                        StageBevTranByCharacterController.MoveType.Positive,
                                                        StageBevTranByCharacterController.TranType.Pos,
                                                        GetDirectionFromInput(m_CodeB) * m_Speed, Vector3.zero);

                StageExParam.ExParam(OnBDown);
            }
        }

        if (code == m_CodeC)
        {
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp)
            {
                m_State = StateCDown;
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_BACK);
                ResetVel();

                m_BevBy = new StageBevTranByCharacterController(m_TranXiangzi, false,
                                                                StageBevTranByCharacterController.MoveType.Positive,
                                                                StageBevTranByCharacterController.TranType.Pos,
                                                                GetDirectionFromInput(m_CodeC) * m_Speed, Vector3.zero);
                m_BevByPlayer = new StageBevTranByCharacterController(Player.Instance.roleGameObject.RoleController, false,
                                                        StageBevTranByCharacterController.MoveType.Positive,
                                                        StageBevTranByCharacterController.TranType.Pos,
                                                        GetDirectionFromInput(m_CodeC) * m_Speed, Vector3.zero);

                StageExParam.ExParam(OnCDown);
            }
        }

        if (code == m_CodeD)
        {
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp)
            {
                m_State = StateDDown;
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_LEFT);
                ResetVel();

                m_BevBy = new StageBevTranByCharacterController(m_TranXiangzi, false,
                                                                StageBevTranByCharacterController.MoveType.Positive,
                                                                StageBevTranByCharacterController.TranType.Pos,
                                                                GetDirectionFromInput(m_CodeD) * m_Speed, Vector3.zero);
                m_BevByPlayer = new StageBevTranByCharacterController(Player.Instance.roleGameObject.RoleController, false,
                                                        StageBevTranByCharacterController.MoveType.Positive,
                                                        StageBevTranByCharacterController.TranType.Pos,
                                                        GetDirectionFromInput(m_CodeD) * m_Speed, Vector3.zero);

                StageExParam.ExParam(OnDDown);
            }
        }

        // Kick is allowed from StateHook, any Up state, and StateADown only.
        if (code == m_CodeKick)
        {
            if (m_State == StateHook ||
                m_State == StateAUp || m_State == StateBUp ||
                m_State == StateCUp || m_State == StateDUp ||
                m_State == StateADown)
            {
                // From StateADown this first fires OnAUp, then OnUnhook with QTEToMFS, before the
                // kick takes the role again with MFSToQTE below and fires OnKick.
                To(StateBreak);
                m_BevUi.Show(StageBevUIToggle.ColorType.None);

                m_State = StateKick;

                StageRoleCtl.MFSToQTE(null, OnHurt);

                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_CHEST, WrapMode.ClampForever);
                m_BevKickAnim = new StageBevRoleAnim(Player.Instance, ACTION_INDEX.AN_CHEST, StageBevRoleAnim.BevType.Start,
                                        WrapMode.Once, 1.0f);

                // Starts the m_KickTime countdown that Update waits on before launching the box.
                m_BevKickAfterAWhile = new StageBevAfterAWhile(m_KickTime, null, StageBevAfterAWhile.BevType.Start);

                m_BevAudioKick.ChangeBev(StageBevAudioAttach.BevType.Play);

                StageExParam.ExParam(OnKick);
            }
        }
    }

    /// <summary>
    /// Each branch acts only when its key matches the current Down state, so releasing a key that
    /// is not pushing does nothing. It stops the push sound, returns to the standing push animation
    /// and halts the movers.
    /// </summary>
    private void CallButtonUp(KeyCode code)
    {
        if (code == m_CodeA && m_State == StateADown)
        {
            m_State = StateAUp;
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
            ResetVel();

            StageExParam.ExParam(OnAUp);
        }

        if (code == m_CodeB && m_State == StateBDown)
        {
            m_State = StateBUp;
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
            ResetVel();

            StageExParam.ExParam(OnBUp);
        }

        if (code == m_CodeC && m_State == StateCDown)
        {
            m_State = StateCUp;
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
            ResetVel();

            StageExParam.ExParam(OnCUp);
        }

        if (code == m_CodeD && m_State == StateDDown)
        {
            m_State = StateDUp;
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
            ResetVel();

            StageExParam.ExParam(OnDUp);
        }
    }

    /// <summary>
    /// Builds the input and audio helpers. Excute uses m_BevButtonHook directly, so this must run
    /// before the first activation; calling it again replaces the helpers.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_BevButtonHook = new StageBevButtonToggle(m_CodeAct, CallButtonHook, null);

        m_BevButtonA = new StageBevButtonUpdown(m_CodeA, CallButtonDown, CallButtonUp);
        m_BevButtonB = new StageBevButtonUpdown(m_CodeB, CallButtonDown, CallButtonUp);
        m_BevButtonC = new StageBevButtonUpdown(m_CodeC, CallButtonDown, CallButtonUp);
        m_BevButtonD = new StageBevButtonUpdown(m_CodeD, CallButtonDown, CallButtonUp);

        // The kick helper shares CallButtonDown and CallButtonUp; with the default keys its
        // release matches no branch in CallButtonUp.
        m_BevButtonKick = new StageBevButtonUpdown(m_CodeKick, CallButtonDown, CallButtonUp);

        // The push sound loops and is started and stopped by direction presses and releases. The
        // kick sound plays once. Both are attached to the box.
        m_BevAudioPush = new StageBevAudioAttach(new StageBevAudioAttach.tagStageAudio(){
            m_Loop = true, m_SoundId = m_AudioPushIDA, m_Target = m_TranXiangzi.transform
        });
        m_BevAudioKick = new StageBevAudioAttach(new StageBevAudioAttach.tagStageAudio()
        {
            m_Loop = false,
            m_SoundId = m_AudioKickIDA,
            m_Target = m_TranXiangzi.transform
        });
    }

    /// <summary>
    /// Maps a key to a world axis based on the side the player stands on: A points from that side
    /// across the box, C is its opposite, and B and D are the crosswise axes. Side 0 (player along
    /// the box's forward ray) maps A to back, and side 1 (right ray) maps A to left.
    /// </summary>
    public Vector3 GetDirectionFromInput(KeyCode code)
    {
        if (m_CurPointIndex == 0)
        {
            if (code == m_CodeA)
            {
                return Vector3.back;
            }
            if (code == m_CodeB)
            {
                return Vector3.left;
            }
            if (code == m_CodeC)
            {
                return Vector3.forward;
            }
            if (code == m_CodeD)
            {
                return Vector3.right;
            }
        }
        if (m_CurPointIndex == 1)
        {
            if (code == m_CodeA)
            {
                return Vector3.left;
            }
            if (code == m_CodeB)
            {
                return Vector3.forward;
            }
            if (code == m_CodeC)
            {
                return Vector3.right;
            }
            if (code == m_CodeD)
            {
                return Vector3.back;
            }
        }
        if (m_CurPointIndex == 2)
        {
            if (code == m_CodeA)
            {
                return Vector3.forward;
            }
            if (code == m_CodeB)
            {
                return Vector3.right;
            }
            if (code == m_CodeC)
            {
                return Vector3.back;
            }
            if (code == m_CodeD)
            {
                return Vector3.left;
            }
        }
        if (m_CurPointIndex == 3)
        {
            if (code == m_CodeA)
            {
                return Vector3.right;
            }
            if (code == m_CodeB)
            {
                return Vector3.back;
            }
            if (code == m_CodeC)
            {
                return Vector3.left;
            }
            if (code == m_CodeD)
            {
                return Vector3.forward;
            }
        }
        // Fallback for any key other than A to D, such as the kick key, or for a side index
        // outside 0 to 3.
        return Vector3.forward;
    }
}
