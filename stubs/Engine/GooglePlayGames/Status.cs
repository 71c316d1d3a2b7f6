// Stand-in for Google Play Games' Status (Com.Google.Android.Gms.Common.Api): the outcome of a
// call, plain.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
