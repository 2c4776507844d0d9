/// <summary>
/// Ad network settings. The zone ids are placeholders, to be replaced by the ids the AdColony
/// dashboard issues for this app.
/// </summary>
public static class AdsConfigs
{
	public static string[] AdColonyZonalIDs = { "zone-0", "zone-1" };
}
