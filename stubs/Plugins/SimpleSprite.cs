// Stand-in for the sprite UI kit's SimpleSprite: a plain sprite (everything it does is in SpriteRoot).
public class SimpleSprite : SpriteRoot
{
}
