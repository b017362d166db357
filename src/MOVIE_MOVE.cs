/// <summary>
/// The kinds of a cut-scene role move step (MoviePlayerMove), as the 16-bit type tag before each
/// step's data.
/// </summary>
public enum MOVIE_MOVE
{
	MM_NONE = 0,
	MM_MOVE = 1,
	MM_FLY = 2,
	MM_JUMP = 3,
	MM_RUN = 4,
	MM_FLY_EX = 5,
	MM_TRANSMIT = 6,
}
