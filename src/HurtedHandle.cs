/// <summary>
/// Event handler signature that receives the sender and a HurtedArgs payload.
/// </summary>
public delegate void HurtedHandle(object sender, HurtedArgs e);
