/// <summary>
/// Two values, with SwordFormation at 0 and Amount at 1 in declared order.
/// </summary>
public enum RolePartType
{
	SwordFormation,
	Amount
}
