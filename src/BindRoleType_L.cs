/// <summary>
/// How one role is bound to another (BindRoleInfo.type): Carry only pins the bound role to the
/// binder; Control also hands the player's input to the binder.
/// </summary>
public enum BindRoleType_L
{
    Carry,
    Control
}
