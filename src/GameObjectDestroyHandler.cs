/// <summary>
/// Event handler signature that passes the sender and a GameObjectDestroyArgs payload.
/// </summary>
public delegate void GameObjectDestroyHandler(object sender, GameObjectDestroyArgs e);
