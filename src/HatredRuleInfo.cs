/*
 * Plain data holder for a hatred rule: an id and a list of entries, each giving the rule
 * direction, a role type and a starting hatred value.
 */
using System.Collections.Generic;

public class HatredRuleInfo
{
    public enum HatredRuleType
    {
        IN_OTHER_LIST = 0,            //自己属于另一方
        OTHER_IN_MYLIST = 1,          //另一方属于自己
    }

    public class singleInfo
    {
        public HatredRuleType HatRlType;
        public int roleType;
        public float initValue;

        public void Print()
        {
            Logger.Log( "HatredInfo:" + HatRlType + "," + roleType + "," + initValue );
        }
    }

    public int ID;

    public List<singleInfo> infoList = new List<singleInfo>();
    
}
