/// <summary>
/// Shared request fields; HttpUtilsRequest extends it with response handling.
/// </summary>
public abstract class Request
{
    public string Method;
    public string Uri;
    public string Data;
    public int Attempts;
}
