/*
 * Wrap mode for UI 3D animations: play once (0) or loop (1).
 */
using UnityEngine;
using BevAI;

/// <summary>
/// UI下的3d 展示动画部分的数据
/// </summary>
public enum eWrapMode
{
    ONCE,
    LOOP,
}
