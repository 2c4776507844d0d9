/// <summary>
/// Ad network settings. The zone ids are placeholders, to be replaced by the ids the AdColony
/// dashboard issues for this app.
/// </summary>
public static class AdsConfigs
{
	public static string[] AdColonyZonalIDs = { "YOUR_ADCOLONY_AS_ZONE_ID", "YOUR_ADCOLONY_FS_ZONE_ID", "YOUR_ADCOLONY_CANDY_ZONE_ID" };
}
