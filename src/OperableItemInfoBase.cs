/*
 * Base for config rows, holding optional pairs of script ID and parameter, where -1 marks unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperableItemInfoBase
{
	public List<ExcuteScript> _ExcuteScripts;

	public class ExcuteScript
	{
		public int ScriptID = -1;
		public int DefultPar = -1;
	}
}
