/*
 * The game's own object layers: PIECE holds the broken pieces of a shattered body, which only
 * collide with the ground.
 */
public enum LAYER
{
	PIECE = 12,
}
