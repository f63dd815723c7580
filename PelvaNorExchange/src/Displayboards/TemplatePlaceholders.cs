/*
 * Gives the names that a display board's values go to templates under, in three groups:
 * placeholders for the template parser, variables for the Scriban context, and names both use.
 * Several names repeat the same string across groups (Clock, Runtime, RunningTime, Countdown,
 * GapLeaderRuntime), so a template reads one name however it is rendered. Changing only one
 * constant of such a pair makes the two differ.
 */
namespace PelvaNorExchange.Displayboards;

/// <summary>
/// The names a board's values go under: as "{Name}" placeholders of the template parser and as
/// variables of the Scriban context. The default templates read them by these names.
/// </summary>
public static class TemplatePlaceholders
{
    // parser placeholders ("{Clock}", "{Runtime}", ...)
    public const string Clock = "Clock";
    public const string LineN = "Line";
    public const string Countdown = "Countdown";
    public const string CountdownTimeOfDayStageOne = "CountdownStageOne";
    public const string Runtime = "Runtime";
    public const string GapLeaderRuntime = "GapLeaderRuntime";
    public const string PassingsBib = "Bib";
    public const string PassingsNAME = "Name";
    public const string RunningTimeToTimetrialStart = "RunningTime";

    // Scriban variables ("{{ Clock }}", "{{ Runtime }}", ...)
    public const string ClockDateTimeNow = "Clock";
    public const string Text = "TextLines";
    public const string CountdownTimeOfDay = "CountdownTimeOfDay";
    public const string CountdownSet = "CountdownSet";
    /// <summary>
    /// Holds "Countdown", the same string as the parser's Countdown placeholder, not
    /// "CountdownStageOne".
    /// </summary>
    public const string CountdownTimeOfDayStageOneValue = "Countdown";
    public const string CountdownTimeOfDayStageOneActive = "CountdownActive";
    public const string RuntimeTimeOfDay = "Runtime";
    public const string RuntimeSet = "RuntimeSet";
    public const string GapLeaderSet = "GapLeaderSet";
    public const string GapLeaderRunning = "GapLeaderRunning";
    public const string GapLeaderRuntimeValueSet = "GapLeaderRuntimeValueSet";
    /// <summary>
    /// Holds "RunningTime", as RunningTimeToTimetrialStart does.
    /// </summary>
    public const string ShowPelvaNorRunningTime = "RunningTime";
    public const string ShowPelvaNorStartTuple = "StartTime";
    public const string ScrollingPassingsLeaderPassing = "ScrollingPassingsLeaderPassing";
    public const string ScrollingPassingsPassingsRequestList = "ScrollingPassings";
    public const string ScrollingPassingsPassingsCounter = "ScrollingPassingsIndex";
    public const string LapCounterLaps = "Laps";
    public const string LapCounterLapsForRun = "TotalLaps";
    public const string LapCounterMode = "LapCounterMode";

    // both
    public const string GapLeaderTimeOfDay = "GapLeaderTimeOfDay";
    /// <summary>
    /// Shares "GapLeaderRuntime" with the parser constant of that name, while GapLeaderRuntimeValue
    /// is a separate variable.
    /// </summary>
    public const string GapLeaderRuntimeTimeOfDay = "GapLeaderRuntime";
    public const string GapLeaderRuntimeValue = "GapLeaderRuntimeValue";
}
