namespace Com.Google.Android.Gms.Common.Api {
  /// <summary>
  /// Every result exposes its outcome through getStatus.
  /// </summary>
  public interface Result {
    /// <summary>
    /// Retrieve the Status object for the result.
    /// </summary>
    /// <returns>the Status object for the result.</returns>
    Status getStatus();
  }
}
