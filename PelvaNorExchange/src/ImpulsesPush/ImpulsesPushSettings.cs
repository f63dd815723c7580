/*
 * Global options for pushing impulses, plus the saved list of timing ports, each with its own
 * mappings.
 */
using evdaro.Wpf;

namespace PelvaNorExchange.ImpulsesPush;

[Serializable]
public class ImpulsesPushSettings : NotifyPropertyChanged
{
    public bool AutoPushImpulses { get; set; }
    public bool DeleteDuplicatesWhenPushingImpulses { get; set; }
    /// <summary>
    /// This defaults to on, so impulses without a bib become markers unless the option is switched
    /// off.
    /// </summary>
    public bool SendImpulsesWithNoBibAsMarker { get; set; } = true;
    public List<ImpulsesPushTimingSettings> Timings { get; set; } = new();
}
