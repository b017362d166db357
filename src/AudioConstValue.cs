/// <summary>
/// Sound table ids (conf/SoundTable) of the sounds that code plays by name: the jump's take-off,
/// its time in the air and its landing.
/// </summary>
public enum AudioConstValue
{
	Jump_Up = 1101,
	Jump_Air = 1102,
	Jump_Down = 1103,
}
