/// <summary>
/// Event handler signature that passes the sender and a QTEEventArgs payload.
/// </summary>
public delegate void QTEEventHandler(object sender, QTEEventArgs e);
