namespace PelvaNorExchange.Views
{
    /// <summary>
    /// The keyboard commands of <see cref="KeyboardBindings"/>; each name is a binding's key and,
    /// as Commands_&lt;name&gt;, its text in Strings.
    /// </summary>
    public enum Commands
    {
        LapUp,
        LapDown,
        Lap,
        SetGapReferenceTime,
        ClearGapReferenceTime,
        SetRuntimeCountdownReferenceTime,
        ClearRuntimeCountdownReferenceTime,
    }
}
