/*
 * Contract for objects that are saved and loaded through CSerializer or parsed from text lines at
 * a ref index, then updated, cleared and destroyed.
 */
using UnityUtility;

public interface IMovieBase
{
	void Write(CSerializer cs);

	void Read(CSerializer cs);

	void TextRead(System.Collections.Generic.List<string> infoList, ref int index);

	void Clear();

	bool Update();

	void Destroy();
}
