/*
 * Makes a fresh Action for an action type number (the type column of conf/DataFile/ActionTable,
 * the type set on SGMonoAction and StageDoAction). Unknown types give null.
 *   0  ActorAction      acts on a scene object (no behaviour of its own)
 *   1  GUIAction        acts on a UI entity (no behaviour of its own)
 *   2  ActionRunScript  runs a numbered scene script (ScriptDataManager.RunScript)
 */
public class CActionFactory
{
    public const int ACTOR = 0;
    public const int GUI = 1;
    public const int RUN_SCRIPT = 2;

    public Action Create(int type)
    {
        switch (type)
        {
            case ACTOR:
                return new ActorAction();
            case GUI:
                return new GUIAction();
            case RUN_SCRIPT:
                return new ActionRunScript();
        }
        return null;
    }
}
