/*
 * Base spawn behaviour: it reads no data, clones into a fresh plain instance and needs no
 * resources. The factory builds the concrete spawn behaviour for a type, or null for any type it
 * does not list.
 */
using System.Collections.Generic;
using System;
public class RoleBornBev : RoleBev, IDataReader
{
    public RoleBornBev()
    { }
    public RoleBornBev(RoleBornBev clone)
    {

    }
    public virtual void ReadData(string[] str, ref int index)
    { }

    public virtual RoleBornBev Clone()
    {
        return new RoleBornBev(this);
    }

    public virtual KeyValuePair<string, Type>[] GetRes()
    {
        // Null means there are no resources to load; subclasses return their own list.
        return null;
    }
}

public class RoleBornBevFactory
{
    public static RoleBornBev CreatRoleBornBev(BORN_BEV_TYPE type)
    {
        RoleBornBev ret = null;
        switch (type)
        {
            case BORN_BEV_TYPE.ANIMATION:
                ret = new RoleAnimationBorn();
                break;
            case BORN_BEV_TYPE.JUMP:
                ret = new RoleJumpBorn();
                break;
            case BORN_BEV_TYPE.BREAK_DISTANCE:
                ret = new RoleBreakBornDistance();
                break;
        }

        return ret;
    }
}
