/*
 * Event args carrying the FightInfo of a hurt event; the constructor fixes it.
 */
using System;

public class RoleHurtArgs : EventArgs
{
    // 构造函数
    public RoleHurtArgs(FightInfo info)
    {
        Info = info;
    }

    // 受伤信息
    public FightInfo Info
    {
        get;
        private set;
    }
}
