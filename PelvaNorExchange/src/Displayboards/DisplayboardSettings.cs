/*
 * Provides the abstract settings base shared by every kind of displayboard, plus an abstract
 * template base with a notifying Description. Most setters store the value and call
 * OnPropertyChanged so bound views refresh. The gap-leader setters and the template Description
 * return early when the value is unchanged. The Seconds properties expose a TimeSpan as whole
 * seconds, and the summary strings join several settings into one line of text. Derived settings
 * types override the virtual Base template getters, which return null here.
 */
using evdaro.Wpf;

namespace PelvaNorExchange.Displayboards
{
    /// <summary>
    /// The board collection builds a board for each instance by checking for
    /// FdsMledDisplayboardSettings, AlgeDlineDisplayboardSettings, ScreensDisplayboardSettings or
    /// CustomDisplayboardSettings, so a new subtype also needs a branch there.
    /// </summary>
    [Serializable]
    public abstract class DisplayboardSettings : NotifyPropertyChanged
    {
        /// <summary>
        /// Has no initializer, so it starts as null, unlike the three timing-point name fields
        /// below, which start empty.
        /// </summary>
        private string _description;

        private string _pelvaNorStartFieldName = "";

        private string _pelvaNorAnnoucementTimingPointName = "";

        private string _pelvaNorTimingPointName = "";

        private DisplayboardModes _mode;

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public DisplayboardModes Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        public string PassingsSummaryString
        {
            // With PelvaNorTimingPointName "Finish" and the default block times, this reads
            // "Finish, 5s/3s".
            get => $"{PelvaNorTimingPointName}, {PassingBlockTimeSeconds}s/{MultiplePassingBlockTimeSeconds}s";
        }

        public string TimeTrialSummaryString
        {
            // Start field, announcement point and timing point, for example "A, Pre -> Finish";
            // empty names leave only the separators.
            get => $"{PelvaNorStartFieldName}, {PelvaNorAnnoucementTimingPointName} -> {PelvaNorTimingPointName}";
        }

        public string LapCounterSummaryString
        {
            // A null Laps or TotalLaps formats as empty text, so the result can read just the mode
            // followed by ": /".
            get => $"{LapCounterMode}: {Laps}/{TotalLaps}";
        }

        public string Text { get; set; }

        public DateTime? ReferenceTime
        {
            get => _referenceTime;
            set
            {
                _referenceTime = value;
                OnPropertyChanged(nameof(ReferenceTime));
            }
        }

        public string PelvaNorStartFieldName
        {
            get => _pelvaNorStartFieldName;
            set
            {
                _pelvaNorStartFieldName = value;
                OnPropertyChanged(nameof(PelvaNorStartFieldName));
            }
        }

        public string PelvaNorAnnoucementTimingPointName
        {
            get => _pelvaNorAnnoucementTimingPointName;
            set
            {
                _pelvaNorAnnoucementTimingPointName = value;
                OnPropertyChanged(nameof(PelvaNorAnnoucementTimingPointName));
            }
        }

        public string PelvaNorTimingPointName
        {
            get => _pelvaNorTimingPointName;
            set
            {
                _pelvaNorTimingPointName = value;
                OnPropertyChanged(nameof(PelvaNorTimingPointName));
            }
        }

        /// <summary>
        /// Backing field for ReferenceTime, declared after the property.
        /// </summary>
        private DateTime? _referenceTime;

        public TimeSpan? PelvaNorAnnouncementTimeout
        {
            get => _pelvaNorAnnouncementTimeout;
            set
            {
                _pelvaNorAnnouncementTimeout = value;
                OnPropertyChanged(nameof(PelvaNorAnnouncementTimeout));
            }
        }

        private TimeSpan? _pelvaNorAnnouncementTimeout;

        public TimeSpan PassingBlockTime { get; set; } = TimeSpan.FromSeconds(5);

        public int PassingBlockTimeSeconds
        {
            // The cast truncates, so 2.7 seconds reads as 2; the setter stores whole seconds only.
            get => (int)PassingBlockTime.TotalSeconds;
            set => PassingBlockTime = TimeSpan.FromSeconds(value);
        }

        public TimeSpan MultiplePassingBlockTime { get; set; } = TimeSpan.FromSeconds(3);

        public int MultiplePassingBlockTimeSeconds
        {
            // Same truncation as PassingBlockTimeSeconds, applied to the 3-second default.
            get => (int)MultiplePassingBlockTime.TotalSeconds;
            set => MultiplePassingBlockTime = TimeSpan.FromSeconds(value);
        }

        public DateTime? GapLeaderTimeOfDay
        {
            get => _gapLeaderTimeOfDay;
            set
            {
                // Nullable equality treats two nulls as equal, so clearing an already cleared
                // value raises no notification.
                if (value == _gapLeaderTimeOfDay)
                    return;

                _gapLeaderTimeOfDay = value;
                OnPropertyChanged(nameof(GapLeaderTimeOfDay));
            }
        }

        private DateTime? _gapLeaderTimeOfDay;

        public string PelvaNorGapLeaderTimeOfDayField { get; set; } = "";

        public TimeSpan? GapLeaderRuntime
        {
            get => _gapLeaderRuntime;
            set
            {
                // Same early return as GapLeaderTimeOfDay, here for the runtime value.
                if (value == _gapLeaderRuntime)
                    return;

                _gapLeaderRuntime = value;
                OnPropertyChanged(nameof(GapLeaderRuntime));
            }
        }

        private TimeSpan? _gapLeaderRuntime;

        public string PelvaNorGapLeaderRuntimeField { get; set; } = "";

        public bool TakeLeaderTimeFromPelvaNorField { get; set; }

        /// <summary>
        /// The defaults are Runtime after a countdown, Countdown before the runtime, and Runtime
        /// between passings.
        /// </summary>
        public DisplayboardModes AfterCountdown { get; set; } = DisplayboardModes.Runtime;

        public DisplayboardModes BeforeRuntime { get; set; } = DisplayboardModes.Countdown;

        public DisplayboardModes BetweenPassings { get; set; } = DisplayboardModes.Runtime;

        public int ScrollingPassingsPassingsPanelCount { get; set; } = 6;

        public int ScrollingPassingsPassingsIndex
        {
            get => _scrollingPassingsPassingsIndex;
            set
            {
                _scrollingPassingsPassingsIndex = value;
                OnPropertyChanged(nameof(ScrollingPassingsPassingsIndex));
            }
        }

        public TimeSpan ScrollingPassingsBlockTime { get; set; } = TimeSpan.FromSeconds(5);

        public int ScrollingPassingsBlockTimeSeconds
        {
            // Truncates to whole seconds like the other Seconds wrappers.
            get => (int)ScrollingPassingsBlockTime.TotalSeconds;
            set => ScrollingPassingsBlockTime = TimeSpan.FromSeconds(value);
        }

        public string ScrollPassingsPelvaNorList { get; set; } = "FinishersList";

        private int _scrollingPassingsPassingsIndex;

        public int? Laps
        {
            get => _laps;
            set
            {
                _laps = value;
                OnPropertyChanged(nameof(Laps));
                // The lap summary text is built from Laps, so its notification is raised here as
                // well.
                OnPropertyChanged(nameof(LapCounterSummaryString));
            }
        }

        private int? _laps;

        public int? TotalLaps { get; set; }

        public LapCounterModes LapCounterMode { get; set; }

        /// <summary>
        /// These are get-only and have no initializer, so they return null unless a derived
        /// settings class overrides them.
        /// </summary>
        public virtual DisplayboardTemplate BaseClearTemplate { get; }

        public virtual DisplayboardTemplate BaseTextTemplate { get; }

        public virtual DisplayboardTemplate BaseClockTemplate { get; }

        public virtual DisplayboardTemplate BaseRuntimeTemplate { get; }

        public virtual DisplayboardTemplate BaseCountdownTemplate { get; }

        public virtual DisplayboardTemplate BasePassingTemplate { get; }

        public virtual DisplayboardTemplate BaseAnnouncementTemplate { get; }

        public virtual DisplayboardTemplate BaseScrollingPassingsTemplate { get; }

        public virtual DisplayboardTemplate BaseLapCounterTemplate { get; }
    }

    /// <summary>
    /// Abstract base for board templates that only carries a Description; its setter skips the
    /// notification when the text is unchanged.
    /// </summary>
    [Serializable]
    public abstract class DisplayboardTemplate : NotifyPropertyChanged
    {
        private string _description;

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description)
                    return;

                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
    }
}
