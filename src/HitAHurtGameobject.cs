/// <summary>
/// Callback that receives the hurt target, the HarmMonoBase involved and the HitEventArgs for the
/// hit.
/// </summary>
public delegate void HitAHurtGameobject(HurtGameObject hurtGO, HarmMonoBase harmMono, HitEventArgs e);
