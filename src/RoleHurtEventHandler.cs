/// <summary>
/// Event handler signature that passes the sender and a RoleHurtArgs payload.
/// </summary>
public delegate void RoleHurtEventHandler(object sender, RoleHurtArgs e);
