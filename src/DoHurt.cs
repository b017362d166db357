/// <summary>
/// Callback that takes a FightInfo and the HurtGameObject it applies to, and returns nothing.
/// </summary>
public delegate void DoHurt(FightInfo hurtInfo, HurtGameObject hurtTarget);
