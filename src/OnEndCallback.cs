/// <summary>
/// Parameterless void callback, the same shape as the non-generic Callback.
/// </summary>
public delegate void OnEndCallback();
