// Stand-in for the Play services Java bridge type Status (Com.Google.Android.Gms.Common.Api), which the project's
// own Connections.cs names as the return of Result.getStatus(); nothing reads it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
