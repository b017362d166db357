/*
 * Line orientation mode: by node (0) or by tangent (1).
 */
using UnityEngine;


public enum eOrientationMode
{
    NODE,
    TANGENT,
    NODE_ORIENTATION = NODE,
}
