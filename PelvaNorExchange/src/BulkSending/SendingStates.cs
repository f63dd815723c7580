namespace PelvaNorExchange.BulkSending;

/// <summary>
/// Where one sending item stands; None means not sent yet.
/// </summary>
public enum SendingStates
{
    None,
    Sending,
    Success,
    Error
}
