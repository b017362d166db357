/*
 * Converts an object's state to and from a list of DataField entries.
 */
using System.Collections.Generic;

public interface ISaveLoad
{
	List<DataField> Save();

	void Load(List<DataField> str);
}
