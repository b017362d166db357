/// <summary>
/// Menu message callback that carries pointer info, an item index, a menu name and untyped data.
/// </summary>
public delegate void OnMenuMsgDelegate(POINTER_INFO pt, int index, string menuname, object data);
