/*
 * Serializable record of one widget action parameter value, keyed by scene and handle.
 */
using System;
using UnityEngine;

[Serializable]
public class WidgetActionFrame
{
    public string SceneName;
    public int HandleID;
    public int ParameterPos;
    public object ParValue;
}
