/// <summary>
/// Item owner kinds: ITO_NOOWNER is 0, ITO_HEROFOLDER is 1 and ITO_SHOP is 2.
/// </summary>
public enum ItemOwner
{
	ITO_NOOWNER,
	ITO_HEROFOLDER,
	ITO_SHOP
}
