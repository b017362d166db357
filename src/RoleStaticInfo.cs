/*
 * The table data shared by the kinds of role (monsters, NPCs): id, name, model and the movement
 * and AI values the behaviour nodes read.
 */
public class RoleStaticInfo
{
	public int ID;
	public string Name = string.Empty;
	public int ModelID;
	public float walkSpeed = 3f;
	public float runSpeed = 6f;
	public float ViewRange = 15f;
	public float prepareDis = 2f;
	public int bevNodeType = -1;
	public bool LateralMove = false;

	public RoleStaticInfo()
	{
	}

	public RoleStaticInfo(RoleStaticInfo other)
	{
		if (other == null)
			return;
		ID = other.ID;
		Name = other.Name;
		ModelID = other.ModelID;
		walkSpeed = other.walkSpeed;
		runSpeed = other.runSpeed;
		ViewRange = other.ViewRange;
		prepareDis = other.prepareDis;
		bevNodeType = other.bevNodeType;
		LateralMove = other.LateralMove;
	}

	/// <summary>
	/// Whether the role may step sideways (the AI's left/right moves).
	/// </summary>
	public bool GetLateralMove()
	{
		return LateralMove;
	}
}
