/// <summary>
/// Where the widget ("fantasy world") configuration lives under Resources conf/: the widget type
/// list (FantasyTypes) and the widget table (FantasyAssist.ExecuteInfos).
/// </summary>
public class FantasyConfig
{
	public static string typeloadpath = "FantasyWorld/Config/";
	public static string widgetTable = "FantasyWorld/Config/WidgetTable";
}
