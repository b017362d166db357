/// <summary>
/// Reads fields from a string array starting at index; because index is passed by ref, the
/// implementer can move it past the entries it consumed.
/// </summary>
public interface IDataReader
{
	void ReadData(string[] str, ref int index);
}
