// Stand-in for Google Play services' Status (Com.Google.Android.Gms.Common.Api), the result status that the
// game's GooglePlayGmsInterfaces.cs names as the return type of Result.getStatus(). Nothing else uses it.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}
