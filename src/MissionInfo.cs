/*
 * One mission of the role data's mission table: its id, name and kind (main or branch line), the
 * text of its aim and of what it asks for, and the path of its big picture (the mission screen).
 */
public class MissionInfo
{
    public int ID;
    public string Name = string.Empty;
    public MissionType Type = MissionType.Main;
    public string AimDescribe = string.Empty;
    public string AimRequire = string.Empty;
    public string PicBigPath = string.Empty;
}
