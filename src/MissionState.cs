/// <summary>
/// Seven mission states numbered 0 to 6; MS_Completed is 0 and so is the default value.
/// </summary>
public enum MissionState
{
	MS_Completed,
	MS_UnAccept,
	MS_UnAccept_Canot,
	MS_Doing,
	MS_Doing_Cmp,
	MS_Didnot_failed,
	MS_None,
}
