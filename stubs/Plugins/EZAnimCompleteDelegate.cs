// Stand-in for the sprite UI kit's EZAnimCompleteDelegate: called when an EZAnimation starts (if given) and ends.
public delegate void EZAnimCompleteDelegate(EZAnimation anim);
