/// <summary>
/// The kinds of a cut-scene frame (MovieContent), as the 16-bit type tag before each frame's data:
/// a simple frame (MovieSample) or one with all parts (MovieComplex).
/// </summary>
public enum MovieFrameType
{
	MFT_NONE = 0,
	MFT_SAMPLE = 1,
	MFT_COMPLEX = 2,
}
