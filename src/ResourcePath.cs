/*
 * Where the game's resources come from. IS_PUBLISH is true for a packed player build, where
 * resources are loaded asynchronously and role animations are loaded clip by clip; this build
 * loads everything straight from Assets/Resources, as the editor does.
 */
public class ResourcePath
{
    public static bool IS_PUBLISH = false;
}
