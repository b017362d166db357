/// <summary>
/// Menu tags numbered from 0; save slots take 6 to 10, load slots 11 to 15.
/// </summary>
public enum SystemTag
{
	NONE = 0,
	SAVE = 1,
	LOAD = 2,
	RES,
	SOUND,
	EXIT,
	SAVE_CHILD_AUTO,
	SAVE_CHILD_ONE,
	SAVE_CHILD_TWO,
	SAVE_CHILD_THREE,
	SAVE_CHILD_FOUR,
	LOAD_CHILD_AUTO,
	LOAD_CHILD_ONE,
	LOAD_CHILD_TWO,
	LOAD_CHILD_THREE,
	LOAD_CHILD_FOUR,
	
}
