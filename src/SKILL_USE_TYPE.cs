public enum SKILL_USE_TYPE
{
	ONCE,
	LOOP,
	COMBO
}
