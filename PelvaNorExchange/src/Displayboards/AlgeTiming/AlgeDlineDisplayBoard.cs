/*
 * Drives an Alge D-line display board and lets the user edit its templates. The board constructor
 * compiles the scripts of every line in its eight templates and then opens the port. Each Send*
 * override picks one template, and SendTemplate asks every line for a holder (rank, bib and time
 * text rendered through the board's template parser and Scriban context). The holders' lines are
 * joined with the port's line end and sent. The edit window changes a template's Lines collection
 * in place. AlgeDlineDisplayboardTemplateParser turns clock, countdown and runtime placeholder
 * values into padded text before the base parser handles them.
 */
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Display.Mled;
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Wpf;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using TextAlignment = evdaro.Extensions.TextAlignment;

namespace PelvaNorExchange.Displayboards.AlgeTiming
{
    /// <summary>
    /// Interaction logic for AlgeDisplayboardEditTemplateWindow.xaml
    /// </summary>
    public partial class AlgeDisplayboardEditTemplateWindow : Window
    {
        /// <summary>
        /// Passed to each line added in the editor so that line's scripts are compiled against this
        /// board right away.
        /// </summary>
        private readonly AlgeDlineDisplayboard algeDisplayboard;
        public AlgeDlineDisplayboardTemplate AlgeDisplayTemplate { get; set; }

        public AlgeDisplayboardEditTemplateWindow(AlgeDlineDisplayboard algeDisplayboard, AlgeDlineDisplayboardTemplate template)
        {
            this.algeDisplayboard = algeDisplayboard;

            this.SetTheme();

            this.AlgeDisplayTemplate = template;

            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
        }

        /// <summary>
        /// Binding against the window itself lets the XAML reach AlgeDisplayTemplate and its Lines.
        /// </summary>
        private void AlgeDisplayboardEditTemplateWindow_Initialized(object sender, EventArgs e)
        {
            this.DataContext = this;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// A new line starts at address 0, which GetHolder sends with no address letter, and with
        /// empty rank, bib and time scripts. Lines is observable, so the editor list updates at
        /// once.
        /// </summary>
        private void AddLine_Click(object sender, RoutedEventArgs e)
        {
            var new_line = new AlgeDlineDisplayboardAddress(this.algeDisplayboard, 0);
            this.AlgeDisplayTemplate.Lines.Add(new_line);
        }

        /// <summary>
        /// The clicked button's DataContext is the list row, which is the line to remove.
        /// </summary>
        private void RemoveLine_Click(object sender, RoutedEventArgs e)
        {
            var line = ((FrameworkElement)sender).DataContext as AlgeDlineDisplayboardAddress;
            this.AlgeDisplayTemplate.Lines.Remove(line);
        }
    }

    /// <summary>
    /// Maps each display mode to a template in Settings and sends the rendered result over
    /// DlinePort. Preview and Holders hold the last message that was actually sent.
    /// </summary>
    public class AlgeDlineDisplayboard : Displayboard
    {
        public AlgeDlineDisplayboardSettings Settings { get; set; }

        public override DisplayboardSettings BaseSettings => this.Settings;

        public AlgeDlineDisplay DlinePort { get; set; }

        public override evdaro.Communication.Communication BasePort => this.DlinePort;

        /// <summary>
        /// The setter raises a change notification, so bound views refresh when SendMessage
        /// replaces the whole list.
        /// </summary>
        private List<AlgeGazDlineLine> _holders = new List<AlgeGazDlineLine>();
        public List<AlgeGazDlineLine> Holders
        {
            get => _holders;
            set
            {
                _holders = value;
                this.OnPropertyChanged(nameof(this.Holders));
            }
        }

        /// <summary>
        /// Placeholder handling here pads times and clocks to the widths this board uses. See
        /// AlgeDlineDisplayboardTemplateParser.
        /// </summary>
        private PelvaNorTemplateParser _parser = new AlgeDlineDisplayboardTemplateParser();

        /// <summary>
        /// Templates from Settings (default or loaded) carry only script text. They are compiled
        /// here, before any send, because GetHolder reads ScribanTemplate.HasErrors.
        /// </summary>
        public AlgeDlineDisplayboard(Displayboards displayboards, AlgeDlineDisplayboardSettings settings) : base(displayboards)
        {
            this.Settings = settings;

            foreach (var template in new[] {
                this.Settings.ClearTemplate,
                this.Settings.ClockTemplate,
                this.Settings.TextTemplate,
                this.Settings.CountdownTemplate,
                this.Settings.RuntimeTemplate,
                this.Settings.PassingTemplate,
                this.Settings.AnnouncementTemplate,
                this.Settings.LapCounterTemplate
            })
            {
                foreach (var line in template.Lines)
                {
                    line.RankTemplate.CompileScript(this);
                    line.BibTemplate.CompileScript(this);
                    line.TimeTemplate.CompileScript(this);
                }
            }

            // The port is opened only after every script is compiled, so the first send finds
            // compiled templates.
            this.DlinePort = new AlgeDlineDisplay(settings.Port);
            this.DlinePort.Connect();
        }

        protected override void SendClock(DateTime now)
        {
            this.SendTemplate(this.Settings.ClockTemplate);
        }

        protected override void SendClear()
        {
            this.SendTemplate(this.Settings.ClearTemplate);
        }

        protected override void SendText(string text)
        {
            this.SendTemplate(this.Settings.TextTemplate);
        }

        protected override void SendCountdown()
        {
            this.SendTemplate(this.Settings.CountdownTemplate);
        }

        protected override void SendRuntime()
        {
            this.SendTemplate(this.Settings.RuntimeTemplate);
        }

        protected override void SendPassing(PelvaNorPassing passing)
        {
            this.SendTemplate(this.Settings.PassingTemplate);
        }

        protected override void SendAnnouncement(PelvaNorPassing passing)
        {
            this.SendTemplate(this.Settings.AnnouncementTemplate);
        }

        protected override void SendScrollingPassing()
        {
        }

        protected override void SendLapCounter()
        {
            this.SendTemplate(this.Settings.LapCounterTemplate);
        }

        /// <summary>
        /// Used with _lastSentAt to drop repeats of the same message.
        /// </summary>
        protected string _lastSent;

        private void SendMessage(string message, List<AlgeGazDlineLine> holders)
        {
            // An identical message is dropped if it comes less than one second after the last
            // send. For example, a repeat at 0.4 s is skipped, a repeat at 1.2 s is sent, and a
            // changed message always goes out.
            if (message == this._lastSent && DateTime.Now.Subtract(this._lastSentAt).TotalSeconds < 1) return;

            this.DlinePort.SendEncapsulated(message);
            // Preview and Holders change only when something is really sent, so they always match
            // what the board last received.
            this.Preview = message;
            this.Holders = holders;

            this._lastSent = message;
            this._lastSentAt = DateTime.Now;
        }

        /// <summary>
        /// Builds one message from all lines in order. A line whose GetHolder throws is left out of
        /// both the message and the holder list, and the other lines still go out.
        /// </summary>
        private void SendTemplate(AlgeDlineDisplayboardTemplate template)
        {
            var message = "";
            var holders = new List<AlgeGazDlineLine>();
            foreach (var line in template.Lines)
            {
                try
                {
                    var holder = line.GetHolder(this);
                    // Each holder line is followed by the port's configured line-end bytes,
                    // decoded as ASCII.
                    message += $"{holder.Line}{Encoding.ASCII.GetString(this.DlinePort.Settings.LineEnd.ToArray())}";
                    holders.Add(holder);
                }
                catch (Exception)
                {

                }
            }
            this.SendMessage(message, holders);
        }

        internal override void Dispose()
        {
            this.DlinePort.Disconnect(false);
        }

        internal override PelvaNorTemplateParser templateParser { get => this._parser; set => this._parser = value; }

        /// <summary>
        /// The window edits the settings' own template object, so changes stay even though the
        /// ShowDialog result is not checked.
        /// </summary>
        internal void ShowTemplateEditWindow(DisplayboardModes mode)
        {
            var template = this.GetTemplate(mode);
            var templateWindow = new AlgeDisplayboardEditTemplateWindow(this, template);

            templateWindow.ShowDialog();
        }

        /// <summary>
        /// Timetrial mode uses the announcement template. Any mode without a template here, such as
        /// scrolling passings, throws NotSupportedException.
        /// </summary>
        private AlgeDlineDisplayboardTemplate GetTemplate(DisplayboardModes mode)
        {
            return mode switch
            {
                DisplayboardModes.Clear => this.Settings.ClearTemplate,
                DisplayboardModes.Clock => this.Settings.ClockTemplate,
                DisplayboardModes.Text => this.Settings.TextTemplate,
                DisplayboardModes.Runtime => this.Settings.RuntimeTemplate,
                DisplayboardModes.Passings => this.Settings.PassingTemplate,
                DisplayboardModes.Countdown => this.Settings.CountdownTemplate,
                DisplayboardModes.Timetrial => this.Settings.AnnouncementTemplate,
                DisplayboardModes.LapCounter => this.Settings.LapCounterTemplate,
                _ => throw new NotSupportedException()
            };
        }

        /// <summary>
        /// Collects every field name that the rank, bib and time scripts of all eight templates
        /// refer to, then lets the base class add its own.
        /// </summary>
        internal override void AddTemplateFields(List<string> allFields)
        {
            foreach (var template in new[] {
                this.Settings.ClockTemplate,
                this.Settings.CountdownTemplate,
                this.Settings.RuntimeTemplate,
                this.Settings.TextTemplate,
                this.Settings.PassingTemplate,
                this.Settings.ClearTemplate,
                this.Settings.AnnouncementTemplate,
                this.Settings.LapCounterTemplate
            })
            {
                foreach (var line in template.Lines)
                {
                    var fields = PelvaNorTemplateParser.GetFieldsFromTemplate(new string[] { line.BibTemplate.ScriptText, line.RankTemplate.ScriptText, line.TimeTemplate.ScriptText });
                    allFields.AddRange(fields);
                }
            }

            // The start field is always added, even if no script names it.
            allFields.Add(this.Settings.PelvaNorStartFieldName!);

            base.AddTemplateFields(allFields);
        }

        public override void OnModeChanged()
        {
        }
    }

    /// <summary>
    /// Holds one template per display mode plus the port settings. The default templates set only
    /// script text, and the board constructor compiles them.
    /// </summary>
    [Serializable]
    public class AlgeDlineDisplayboardSettings : DisplayboardSettings
    {
        public override DisplayboardTemplate BaseClearTemplate => this.ClearTemplate;
        public override DisplayboardTemplate BaseTextTemplate => this.TextTemplate;
        public override DisplayboardTemplate BaseClockTemplate => this.ClockTemplate;
        public override DisplayboardTemplate BaseRuntimeTemplate => this.RuntimeTemplate;
        public override DisplayboardTemplate BaseCountdownTemplate => this.CountdownTemplate;
        public override DisplayboardTemplate BasePassingTemplate => this.PassingTemplate;
        public override DisplayboardTemplate BaseAnnouncementTemplate => this.AnnouncementTemplate;
        /// <summary>
        /// No scrolling-passings template exists for this board, and SendScrollingPassing sends
        /// nothing.
        /// </summary>
        public override DisplayboardTemplate? BaseScrollingPassingsTemplate => null;
        public override DisplayboardTemplate BaseLapCounterTemplate => this.LapCounterTemplate;


        public AlgeDlineDisplayboardSettings() { }

        public AlgeDlineDisplayboardTemplate ClearTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>() {
                new AlgeDlineDisplayboardAddress(0)
            }
        };
        public AlgeDlineDisplayboardTemplate TextTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>() {
                new AlgeDlineDisplayboardAddress(0)
            }
        };
        public AlgeDlineDisplayboardTemplate ClockTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>()
            {
                new AlgeDlineDisplayboardAddress(0, "", "", "{{ Clock | gaz.FormatDateTime \"Full\" false }}")
            }
        };
        public AlgeDlineDisplayboardTemplate RuntimeTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>() {
                new AlgeDlineDisplayboardAddress(0, "", "", "{{ Runtime | gaz.FormatPelvaNor \"HH:Mm:ss\" }}")
            }
        };
        public AlgeDlineDisplayboardTemplate CountdownTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>()
            {
                new AlgeDlineDisplayboardAddress(0, "", "", "{{ Countdown | gaz.FormatPelvaNor \"HH:Mm:ss\"  }}")
            }
        };
        /// <summary>
        /// Rank is padded to 2 characters and bib to 3, both centred. These widths match the "E "
        /// and "E  " error text in GetHolder.
        /// </summary>
        public AlgeDlineDisplayboardTemplate PassingTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>()
            {
                new AlgeDlineDisplayboardAddress(0, "{{ \"{RankDisplayboard}\" | trim_pad 2 \"Center\"}}", "{{ \"{Bib}\" | trim_pad 3 \"Center\"}}", "{{ \"{RuntimeDisplayboard}\" | gaz.FormatPelvaNor \"HH:Mm:ss.kk\"   }}"),
            }
        };
        public AlgeDlineDisplayboardTemplate AnnouncementTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>()
            {
                new AlgeDlineDisplayboardAddress(0, "", "{{ \"{Bib}\" | trim_pad 3 \"Center\"}}", "{{ RunningTime | gaz.FormatPelvaNor \"HH:Mm:ss.k\"  }}"),
            }
        };
        public AlgeDlineDisplayboardTemplate LapCounterTemplate { get; set; } = new AlgeDlineDisplayboardTemplate()
        {
            Lines = new ObservableCollection<AlgeDlineDisplayboardAddress>()
            {
                new AlgeDlineDisplayboardAddress(0, "{{ TotalLaps | trim_pad 2 \"Center\" }}", "{{ Laps | trim_pad 3 \"Center\" }}", ""),
            }
        };

        public AlgeDlineDisplaySettings Port { get; set; } = new AlgeDlineDisplaySettings();
    }

    [Serializable]
    public class AlgeDlineDisplayboardTemplate : DisplayboardTemplate
    {
        public ObservableCollection<AlgeDlineDisplayboardAddress> Lines { get; set; } = new ObservableCollection<AlgeDlineDisplayboardAddress>();
    }

    /// <summary>
    /// One output line of the board: an optional address plus rank, bib and time scripts. GetHolder
    /// renders them into an AlgeGazDlineLine.
    /// </summary>
    [Serializable]
    public class AlgeDlineDisplayboardAddress : NotifyPropertyChanged
    {
        public int? Address { get; set; }

        public ScribanScript RankTemplate { get; set; } = new ScribanScript();

        public ScribanScript BibTemplate { get; set; } = new ScribanScript();

        public ScribanScript TimeTemplate { get; set; } = new ScribanScript();

        public AlgeDlineDisplayboardAddress() { }

        /// <summary>
        /// Compiles the scripts at once against the given board. The editor uses this constructor
        /// when a line is added.
        /// </summary>
        public AlgeDlineDisplayboardAddress(AlgeDlineDisplayboard displayboard, int? address, string rank = "", string bib = "", string time = "")
        {
            this.Address = address;

            this.RankTemplate.CompileScript(rank, displayboard);
            this.BibTemplate.CompileScript(bib, displayboard);
            this.TimeTemplate.CompileScript(time, displayboard);
        }

        /// <summary>
        /// Sets only the script text, without compiling. This suits defaults built before any board
        /// exists. The board constructor compiles them later.
        /// </summary>
        public AlgeDlineDisplayboardAddress(int? address, string rank = "", string bib = "", string time = "")
        {
            this.Address = address;

            this.RankTemplate.ScriptText = rank;
            this.BibTemplate.ScriptText = bib;
            this.TimeTemplate.ScriptText = time;
        }

        /// <summary>
        /// Each part runs through the board's placeholder parser first and is then rendered by the
        /// board's Scriban context. If the compiled script has errors, fixed "E" text replaces the
        /// result.
        /// </summary>
        public AlgeGazDlineLine GetHolder(AlgeDlineDisplayboard display)
        {
            // Address 1 gives 'A', 2 gives 'B', and so on. Null or 0 gives no address letter.
            char? address = this.Address == null || this.Address == 0 ? null : (char)('A' + (this.Address.Value - 1));

            var rankText = display.templateParser.ParseTemplateAndProcessMatch(this.RankTemplate.ScriptText);
            // Error text keeps each field's width: 2 characters for rank, 3 for bib and 12 for
            // time.
            if (this.RankTemplate.ScribanTemplate.HasErrors)
                rankText = "E ";
            else
                rankText = display.ScribanContext.GetTemplate(rankText)!.Render();

            var bibText = display.templateParser.ParseTemplateAndProcessMatch(this.BibTemplate.ScriptText);
            if (this.BibTemplate.ScribanTemplate.HasErrors)
                bibText = "E  ";
            else
                bibText = display.ScribanContext.GetTemplate(bibText)!.Render();

            var timeText = display.templateParser.ParseTemplateAndProcessMatch(this.TimeTemplate.ScriptText) ?? "";
            if (this.TimeTemplate.ScribanTemplate.HasErrors)
                timeText = "E  E  E  E  ";
            else
                timeText = display.ScribanContext.GetTemplate(timeText)!.Render();

            return new AlgeGazDlineLine(address, rankText, bibText, timeText);
        }
    }

    /// <summary>
    /// Formats placeholder values for the D-line board from their attributes before the base parser
    /// inserts them.
    /// </summary>
    public class AlgeDlineDisplayboardTemplateParser : PelvaNorTemplateParser
    {
        protected override string? ProcessMatch(PelvaNorTemplateMatch pelvaNorPlaceholderMatch)
        {
            // Placeholders with no value skip all formatting here.
            if (pelvaNorPlaceholderMatch.PlaceholderValue == null) return base.ProcessMatch(pelvaNorPlaceholderMatch);

            int? pad = null;
            TextAlignment padAlignment = TextAlignment.Left;
            MledColor? color = null;
            string? mask = null;

            // process attributes
            foreach (var attribute in pelvaNorPlaceholderMatch.PlaceholderAttributes)
            {
                // "Left", "Center"/"Middle" and "Right" set alignment, and an integer sets the pad
                // width. Any other attribute is a format mask, and the last one wins. For example,
                // attributes "3" and "Center" give pad 3, centred.
                if (attribute == "Left")
                    padAlignment = TextAlignment.Left;
                else if (attribute == "Center" || attribute == "Middle")
                    padAlignment = TextAlignment.Center;
                else if (attribute == "Right")
                    padAlignment = TextAlignment.Right;
                else if (int.TryParse(attribute, out int pad_int))
                    pad = pad_int;
                else
                    mask = attribute;
            }

            // With a mask, a clock, countdown or runtime value becomes a 12-character string.
            // Because it is then a string, the type checks below no longer match it.
            if (!mask.IsNullOrEmpty())
            {
                if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock clock)
                    pelvaNorPlaceholderMatch.PlaceholderValue = clock.Now.ToString(mask).TrimPad(12, padAlignment, ' ') ?? "";
                else if (pelvaNorPlaceholderMatch.PlaceholderValue is Countdown cd)
                    pelvaNorPlaceholderMatch.PlaceholderValue = cd.Value.ToString(mask).TrimPad(12, padAlignment, ' ') ?? "";
                else if (pelvaNorPlaceholderMatch.PlaceholderValue is Runtime rt)
                    pelvaNorPlaceholderMatch.PlaceholderValue = rt.Value.ToString(mask).TrimPad(12, padAlignment, ' ') ?? "";
            }

            // With no mask, a clock shows hours only on even seconds and hours and minutes on odd
            // seconds. At 14:05:32 the middle part is "14", and at 14:05:33 it is "1405". A
            // countdown or runtime becomes hundredths runtime text, right-aligned to 8 characters.
            if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock c)
                pelvaNorPlaceholderMatch.PlaceholderValue = "hh.;0" + c.Now.ToString(c.Now.Second % 2 == 0 ? "HH" : "HHmm") + ".;1";
            else if (pelvaNorPlaceholderMatch.PlaceholderValue is Countdown cd2)
                pelvaNorPlaceholderMatch.PlaceholderValue = cd2.Value.ToRuntimeString(evdaro.Competition.Precision.Hundredths).TrimPad(8, TextAlignment.Right, ' ') + ".;1";
            else if (pelvaNorPlaceholderMatch.PlaceholderValue is Runtime rt2)
                pelvaNorPlaceholderMatch.PlaceholderValue = rt2.Value.ToRuntimeString(evdaro.Competition.Precision.Hundredths).TrimPad(8, TextAlignment.Right, ' ') + ".;1";

            // Padding is applied last, to whatever text the steps above produced.
            if (pad != null)
                pelvaNorPlaceholderMatch.PlaceholderValue = pelvaNorPlaceholderMatch.PlaceholderValue.ToString()!.TrimPad(pad.Value, padAlignment, ' ');

            if (color != null)
                pelvaNorPlaceholderMatch.PlaceholderValue = FdsMledLine.StartColor(color) + pelvaNorPlaceholderMatch.PlaceholderValue?.ToString();

            // The base parser inserts the formatted value into the template.
            return base.ProcessMatch(pelvaNorPlaceholderMatch);
        }
    }
}
