// Stand-in for the sprite UI kit's EZInputDelegate: the handler a control calls with each pointer event.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
