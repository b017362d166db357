/// <summary>
/// Event handler signature that passes the sender and a RoleDeadArgs payload.
/// </summary>
public delegate void RoleDeadEventHandler(object sender, RoleDeadArgs e);
