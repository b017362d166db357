/*
 * Defines stage gate action kinds, handler signatures for gate trigger and trigger-key events, and
 * child config categories numbered 0 to 3.
 */
using UnityEngine;

public enum StageGateType
{
	MOVE,
	ANIMATION,
	CHANGE_SCENE,
	PLAY_MOVIE,
	ACTIVE_OBSTACLE,
	EFFECT,
	MONSTER_SPAWN,
	ROTATE,
	ROLE_JUMP,
	MAX,
	NONE,
}

public delegate void StageTriggerEventHandler( object sender,StageGateTriggerArgs e );
public delegate void StageTriggerKeyEventHandler( object sender,StageTriggerKeyArgs e );


public enum StuffCfgType
{
	SFCHILD_CT_UNKNOWN = 0,
	SFCHILD_CT_WARE = 1,
	SFCHILD_CT_PLT = 2,
	SFCHILD_CT_AML = 3
}
