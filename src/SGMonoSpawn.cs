/*
 * Spawn point settings: monster ID, hatred rule ID and AI ID.
 */
using UnityEngine;

[AddComponentMenu("关卡/机关/刷怪点")]
public class SGMonoSpawn : StageGateMonoBase
{
    public int monsterID;

    public int hatredRuleID;
    public int aiID;
}
