/*
 * Wraps UnityEngine.Input so every query passes through one static switch. While enableInput is
 * false, key queries return false and axis queries return 0, so input can be muted without
 * changing callers. The F key serves as the shared action key for the Mutual queries. All members
 * are static, so no instance is needed.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    /// <summary>
    /// 作为通用消息键（例如发送网络消息的时候统一使用此键）
    /// </summary>
    public const KeyCode MUTUAL_KEY = KeyCode.F;
    /// <summary>
    /// 是否允许输入操作。默认允许
    /// </summary>
    public static bool enableInput = true;
    /// <summary>
    /// 当前键是否有在按下中
    /// </summary>
    public static bool GetKey(KeyCode code)
    {
        return enableInput ? Input.GetKey(code) : false;
    }
    /// <summary>
    /// 当前键是否有向下动作
    /// </summary>
    public static bool GetKeyDown(KeyCode code)
    {
        return enableInput ? Input.GetKeyDown(code) : false;
    }
    /// <summary>
    /// 当前键是否有向下动作，使用字符串查询。
    /// 使用此方法请在Input Manager中设定好按键的代号
    /// </summary>
    public static bool GetKeyDown(string key)
    {
        // The string must be a key name that Input.GetKeyDown accepts; Unity throws for an unknown
        // name.
        return enableInput ? Input.GetKeyDown(key) : false;
    }
    /// <summary>
    /// 当前通用键是否有向下动作
    /// </summary>
    /// <returns></returns>
    public static bool GetMutualKeyDown()
    {
        return enableInput ? Input.GetKeyDown(MUTUAL_KEY) : false;
    }
    /// <summary>
    /// 当前通用键是否按住中
    /// </summary>
    public static bool GetMutualKey()
    {
        return enableInput ? Input.GetKey(MUTUAL_KEY) : false;
    }
    /// <summary>
    /// 当前通用键是否道间回弹动作
    /// </summary>
    public static bool GetMutualKeyUp()
    {
        return enableInput ? Input.GetKeyUp(MUTUAL_KEY) : false;
    }
    /// <summary>
    /// 获取默认的水平轴输入值 
    /// </summary>
    public static float GetHorizontal()
    {
        // GetAxisRaw skips smoothing; for keyboard input it gives exactly -1, 0 or 1.
        return enableInput ? Input.GetAxisRaw("Horizontal") : 0f;
    }
    /// <summary>
    /// 获取默认的垂直轴输入值
    /// </summary>
    public static float GetVertical()
    {
        return enableInput ? Input.GetAxisRaw("Vertical") : 0f;
    }
}
