/*
 * Invokes optional Callback delegates with zero, one or two arguments, and does nothing when the
 * delegate is null instead of throwing.
 */
using UnityEngine;

// 消息处理工具
public class EventUtility
{
    // 这里有timer这个消息处理的参数是可能为空的，所以要区分
    public static void SafeDo(Callback thisevent)
    {
        if (thisevent != null)
            thisevent();
    }

    public static void SafeDo<T>(Callback<T> thisevent, T t)
    {
        if (thisevent != null)
            thisevent(t);
    }

    public static void SafeDo<T1, T2>(Callback<T1, T2> thisevent, T1 t1, T2 t2)
    {
        if (thisevent != null)
            thisevent(t1, t2);
    }
}
