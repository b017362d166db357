/*
 * Holds fixed integer IDs for jump start and jump end sounds.
 */
using UnityEngine;
using UnityUtility;

public class PlayerOtherData
{
    public const int i_jumpStartFootSound = 200059;
    public const int i_jumpStartFlySound = 177;
    public const int i_jumpEndFootSound = 182;


}
