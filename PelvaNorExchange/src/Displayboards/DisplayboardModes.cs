namespace PelvaNorExchange.Displayboards;

/// <summary>
/// What a board shows; Displayboard.SendMode draws each one.
/// </summary>
public enum DisplayboardModes
{
    Clear,
    Clock,
    Text,
    Countdown,
    Runtime,
    Passings,
    Timetrial,
    ScrollingPassings,
    LapCounter,
}

/// <summary>
/// Which way a lap step counts the laps (KeyboardBindings).
/// </summary>
public enum LapCounterModes
{
    Up,
    Down,
}

/// <summary>
/// A value a template shows, with its display string.
/// </summary>
public interface ITemplateValue
{
    string ValueString { get; set; }
}

/// <summary>
/// A template value that is a time span (countdown, runtime).
/// </summary>
public interface ITimeSpan
{
    TimeSpan Value { get; set; }
}
