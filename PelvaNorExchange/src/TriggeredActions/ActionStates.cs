namespace PelvaNorExchange.TriggeredActions;

/// <summary>
/// Where one run of a triggered action stands.
/// </summary>
public enum ActionStates
{
    Deferred,
    Waiting,
    Pending,
    Processing,
    Success,
    Error,
    TriggerConditionsDoNotMatch
}
