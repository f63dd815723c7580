/*
 * Drives one display board from a background loop that wakes every 100 ms, or sooner when a
 * passing arrives, and renders the mode chosen in the settings. Incoming passings enter through
 * AddPassing. It may copy leader times from passing fields into the settings, then queues the
 * passing in Passings or NextForPassings on the WPF dispatcher thread. On each tick SendMode
 * refreshes the template placeholders and the Scriban context. It then empties those queues under
 * block times, or falls back to a configured mode when nothing is waiting. Subclasses supply the
 * port, settings, parser and the concrete Send methods that write to the board.
 */
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.Wpf;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using PelvaNorExchange.Templates.Variables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PelvaNorExchange.Displayboards
{
    public abstract partial class Displayboard : NotifyPropertyChanged, IScriptingContainer
    {
        public abstract evdaro.Communication.Communication BasePort { get; }
        /// <summary>
        /// Read again on every loop pass, so a change to Mode or to any time setting takes effect
        /// within about 100 ms.
        /// </summary>
        public abstract DisplayboardSettings BaseSettings { get; }

        /// <summary>
        /// Athletes reported at the announcement timing point. The head entry is not removed when
        /// it is shown. It stays until the same bib passes the main timing point or the
        /// announcement timeout drops it.
        /// </summary>
        public ObservableCollection<PelvaNorPassing> NextForPassings { get; set; } =
            new ObservableCollection<PelvaNorPassing>();

        /// <summary>
        /// Queue of passings at the main timing point. The loop removes the head only once the
        /// current block time has elapsed.
        /// </summary>
        public ObservableCollection<PelvaNorPassing> Passings { get; set; } =
            new ObservableCollection<PelvaNorPassing>();

        public ScribanContext ScribanContext { get; set; }
        /// <summary>
        /// One slot per panel position, filled by UpdateScrollingPassings. Unfilled positions hold
        /// null, and ResetScrollingPassings rebuilds it with ScrollingPassingsPassingsPanelCount
        /// nulls.
        /// </summary>
        public List<ExpandoObject> ScrollingPassings { get; set; } = new List<ExpandoObject>();
        public ExpandoObject ScrollingPassingsLeaderPassing { get; set; }

        internal abstract PelvaNorTemplateParser templateParser { get; set; }

        private Task task;
        /// <summary>
        /// Starts signalled, so the first WaitOne returns at once. The receive methods Set it to
        /// wake the loop before the 100 ms timeout.
        /// </summary>
        private AutoResetEvent passingSendMessageDone = new AutoResetEvent(true);

        /// <summary>
        /// The passing shown most recently. It is redrawn while its block time runs, and also while
        /// BetweenPassings names the current mode.
        /// </summary>
        private PelvaNorPassing lastPassing;
        /// <summary>
        /// Time of the last scroll step; null means the next call scrolls immediately.
        /// </summary>
        private DateTime? lastSentAt;

        /// <summary>
        /// List size seen on the previous scroll update; a smaller size than this triggers a full
        /// reset.
        /// </summary>
        private int lastCount;
        /// <summary>
        /// Number of panel positions filled so far, from 0 up to the panel count.
        /// </summary>
        private int index;
        private string preview;

        /// <summary>
        /// MinValue makes the elapsed time huge, so the first passing is never held back by a block
        /// time.
        /// </summary>
        private DateTime lastPassingAt = DateTime.MinValue;
        protected DateTime _lastSentAt = DateTime.MinValue;

        internal readonly Displayboards Displayboards;

        public Displayboard(Displayboards displayboards)
        {
            // The context is created with this board as its container before any update can run,
            // because UpdateScriptingContext and Add write into it.
            ScribanContext = new ScribanContext(this);

            Displayboards = displayboards;
        }

        public void Start()
        {
            // The loop runs on a thread-pool task, so the Send methods it reaches directly run off
            // the UI thread.
            task = new Task(RunContent);
            task.Start();
        }

        private void RunContent()
        {
            while (true)
            {
                // The wait result is ignored: a signal and a timeout both lead to one render pass.
                passingSendMessageDone.WaitOne(TimeSpan.FromMilliseconds(100));

                // A null Application.Current is the only exit from the loop.
                if (Application.Current == null)
                    return;

                // Mode is read fresh on each pass, so SetMode needs no extra signal to switch the
                // board.
                SendMode(BaseSettings.Mode);
            }
        }

        // extrafields: PelvaNorGapLeaderRuntimeField, PelvaNorGapLeaderTimeOfDayField
        internal virtual void AddTemplateFields(List<string> list)
        {
            // Each non-empty leader template adds the single field name extracted from it. It is
            // virtual so subclasses can append their own fields.
            if (!string.IsNullOrEmpty(BaseSettings.PelvaNorGapLeaderTimeOfDayField))
            {
                list.Add(PelvaNorTemplateParser.GetSingleFieldFromTemplate(
                    BaseSettings.PelvaNorGapLeaderTimeOfDayField));
            }

            if (!string.IsNullOrEmpty(BaseSettings.PelvaNorGapLeaderRuntimeField))
            {
                list.Add(PelvaNorTemplateParser.GetSingleFieldFromTemplate(
                    BaseSettings.PelvaNorGapLeaderRuntimeField));
            }
        }

        /// <summary>
        /// Entry point for every passing. The leader times are copied before dispatching by mode,
        /// so the next context update already uses this passing's values.
        /// </summary>
        internal void AddPassing(PelvaNorPassing passing)
        {
            if (BaseSettings.TakeLeaderTimeFromPelvaNorField)
            {
                var rrRuntimeField =
                    PelvaNorTemplateParser.GetSingleFieldFromTemplate(
                        BaseSettings.PelvaNorGapLeaderRuntimeField);

                // If the template yields no field name, the setting keeps its previous value.
                if (!string.IsNullOrEmpty(rrRuntimeField))
                {
                    var RrRuntime = passing.GetDateTimeOffset(rrRuntimeField, null);
                    // Only the time of day is kept. For example, an offset of 00:12:34 on any date
                    // becomes a TimeSpan of 00:12:34, and a null lookup clears the setting.
                    BaseSettings.GapLeaderRuntime = RrRuntime?.TimeOfDay;
                }

                var rrTODField =
                    PelvaNorTemplateParser.GetSingleFieldFromTemplate(
                        BaseSettings.PelvaNorGapLeaderTimeOfDayField);

                if (!string.IsNullOrEmpty(rrTODField))
                {
                    var rrTod = passing.GetDateTimeOffset(rrTODField, null);
                    // The offset is dropped and the local DateTime kept, because
                    // UpdateScriptingContext compares it with DateTime.Now.
                    BaseSettings.GapLeaderTimeOfDay = rrTod?.DateTime;
                }
            }

            switch (BaseSettings.Mode)
            {
                case DisplayboardModes.Passings:
                    PassingsRecieved(passing);
                    break;

                case DisplayboardModes.Timetrial:
                    TimetrialRecieved(passing);
                    break;

                // In all other modes the passing is neither queued nor signalled.
                default:
                    break;
            }
        }

        private void SendMode(DisplayboardModes mode)
        {
            // The context is refreshed before every mode, so clock, countdown and runtime values
            // match this tick. Fallback calls from the Passings, Timetrial, Countdown and Runtime
            // branches refresh it again.
            UpdateScriptingContext();

            switch (mode)
            {
                case DisplayboardModes.Clear:
                    OnSendClearMode();
                    break;

                case DisplayboardModes.Clock:
                    OnSendClockMode();
                    break;

                case DisplayboardModes.Text:
                    OnSendTextMode();
                    break;

                case DisplayboardModes.Countdown:
                    SendPreCountdown();
                    break;

                case DisplayboardModes.Runtime:
                    SendPreRuntime();
                    break;

                case DisplayboardModes.Passings:
                    SendPassings();
                    break;

                case DisplayboardModes.Timetrial:
                    SendTimetrial();
                    break;

                case DisplayboardModes.ScrollingPassings:
                    OnSendScrollingPassingsMode();
                    break;

                case DisplayboardModes.LapCounter:
                    OnSendLapCounterMode();
                    break;

                default:
                    break;
            }
        }

        // PASSINGS
        // - each new passing is shown as long as the first one
        // - no passing is shown as long as the first one
        // - rather the next passing is taken if available, otherwise the mode BetweenPassings is set next
        private void SendTimetrial()
        {
            // Runs on the UI thread because the receive methods also change Passings and
            // NextForPassings there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TimetrialSendNext();
            });
        }

        /// <summary>
        /// Block rule, for example with PassingBlockTime 5 s and MultiplePassingBlockTime 2 s. With
        /// another passing queued, the current athlete stays for 2 s; with none queued, for 5 s,
        /// after which BetweenPassings takes over.
        /// </summary>
        private void SendPassings()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                DateTime now = DateTime.Now;
                TimeSpan timeFromLastPassing = now.Subtract(lastPassingAt);

                var newPassing = Passings.FirstOrDefault();

                TimeSpan blockTime = BaseSettings.PassingBlockTime;
                if (newPassing != null)
                    blockTime = BaseSettings.MultiplePassingBlockTime;

                // Inside the block time the previous passing is redrawn on every tick.
                if (timeFromLastPassing <= blockTime)
                    SendPassing(lastPassing);
                else
                {
                    if (newPassing != null)
                    {
                        // The passing leaves the queue before rendering, so each one is shown as
                        // new only once. Its bib, name and every field become parser placeholders.
                        Passings.Remove(newPassing);
                        templateParser.SetPlaceholder(TemplatePlaceholders.PassingsBib, newPassing.Bib);
                        templateParser.SetPlaceholder(TemplatePlaceholders.PassingsNAME, newPassing.Name);

                        foreach (var item in newPassing.Fields)
                            templateParser.SetPlaceholder(item.Key, item.Value);

                        UpdateScriptingContext();

                        SendPassing(newPassing);

                        // The time is taken after sending, so the block time counts from when the
                        // board was written.
                        lastPassingAt = DateTime.Now;
                        lastPassing = newPassing;
                    }
                    else
                    {
                        // Staying in Passings keeps the last athlete shown. Any other mode is
                        // drawn in its place through SendMode.
                        if (BaseSettings.BetweenPassings == DisplayboardModes.Passings)
                        {
                            SendPassing(lastPassing);
                            return;
                        }

                        // SendMode refreshes the context and draws the fallback mode on this same
                        // UI-thread call.
                        SendMode(BaseSettings.BetweenPassings);
                    }
                }
            });
        }

        // SCROLLING PASSINGS
        // - take API list (only update if less passings than positions are available) :: M
        // - start at index 0
        // - if time between sending passings is as mentioned passed :: A
        //      - if panel is not full ::
        //          - set new item at end of list ::
        //          - shift all panel items one position up ::
        //      - if panel is full ::
        //          - shift API list pointer one position up :: B
        //      - replace all positions by API list items of pointers (takes A or B into account) :: C
        private void OnSendScrollingPassingsMode()
        {
            // The order matters: the slots are moved first, then the context refresh copies them
            // into the script values, then the board is drawn.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UpdateScrollingPassings();
                UpdateScriptingContext();
                SendScrollingPassing();
            });
        }

        /// <summary>
        /// Trace with panel 3, a list of 5 items and both indexes at 0. Steps 1 to 3 raise index to
        /// show p0, then p0–p1, then p0–p2. Steps 4 and 5 raise the list index to show p1–p3, then
        /// p2–p4. After that 5 &gt; 2+3 fails and the view stays.
        /// </summary>
        private void UpdateScrollingPassings()
        {
            DateTime now = DateTime.Now;

            var panelCount = BaseSettings.ScrollingPassingsPassingsPanelCount;

            // The list is found by name among the global lists in the app config. A missing list
            // or response resets everything.
            var list = (Application.Current as App).AppHelper.Config.Value.Converter.GlobalPelvaNorLists.FirstOrDefault(l => l.Name == BaseSettings.ScrollPassingsPelvaNorList);

            // M
            if (list?.Response?.List != null)
            {
                var passings = list.Response.List.ToList();

                // A shorter list, such as a replaced or cleared result, restarts scrolling from
                // the top.
                if (passings.Count < lastCount)
                    ResetScrollingPassings();

                lastCount = passings.Count;

                // The block time is in seconds and the comparison is strict. After a reset
                // lastSentAt is null, so the first step happens on the next call.
                if (!lastSentAt.HasValue || now.Subtract(lastSentAt.Value).TotalSeconds > BaseSettings.ScrollingPassingsBlockTimeSeconds)
                {
                    // enough time has passed
                    // A
                    if (index < panelCount)
                    {
                        // panel is not full yet
                        if (passings.Count > BaseSettings.ScrollingPassingsPassingsIndex + index) // only at the end if index out ouf bounds
                            index++; // move panel index
                    }
                    else
                    {
                        // A full panel scrolls only while an unseen item exists past the last
                        // shown one.
                        if (passings.Count > BaseSettings.ScrollingPassingsPassingsIndex + index)
                            // move API index
                            BaseSettings.ScrollingPassingsPassingsIndex++; // move API index
                    }

                    // take is lazy and is enumerated again for each slot. Slots past the end of
                    // take receive null from FirstOrDefault.
                    var take = passings.Skip(BaseSettings.ScrollingPassingsPassingsIndex).Take(index);

                    for (int i = 0; i < ScrollingPassings.Count; i++)
                        ScrollingPassings[i] = take.Skip(i).FirstOrDefault();

                    lastSentAt = now;
                }

                // The leader shows once the view has moved past the first panel-full. In the trace
                // above that starts at step 4, where 1+3 > 3 holds, and the leader is p0.
                if (BaseSettings.ScrollingPassingsPassingsIndex + index > panelCount)
                    ScrollingPassingsLeaderPassing = passings.FirstOrDefault();
                else
                    ScrollingPassingsLeaderPassing = null;
            }
            else
                ResetScrollingPassings();
        }

        /// <summary>
        /// Also clears the list index kept in the settings, so the next scroll starts at item 0
        /// with an empty panel.
        /// </summary>
        internal void ResetScrollingPassings()
        {
            index = 0;

            ScrollingPassings = new List<ExpandoObject>();

            for (var i = 0; i < BaseSettings.ScrollingPassingsPassingsPanelCount; i++)
                ScrollingPassings.Add(null);

            lastSentAt = null;
            BaseSettings.ScrollingPassingsPassingsIndex = 0;
            ScrollingPassingsLeaderPassing = null;
        }

        // Show the start list with the next passings
        // After one passing is shown, the next passing is shown

        // si300 AMB = 7s
        private void TimetrialRecieved(PelvaNorPassing passing)
        {
            // Passings without a timing point name are dropped before any queueing or signalling.
            if (passing.TimingPointName == null)
                return;

            // The announcement timing point feeds NextForPassings and the main timing point feeds
            // Passings. Both compare names case-insensitively with the invariant culture, and
            // either one wakes the loop.
            if (passing.TimingPointName.Equals(BaseSettings.PelvaNorAnnoucementTimingPointName, StringComparison.InvariantCultureIgnoreCase))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NextForPassings.Add(passing);
                });

                passingSendMessageDone.Set();
            }
            else if (passing.TimingPointName.Equals(BaseSettings.PelvaNorTimingPointName, StringComparison.InvariantCultureIgnoreCase))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Passings.Add(passing);
                    // Only the first pending announcement with the same bib is removed, so that
                    // athlete is no longer announced after finishing.
                    var found = NextForPassings.FirstOrDefault(p => p.Bib == passing.Bib);

                    if (found != null)
                        NextForPassings.Remove(found);
                });

                passingSendMessageDone.Set();
            }
        }

        private void PassingsRecieved(PelvaNorPassing passing)
        {
            // Only the main timing point counts here, compared case-insensitively with the current
            // culture.
            if (passing.TimingPointName == null || !passing.TimingPointName.Equals(BaseSettings.PelvaNorTimingPointName, StringComparison.CurrentCultureIgnoreCase))
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                Passings.Add(passing);
            });

            passingSendMessageDone.Set();
        }

        private void SendPreCountdown()
        {
            var now = DateTime.Now;

            // With no reference time, or before it, the countdown shows. For example, with
            // reference 10:00:00 and AfterCountdown set to Clock, the clock shows from
            // 10:00:00.001. Testing AfterCountdown against Countdown stops SendMode from calling
            // back into this same method.
            if (!BaseSettings.ReferenceTime.HasValue || now <= BaseSettings.ReferenceTime.Value
                || BaseSettings.AfterCountdown == DisplayboardModes.Countdown)
                SendCountdown();
            else
                SendMode(BaseSettings.AfterCountdown);
        }

        private void SendPreRuntime()
        {
            var now = DateTime.Now;

            // Mirror of SendPreCountdown: before the reference time the BeforeRuntime mode shows,
            // unless that mode is Runtime itself.
            if (!BaseSettings.ReferenceTime.HasValue || now >= BaseSettings.ReferenceTime
                || BaseSettings.BeforeRuntime == DisplayboardModes.Runtime)
                SendRuntime();
            else
                SendMode(BaseSettings.BeforeRuntime);
        }

        protected void OnSendClockMode()
        {
            // Reads its own clock value, separate from the one captured in UpdateScriptingContext
            // on the same tick.
            SendClock(DateTime.Now);
        }

        protected void OnSendClearMode()
        {
            SendClear();
        }
        protected void OnSendLapCounterMode()
        {
            SendLapCounter();
        }

        protected void OnSendTextMode()
        {
            // Passes the raw settings text; the context holds the split lines.
            SendText(BaseSettings.Text);
        }

        /// <summary>
        /// Subclasses implement the actual output. SendPassing, SendAnnouncement and
        /// SendScrollingPassing run inside Dispatcher.Invoke, and every other Send method runs on
        /// the loop task. SendPassing receives lastPassing, which is null until the first passing
        /// is shown.
        /// </summary>
        protected abstract void SendPassing(PelvaNorPassing passing);
        protected abstract void SendAnnouncement(PelvaNorPassing passing);
        protected abstract void SendScrollingPassing();
        protected abstract void SendCountdown();
        protected abstract void SendRuntime();
        protected abstract void SendClock(DateTime now);
        protected abstract void SendClear();
        protected abstract void SendLapCounter();
        protected abstract void SendText(string text);

        public string Preview
        {
            get { return preview; }
            set
            {
                // A null value is stored as an empty string, and a change notification is raised
                // on every set.
                preview = value ?? "";
                OnPropertyChanged(nameof(Preview));
            }
        }

        /// <summary>
        /// Each value is written twice, once as a parser placeholder and once into the Scriban
        /// context. When a value does not apply, the parser gets a zero value and the Scriban key
        /// is removed. A companion Set, Active or Running flag reports whether the value is
        /// present.
        /// </summary>
        public virtual void UpdateScriptingContext()
        {
            // Clock placeholders
            var clock = DateTime.Now;
            templateParser.SetPlaceholder(TemplatePlaceholders.Clock, new Clock { Value = clock, Now = clock });
            Add(TemplatePlaceholders.ClockDateTimeNow, clock);

            // Text placeholders
            var line = (BaseSettings.Text ?? "").Split(Environment.NewLine).ToList();

            // Only the first two lines get their own placeholders. For example, "A", "B", "C"
            // gives Line1 = A and Line2 = B, while Text holds all three lines.
            for (int i = 1; i <= 2; i++)
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.LineN + i, line.Skip(i - 1).FirstOrDefault() ?? "");
                Add(TemplatePlaceholders.LineN + i, line.Skip(i - 1).FirstOrDefault() ?? "");
            }

            Add(TemplatePlaceholders.Text, line);


            //countdown properties
            if (BaseSettings.ReferenceTime.HasValue)
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.Countdown,
                    new Countdown { Value = BaseSettings.ReferenceTime.Value.TimeOfDay }
                    );

                Add(TemplatePlaceholders.CountdownTimeOfDay, BaseSettings.ReferenceTime);
                Add(TemplatePlaceholders.CountdownSet, true);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.Countdown,
                    new Countdown { Value = TimeSpan.Zero }
                    );

                Remove(TemplatePlaceholders.CountdownTimeOfDay);
                Add(TemplatePlaceholders.CountdownSet, false);
            }

            //countdown time of day properties
            if (BaseSettings.ReferenceTime.HasValue && clock <= BaseSettings.ReferenceTime.Value)
            {
                // One second is added before subtracting. With reference 10:00:00 and clock
                // 09:59:58.4 the value is 00:00:02.6.
                var countdown = BaseSettings.ReferenceTime.Value.AddSeconds(1).Subtract(clock);

                templateParser.SetPlaceholder(TemplatePlaceholders.CountdownTimeOfDayStageOne,
                    new Countdown { Value = countdown }
                    );

                Add(TemplatePlaceholders.CountdownTimeOfDayStageOneValue, countdown);
                Add(TemplatePlaceholders.CountdownTimeOfDayStageOneActive, true);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.CountdownTimeOfDayStageOne,
                    new Countdown { Value = TimeSpan.Zero }
                    );

                Remove(TemplatePlaceholders.CountdownTimeOfDayStageOneValue);
                Add(TemplatePlaceholders.CountdownTimeOfDayStageOneActive, false);
            }

            //runtime properties
            if (BaseSettings.ReferenceTime.HasValue && clock >= BaseSettings.ReferenceTime)
            {
                // For example, clock 10:05:30 with reference 10:00:00 gives 00:05:30.
                var runtime = clock.Subtract(BaseSettings.ReferenceTime.Value);

                templateParser.SetPlaceholder(TemplatePlaceholders.Runtime,
                    new Runtime { Value = runtime }
                    );

                Add(TemplatePlaceholders.RuntimeTimeOfDay, runtime);
                Add(TemplatePlaceholders.RuntimeSet, true);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.Runtime,
                    new Runtime { Value = TimeSpan.Zero }
                    );

                Remove(TemplatePlaceholders.RuntimeTimeOfDay);
                Add(TemplatePlaceholders.RuntimeSet, false);
            }

            // Leader properties
            if (BaseSettings.GapLeaderTimeOfDay != null)
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.GapLeaderTimeOfDay,
                    new Runtime { Value = BaseSettings.GapLeaderTimeOfDay.Value.TimeOfDay }
                    );
                Add(TemplatePlaceholders.GapLeaderTimeOfDay, BaseSettings.GapLeaderTimeOfDay.Value);
                Add(TemplatePlaceholders.GapLeaderSet, true);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.GapLeaderTimeOfDay,
                    new Runtime { Value = TimeSpan.Zero }
                    );
                Remove(TemplatePlaceholders.GapLeaderTimeOfDay);
                Add(TemplatePlaceholders.GapLeaderSet, false);
            }

            // Leader properties
            if (BaseSettings.GapLeaderTimeOfDay != null && clock >= BaseSettings.GapLeaderTimeOfDay)
            {
                // Elapsed time since the leader's time of day, e.g. clock 10:20:00 and leader
                // 10:12:00 give 00:08:00.
                var runtime = clock.Subtract(BaseSettings.GapLeaderTimeOfDay.Value);

                templateParser.SetPlaceholder(TemplatePlaceholders.GapLeaderRuntime,
                    new Runtime { Value = runtime }
                    );

                Add(TemplatePlaceholders.GapLeaderRuntimeTimeOfDay, runtime);
                Add(TemplatePlaceholders.GapLeaderRunning, true);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.GapLeaderRuntimeTimeOfDay,
                    new Runtime { Value = TimeSpan.Zero }
                    );

                Remove(TemplatePlaceholders.GapLeaderRuntimeTimeOfDay);
                Add(TemplatePlaceholders.GapLeaderRunning, false);
            }

            // When the leader times come from UI settings rather than passing fields, the leader
            // runtime is derived here on every refresh. For example, leader 10:12:00 minus
            // reference 10:00:00 gives 00:12:00. A null on either side makes the comparison false,
            // which clears the runtime.
            if (!BaseSettings.TakeLeaderTimeFromPelvaNorField)
            {
                // Calculate GapLeaderRuntime if not set and taken from timetrial comp and set in ui
                if (BaseSettings.GapLeaderTimeOfDay > BaseSettings.ReferenceTime)
                {
                    BaseSettings.GapLeaderRuntime = BaseSettings.GapLeaderTimeOfDay.Value.TimeOfDay
                        .Subtract(BaseSettings.ReferenceTime.Value.TimeOfDay);
                }
                else
                {
                    BaseSettings.GapLeaderRuntime = null;
                }
            }

            if (BaseSettings.GapLeaderRuntime != null)
            {
                // set propertie when exist
                templateParser.SetPlaceholder(
                    TemplatePlaceholders.GapLeaderRuntimeValue,
                    new Runtime { Value = BaseSettings.GapLeaderRuntime.Value }
                    );

                Add(TemplatePlaceholders.GapLeaderRuntimeValue, BaseSettings.GapLeaderRuntime);
                Add(TemplatePlaceholders.GapLeaderRuntimeValueSet, true);
            }
            else
            {
                templateParser.SetPlaceholder(
                    TemplatePlaceholders.GapLeaderRuntimeValue,
                    new Runtime { Value = TimeSpan.Zero }
                    );

                Remove(TemplatePlaceholders.GapLeaderRuntimeValue);
                Add(TemplatePlaceholders.GapLeaderRuntimeValueSet, false);
            }

            // Global values
            foreach (var globalVariable in (Application.Current as App).AppHelper.Config.Value.Converter.GlobalVariables)
                Add(globalVariable.Key, globalVariable.Value);
            foreach (var pelvaNorList in (Application.Current as App).AppHelper.Config.Value.Converter.GlobalPelvaNorLists)
                Add(pelvaNorList.Name, pelvaNorList.Response);
            foreach (var globalHttpRequest in (Application.Current as App).AppHelper.Config.Value.Converter.GlobalHttpRequests)
                Add(globalHttpRequest.Name, globalHttpRequest.Response);


            // ScrollingPassings
            Add(TemplatePlaceholders.ScrollingPassingsLeaderPassing, ScrollingPassingsLeaderPassing);
            // A copy of the slots taken at this moment, nulls included, so scripts see a fixed
            // array for this render.
            Add(TemplatePlaceholders.ScrollingPassingsPassingsRequestList, ScrollingPassings.ToArray());
            Add(TemplatePlaceholders.ScrollingPassingsPassingsCounter, BaseSettings.ScrollingPassingsPassingsIndex);

            Add(
                TemplatePlaceholders.LapCounterLaps,
                BaseSettings.Laps
            );

            Add(
                TemplatePlaceholders.LapCounterLapsForRun,
                BaseSettings.TotalLaps
            );


            Add(
                TemplatePlaceholders.LapCounterMode,
                BaseSettings.LapCounterMode
            );
        }

        public void Add(string name, object obj)
        {
            // Names that are null or empty are skipped, and the same rule applies in Remove.
            if (name.IsNullOrEmpty())
                return;

            ScribanContext.Add(name, obj);
        }

        public void Remove(string name)
        {
            if (name.IsNullOrEmpty())
                return;

            ScribanContext.Remove(name);
        }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        public virtual void OnModeChanged()
        {
        }

        /// <summary>
        /// Only changes the setting; the loop picks up the new mode on its next pass.
        /// </summary>
        internal void SetMode(DisplayboardModes mode) => BaseSettings.Mode = mode;
        abstract internal void Dispose();

        #region Timetrial
        /// <summary>
        /// Applies the same block rule as SendPassings to finished passings. When none is queued,
        /// it announces the head of NextForPassings, or falls back to BetweenPassings when nothing
        /// is pending.
        /// </summary>
        private void TimetrialSendNext()
        {
            DateTime now = DateTime.Now;
            TimeSpan timeFromLastPassing = now.Subtract(lastPassingAt);

            var newPassing = Passings.FirstOrDefault();

            TimeSpan blockTime = BaseSettings.PassingBlockTime;
            if (newPassing != null)
                blockTime = BaseSettings.MultiplePassingBlockTime;

            if (timeFromLastPassing <= blockTime)
            {
                SendPassing(lastPassing);
                return;
            }

            if (newPassing != null)
            {
                Passings.Remove(newPassing);
                templateParser.SetPlaceholder(TemplatePlaceholders.PassingsBib, newPassing.Bib);
                templateParser.SetPlaceholder(TemplatePlaceholders.PassingsNAME, newPassing.Name);

                foreach (var field in newPassing.Fields)
                    templateParser.SetPlaceholder(field.Key, field.Value);

                UpdateScriptingContext();

                SendPassing(newPassing);

                lastPassingAt = DateTime.Now;
                lastPassing = newPassing;
                return;
            }

            // announce the next athlete if one is waiting
            var announcement = NextForPassings.FirstOrDefault();

            if (announcement == null)
            {
                // Staying in Timetrial keeps the last athlete shown, as Passings does in SendPassings.
                if (BaseSettings.BetweenPassings == DisplayboardModes.Timetrial)
                {
                    SendPassing(lastPassing);
                    return;
                }

                SendMode(BaseSettings.BetweenPassings);
                return;
            }

            // An announcement older than the timeout, measured from ReceivedAt, is logged and
            // removed. The event is then set so the next pass handles the following announcement
            // without waiting 100 ms.
            if (BaseSettings.PelvaNorAnnouncementTimeout.HasValue
                && DateTimeOffset.Now.Subtract(announcement.ReceivedAt) > BaseSettings.PelvaNorAnnouncementTimeout.Value)
            {
                (Application.Current as App)?.Log.Log(LogTypes.Warning, $"Announcement for bib {announcement.Bib} dropped after timeout");

                NextForPassings.Remove(announcement);
                passingSendMessageDone.Set();
                return;
            }

            templateParser.SetPlaceholder(TemplatePlaceholders.PassingsBib, announcement.Bib);
            templateParser.SetPlaceholder(TemplatePlaceholders.PassingsNAME, announcement.Name);

            foreach (var field in announcement.Fields)
                templateParser.SetPlaceholder(field.Key, field.Value);

            // The start time comes from the configured start field. For example, start 10:00:00 at
            // now 10:03:15 gives 00:03:15, and a start in the future gives a negative span.
            var passingStart = announcement.GetDateTimeOffset(
                BaseSettings.PelvaNorStartFieldName,
                null);

            if (passingStart != null)
            {
                var runtime = DateTimeOffset.Now.Subtract(passingStart.Value);

                templateParser.SetPlaceholder(
                    TemplatePlaceholders.RunningTimeToTimetrialStart,
                    new Runtime { Value = runtime }
                    );

                // These keys are written to the Scriban context directly. UpdateScriptingContext
                // does not touch them, so they survive the refresh below.
                ScribanContext.Add(TemplatePlaceholders.ShowPelvaNorRunningTime, runtime);
                ScribanContext.Add(TemplatePlaceholders.ShowPelvaNorStartTuple, passingStart.Value.DateTime);
            }
            else
            {
                templateParser.SetPlaceholder(TemplatePlaceholders.RunningTimeToTimetrialStart, "");

                ScribanContext.Remove(TemplatePlaceholders.ShowPelvaNorRunningTime);
                ScribanContext.Remove(TemplatePlaceholders.ShowPelvaNorStartTuple);
            }

            UpdateScriptingContext();

            // The announcement stays queued after sending, so it is drawn again on each tick until
            // it is removed.
            SendAnnouncement(announcement);
        }
        #endregion
    }
}
