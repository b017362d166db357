/// <summary>
/// Colour states of the stage key-prompt toggle button (the prefab EZGUI/QuickTimeButton/...):
/// the first three match StageBevUIToggle.ColorType, NoColor is the plain unlit state.
/// </summary>
public enum U2FUishaderType
{
    Yellow = 0,
    White = 1,
    Red = 2,
    NoColor = 3
}
