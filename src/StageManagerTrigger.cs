/// <summary>
/// Holds the one StageState that currently owns a shared trigger slot: Opp-mode triggers claim it
/// only while it is empty, test ownership by reference and release it by setting null.
/// </summary>
public class StageManagerTrigger : Singleton<StageManagerTrigger>
{
    public enum TriggerVieType
    {
        Opp,
        Normal,
        Group,
    }

    public StageState m_CurTrigger = null;

    public bool IsEmpty()
    {
        return m_CurTrigger == null;
    }

    public void SetTrigger(StageState tran)
    {
        m_CurTrigger = tran;
    }

    public StageState GetTrigger()
    {
        return m_CurTrigger;
    }

    public bool IsTrigger(StageState tran)
    {
        return tran == m_CurTrigger;
    }
}
