/*
 * Empty subclass of StageGateMonoBase that serves as the base for disappear gates.
 */
using UnityEngine;

public class SGMonoDisAppear : StageGateMonoBase
{
}
