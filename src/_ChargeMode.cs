/// <summary>
/// Four charge modes, Once as 0 through PingPong as 3.
/// </summary>
public enum _ChargeMode
{
    Once,
    Clamp,
    Loop,
    PingPong
}
