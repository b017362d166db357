/*
 * Creates lights or adds Light components to existing objects, and records each one in a static
 * list. OpenAllLight and CloseAllLight switch the GameObjects of every recorded light on or off
 * together. Lights made any other way are not affected.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightManager
{
    /// <summary>
    /// 存放Light相关信息
    /// </summary>
    static List<Light> lList = new List<Light>();
    /// <summary>
    /// 打开灯
    /// </summary>
    public static void OpenAllLight()
    {
        foreach (Light l in lList)
        {
            // A destroyed light tests false and is skipped, but it stays in the list.
            if (l)
            {
                // This activates the whole GameObject, so its other components switch on too, not
                // only the light.
                l.gameObject.active = true;
            }
        }
    }
    /// <summary>
    /// 关闭灯
    /// </summary>
    public static void CloseAllLight()
    {
        foreach (Light l in lList)
        {
            if (l)
            {
                l.gameObject.active = false;
            }
        }
    }
    /// <summary>
    /// 创建灯
    /// </summary>
    public static Light CreateLight(LightType lightType)
    {
        Light l;
        switch (lightType)
        {
            case LightType.Area:
                l = new GameObject("Area Light").AddComponent<Light>();
                break;
            case LightType.Directional:
                l = new GameObject("Directional light").AddComponent<Light>();
                break;
            case LightType.Point:
                l = new GameObject("Point light").AddComponent<Light>();
                break;
            case LightType.Spot:
                l = new GameObject("Spotlight").AddComponent<Light>();
                break;
            default:
                l = new GameObject("Directional light").AddComponent<Light>();
                break;
        }
        l.type = lightType;
        // Registering the light here is what lets OpenAllLight and CloseAllLight reach it.
        lList.Add(l);
        return l;
    }
    /// <summary>
    /// 设置灯的相关属性
    /// </summary>
    public static void SetLight(Light l, Color color, float intensity, int mask)
    {
        l.color = color;
        l.intensity = intensity;
        // The mask is a layer bitmask; for example, 1 << 5 lights only objects on layer 5.
        l.cullingMask = mask;
    }
   /// <summary>
    /// 给相应的transform挂灯组件
   /// </summary>
   /// <param name="lightType">灯的类型</param>
   /// <param name="tf">挂灯的目标属性</param>
   /// <returns></returns>
    public static Light AddLightComponent(LightType lightType, Transform tf)
    {
        // Adds the light to the given object instead of a new one, and registers it in the same
        // list as created lights.
        Light l = tf.gameObject.AddComponent<Light>();
        l.type = lightType;
        lList.Add(l);
        return l;
    }
}
