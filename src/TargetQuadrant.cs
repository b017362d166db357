/// <summary>
/// Quadrants one to four, then the four adjacent pairs, then NONE at 8.
/// </summary>
public enum TargetQuadrant
{
    FIRST = 0,
    SECOND ,
    THIRD,
    FORTH,
    FIRST_SECOND,
    SECOND_THIRD,
    THIRD_FORTH,
    FORTH_FIRST,
    NONE
}
