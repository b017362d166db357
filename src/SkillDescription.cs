/*
 * What the skill book shows of one skill: its id, name, mana cost, what it needs (the skill it
 * grows from), its description and the video that demonstrates it.
 */
public class SkillDescription
{
	public int id;
	public string skillName;
	public float cost;
	public string needDes;
	public string skillDes;
	public string videoFile;

	public SkillDescription(int id, string skillName, float cost, string needDes, string skillDes, string videoFile)
	{
		this.id = id;
		this.skillName = skillName;
		this.cost = cost;
		this.needDes = needDes;
		this.skillDes = skillDes;
		this.videoFile = videoFile;
	}
}
