/*
 * The QTE module of a role: whether the role can be taken into a quick-time event now and which
 * QTE it is in.
 */
public class ModQTEProperty : Module
{
	public bool CanQTE = true;
	public int CurQTEID = 0;

	public ModQTEProperty(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_QTE;
	}

	public override void Reset()
	{
		CurQTEID = 0;
		CanQTE = true;
	}
}
