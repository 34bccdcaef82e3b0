/// <summary>
/// The statistics that could not be posted wait in GlobalUtils.GetStatisticsToSendLatterOnPath().
/// </summary>
public class WebServerStatsUPLOAD_UNPOSTED_STATISTICS
{
	/// <summary>
	/// Set when a statistic is added to that file.
	/// </summary>
	public static bool hasUnpostedData = false;
}
