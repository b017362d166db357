/*
 * Progress bar direction, with horizontal as 0 and vertical as 1.
 */
using UnityEngine;

public enum orientation
{
    HORIZONTAL,
    VERTICAL

}
