/*
 * One chapter of the story as the mission page shows it: its number, name, description and the
 * picture path.
 */
public class ChapterInfo
{
	public int chapterType;
	public string chapterName;
	public string missionDescribe;
	public string missionPicPath;
}
