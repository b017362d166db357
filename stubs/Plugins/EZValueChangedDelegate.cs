// Stand-in for the sprite UI kit's EZValueChangedDelegate: the handler a control calls when its value changes or it is clicked.
public delegate void EZValueChangedDelegate(IUIObject obj);
