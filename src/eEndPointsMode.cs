/*
 * End-point handling for interpolation: AUTO, AUTOCLOSED or EXPLICIT, numbered 0 to 2.
 */
using UnityEngine;

public enum eEndPointsMode
{
    AUTO,
    AUTOCLOSED,
    EXPLICIT,
}
