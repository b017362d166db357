/// <summary>
/// 技能资源使用规则
/// </summary>
public enum SkillUselRule
{
	/// <summary>
	/// 可使用
	/// </summary>
	Init,
	/// <summary>
	/// 冷却中
	/// </summary>
	CD,
	/// <summary>
	/// 距离问题
	/// </summary>
	Dist
}
