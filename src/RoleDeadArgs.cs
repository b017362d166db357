/*
 * Event args naming the dead Role; the constructor sets it once, and it is read-only afterwards.
 */
using System;

public class RoleDeadArgs : EventArgs
{
    // 构造函数
    public RoleDeadArgs(Role role)
    {
        DeadRole = role;
    }

    // 角色死亡的目标
    public Role DeadRole
    {
        get;
        private set;
    }
}
