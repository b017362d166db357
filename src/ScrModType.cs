/// <summary>
/// Script modules that AI nodes (BevNodeExcuteScript, whose ModelID must be one of these) and stage
/// triggers (StageTriggerScripter) run through GameData.Instance.ScrMan.Exec(module, data...).
/// </summary>
public enum ScrModType
{
    SMT_None = 0,
    /// <summary>
    /// Turns a help entry on: data is the help id (the help module, CMD_FUNCTION_128.CF_HelpEvent).
    /// </summary>
    SMT_HelpEnable = 44,
    /// <summary>
    /// Shows a position marker: data is the marker id, then the x, y, z of the role.
    /// </summary>
    SMT_GPS = 39
}
