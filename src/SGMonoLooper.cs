/*
 * Base for looping gates; holds the event action ids that subclasses fire.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoLooper : StageGateMonoBase
{
	protected List<int> m_lstActions = new List<int>();
}
