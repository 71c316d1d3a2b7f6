using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api {
  /// <summary>
  /// Only types implementing Result can be delivered to onResult.
  /// </summary>
  public interface ResultCallback<R> where R : Result {
    /// <summary>
    /// Called when a result is available.
    /// </summary>
    void onResult(R arg_Result_1);
  }
}
