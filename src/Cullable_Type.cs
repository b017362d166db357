/*
 * How ObjectsManager culls a registered object: Near objects are never culled, Far objects are
 * disabled a while after the player has left their range.
 */
public enum Cullable_Type
{
    Near = 0,
    Far = 1,
}
