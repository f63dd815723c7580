namespace PelvaNorExchange.Models;

/// <summary>
/// How a photofinish result or a raw time of the service stands against the other side.
/// </summary>
public enum ResultState
{
    Unknown,
    Synced,
    TimeDiffers,
    BibNotOnOtherSide,
    MultipleResultsSameBib,
    ZeroTime
}
