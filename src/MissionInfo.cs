/*
 * One mission of the role data's mission table: its id and name.
 */
public class MissionInfo
{
    public int ID;
    public string Name = string.Empty;
}
