/*
 * The saved settings of one channel mapping: its description, its channel filter, a queue of bibs
 * to use next, and the contest and timing point to push to. Only the contest id and timing point
 * name raise change notifications.
 */
using evdaro.Wpf;
using System;

namespace PelvaNorExchange.ImpulsesPush;

[Serializable]
public class ImpulsesPushMappingSettings : NotifyPropertyChanged
{
    public string Description { get; set; }
    /// <summary>
    /// The default "*" makes a new mapping accept impulses on every channel.
    /// </summary>
    public string Channels { get; set; } = "*";
    /// <summary>
    /// A space- or comma-separated list; OnImpulse takes and removes its first token each time an
    /// impulse arrives.
    /// </summary>
    public string NextBibsOverride { get; set; } = "";

    private int? pelvaNorsContestId;

    public int? PelvaNorContestId
    {
        get => pelvaNorsContestId;
        set
        {
            pelvaNorsContestId = value;
            OnPropertyChanged(nameof(PelvaNorContestId));
        }
    }

    private string pelvaNorTimingPointName;

    public string PelvaNorTimingPointName
    {
        get => pelvaNorTimingPointName;
        set
        {
            pelvaNorTimingPointName = value;
            OnPropertyChanged(nameof(PelvaNorTimingPointName));
        }
    }
}
