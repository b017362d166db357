/*
 * Hurt event args made of a read-only FightInfo plus public fields that listeners can change. The
 * three flags start false and hurtedObject starts null.
 */
using System;

public class HurtedArgs : EventArgs
{
    // 构造函数
    public HurtedArgs(FightInfo info)
    {
        Info = info;
        this.isWuDi = false;
        this.isBaTi = false;
        this.calculatedHarm = false;
        this.hurtedObject = null;
    }

    // 受伤信息
    public FightInfo Info
    {
        get;
        private set;
    }

    // 用于角色的霸体与无敌
    public Boolean isWuDi;
    public Boolean isBaTi;
    // 用于玩家受击的触发器的伤害计算
    public Boolean calculatedHarm;

    public System.Object hurtedObject;

}
