/// <summary>
/// Event handler signature that receives a sender object and HitEventArgs describing a hit.
/// </summary>
public delegate void ColliderCheckHandle(object sender, HitEventArgs e);
