/// <summary>
/// Constants shared by the control states: an input time and a debug switch.
/// </summary>
public class ControlStateConfig
{
    public const float INPUT_TIME = 1.0f;
    public const bool MFS_DEBUG = true;


}
