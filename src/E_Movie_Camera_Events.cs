/// <summary>
/// The kinds of a cut-scene camera action (MovieCamera), as the 16-bit type tag before each
/// action's data.
/// </summary>
public enum E_Movie_Camera_Events
{
	NONE = 0,
	MOVE = 1,
	ROTATE = 2,
	FILEDVIEW = 3,
	MOVEEX = 4,
}
