/*
 * Holds per-player data fields, plus the right-hand bone name and static spawn and revive
 * positions and rotations. The positions and rotations are zero until assigned and are shared by
 * every instance.
 */
using UnityEngine;
using UnityUtility;

public class PlayerInfo
{
	//新手引导初始位置
	public static Vector3 PLAYER_POSITION = Vector3.zero;
    //死亡后的复活位置
    public static Vector3 PLAYER_REVIVE_POSITION = Vector3.zero;
    //初始朝向
    public static Vector3 PLAYER_ROTATION = Vector3.zero;
    //死亡后的复活朝向
    public static Vector3 PLAYER_REVIVE_ROTATION = Vector3.zero;
    //右手骨骼名称
    public static string RIGHT_HAND = "Bip01 R Hand";

    public int id;
    public string name;
    public string headPath;
    //资源路径
    public string resourcePath;
    //奔跑速度
    public float runSpeed;
    //武器ID
    public int weaponId;
}
