/// <summary>
/// Kinds of per-role information that can be displayed, numbered from zero.
/// </summary>
public enum ShowRoleInfoType
{
	HatredInfo,				//仇恨信息
	HpReduceInfo,		//血量减少信息
	AIInfo,				//AI行为信息(文本显示)
	FSMState,			//状态机信息
	Retinue,          //从属
	EnableOperbale,//可操控
	ShowViewRange,	//视野范围
}
