/*
 * Watches for a monster through a repeating delayed check. When TimerMan has no "Stage" event,
 * Excute schedules a "Time" callback on this component after _delTime and dispatches OnBegin;
 * otherwise it returns false. Time looks up monster _monsterID. If found, it dispatches
 * OnFinished; otherwise it schedules again and re-dispatches OnBegin.
 */
using UnityEngine;


public class StageWatchTarget : StageState
{
    public int _monsterID;
    public float _delTime;
    public StageGateTriggerArgsCombine[] OnFinished;
    public StageGateTriggerArgsCombine[] OnBegin;
    bool _bTime;
    public StageWatchTarget()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;
        if (!FantasyAssist.Instance.TimerMan.IsEvent("Stage"))
        {
            _bTime = false;
            FantasyAssist.Instance.TimerMan.AddDelayFantasyTimeEventEx(_delTime, "Stage", this, "Time");
            StageExParam.ExParam(OnBegin);
            return true;
        }
        return false;

    }

    public void Time()
    {

        Role role = SceneManager.RoleMan.GetMonster(ROLE_TYPE.RT_MONSTER, _monsterID);
        if (role != null)
        {
            ExFinished();
        }
        else
        {
            // OnBegin bundles fire again on every retry, not just the first.
            FantasyAssist.Instance.TimerMan.AddDelayFantasyTimeEventEx(_delTime, "Stage", this, "Time");
            StageExParam.ExParam(OnBegin);
        }

    }


    void ExFinished()
    {
        StageExParam.ExParam(OnFinished);
    }

    void Update()
    {

    }

}
