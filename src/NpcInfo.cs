/*
 * One row of the NPC table: the RoleStaticInfo values plus the head picture of its dialogue.
 */
public class NpcInfo : RoleStaticInfo
{
	public string HeadPicPath = string.Empty;

	public NpcInfo()
	{
	}

	public NpcInfo(NpcInfo other) : base(other)
	{
		if (other != null)
			HeadPicPath = other.HeadPicPath;
	}
}
