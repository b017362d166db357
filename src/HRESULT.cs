/// <summary>
/// Int status codes: E_OK is 1, E_FAIL is 0, and the other error codes are negative.
/// </summary>
public struct HRESULT
{
	public const int E_UNKNOWN = -1;

	public const int E_FAIL = 0;

	public const int E_OK = 1;

	public const int E_OUTOFMEMORY = -2;

	public const int E_PARAMETER_ERROR = -3;
}
