/*
 * Drives an MLED display board whose templates hold several numbered lines, each an editable
 * Scriban script. The constructor compiles the script of every line in the eight mode templates
 * and then connects an FdsMledDisplay port. For each update, SendTemplateData turns every line
 * into an FdsMledLine through FdsMledDisplayboardLine.GetHolder and concatenates their
 * encapsulated forms into one string. It hands that string and the holders to SendData, which
 * holds back an identical repeat for one second. FdsMledDisplayboardTemplateParser runs before
 * Scriban on each line and applies colour codes, alignment, width and time formatting taken from
 * placeholder attributes.
 */
using evdaro.Communication;
using evdaro.Communication.Display.Mled;
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using System.Collections.ObjectModel;


namespace PelvaNorExchange.Displayboards.Fds
{
    public class FdsMledDisplayboard : Displayboard
    {
        #region Fields

        /// <summary>
        /// Concatenated text of the last transmission; SendData compares against it to hold back an
        /// unchanged frame until a second has passed.
        /// </summary>
        protected string? _lastSent;

        #endregion Fields

        #region Properties

        public FdsMledDisplayboardSettings Settings { get; set; }

        public override DisplayboardSettings BaseSettings
        {
            get { return Settings; }
        }

        /// <summary>
        /// Created from Settings.Port and connected in the constructor, disconnected in Dispose,
        /// and handed to the base class as BasePort.
        /// </summary>
        public evdaro.Communication.Display.Mled.FdsMledDisplay FdsPort { get; set; }

        public override evdaro.Communication.Communication BasePort { get => FdsPort; }

        private List<FdsMledLine> _holders = new();

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Board-specific parser; GetHolder reaches it through templateParser, so colour and
        /// attribute handling applies to every line of this board.
        /// </summary>
        private PelvaNorTemplateParser _templateParser = new FdsMledDisplayboardTemplateParser();

        public FdsMledDisplayboard(Displayboards displayboards, FdsMledDisplayboardSettings settings)
            : base(displayboards)
        {
            Settings = settings;

            foreach (var obj in new FdsMledDisplayboardTemplate[] { Settings.ClearTemplate, Settings.ClockTemplate, Settings.TextTemplate, Settings.CountdownTemplate, Settings.RuntimeTemplate, Settings.PassingTemplate, Settings.AnnouncementTemplate, Settings.LapCounterTemplate })
            {
                // Each line carries its own script, so compilation goes line by line; a template
                // with no lines compiles nothing.
                foreach (var item in obj.Lines)
                {
                    item.Template.CompileScript(this);
                }
            }

            FdsPort = new evdaro.Communication.Display.Mled.FdsMledDisplay(settings.Port);
            FdsPort.Connect();
        }


       
        #endregion Constructors

        protected override void SendClock(DateTime now)
        {
            SendTemplateData(Settings.ClockTemplate);
        }

        protected override void SendClear()
        {
            SendTemplateData(Settings.ClearTemplate);
        }

        protected override void SendLapCounter()
        {
            SendTemplateData(Settings.LapCounterTemplate);
        }

        protected override void SendText(string text)
        {
            SendTemplateData(Settings.TextTemplate);
        }

        protected override void SendCountdown()
        {
            SendTemplateData(Settings.CountdownTemplate);
        }

        protected override void SendRuntime()
        {
            SendTemplateData(Settings.RuntimeTemplate);
        }

        protected override void SendPassing(PelvaNorPassing passing)
        {
            SendTemplateData(Settings.PassingTemplate);
        }

        protected override void SendAnnouncement(PelvaNorPassing passing)
        {
            SendTemplateData(Settings.AnnouncementTemplate);
        }

        protected override void SendScrollingPassing()
        {
            return;
        }

        #region Sending

        /// <summary>
        /// The whole frame is compared, so a change on any one line resends every line. When sent,
        /// Preview becomes one information line per holder joined by newlines, and Holders is
        /// replaced so its change notification fires.
        /// </summary>
        private void SendData(string data, List<FdsMledLine> holders)
        {
            if (data != _lastSent || DateTime.Now.Subtract(_lastSentAt).TotalSeconds >= 1)
            {
                FdsPort.SendPlain(data);
                Preview = string.Join(Environment.NewLine, holders.Select((h) => h.GetInformationLine()));
                Holders = holders;
                _lastSent = data;
                _lastSentAt = DateTime.Now;
            }
        }

        #endregion Sending

        public List<FdsMledLine> Holders
        {
            get { return _holders; }
            set
            {
                _holders = value;
                OnPropertyChanged(nameof(Holders));
            }
        }

        internal override PelvaNorTemplateParser templateParser
        { get => _templateParser; set => _templateParser = value; }

        internal override void Dispose()
        {
            FdsPort.Disconnect(false);
        }

        private void SendTemplateData(FdsMledDisplayboardTemplate template)
        {
            string dataStringToSend = "";
            List<FdsMledLine> holders = new List<FdsMledLine>();
            foreach (var line in template.Lines)
            {
                FdsMledLine holder = line.GetHolder(this);
                dataStringToSend += holder.GetEncapsuledLine();
                holders.Add(holder);
            }
            SendData(dataStringToSend, holders);
        }

        /// <summary>
        /// Walks every line of every mode template, collecting the field names each script
        /// references, then adds the start field name before the base class adds its own;
        /// duplicates are not removed here.
        /// </summary>
        internal override void AddTemplateFields(List<string> templateFieldNames)
        {
            foreach (var template in new FdsMledDisplayboardTemplate[] { Settings.ClockTemplate, Settings.CountdownTemplate, Settings.RuntimeTemplate, Settings.TextTemplate, Settings.PassingTemplate, Settings.ClearTemplate,Settings.AnnouncementTemplate, Settings.LapCounterTemplate })
            {

                foreach (var line in template.Lines)
                {
                    var fields = PelvaNorTemplateParser.GetFieldsFromTemplate(line.Template.ScriptText);
                    templateFieldNames.AddRange(fields);
                }
            }
            templateFieldNames.Add(Settings.PelvaNorStartFieldName);
            base.AddTemplateFields(templateFieldNames);
        }

        /// <summary>
        /// The editor works on the settings' own template object; GetTemplate throws
        /// NotSupportedException for any mode without a template here.
        /// </summary>
        internal void OpenTemplateEditor(DisplayboardModes mode)
        {
            var template = GetTemplate(mode);
            FdsDisplayboardEditTemplateWindow fdsDisplayboardEditTemplateWindow = new FdsDisplayboardEditTemplateWindow(this, template);
            fdsDisplayboardEditTemplateWindow.ShowDialog();
        }

        /// <summary>
        /// Timetrial mode maps to the announcement template.
        /// </summary>
        private FdsMledDisplayboardTemplate GetTemplate(DisplayboardModes mode)
        {
            switch (mode)
            {
                case DisplayboardModes.Clear:
                    return Settings.ClearTemplate;
                case DisplayboardModes.Clock:
                    return Settings.ClockTemplate;
                case DisplayboardModes.Text:
                    return Settings.TextTemplate;
                case DisplayboardModes.Runtime:
                    return Settings.RuntimeTemplate;
                case DisplayboardModes.Passings:
                    return Settings.PassingTemplate;
                case DisplayboardModes.Countdown:
                    return Settings.CountdownTemplate;
                case DisplayboardModes.Timetrial:
                    return Settings.AnnouncementTemplate;
                case DisplayboardModes.LapCounter:
                    return Settings.LapCounterTemplate;
                default:
                    throw new NotSupportedException();
            }
        }

        public override void OnModeChanged()
        {
        }
    }

    /// <summary>
    /// Serializable settings with a multi-line template per mode; the Base* overrides expose them
    /// to the base class, and the scrolling-passings slot is null.
    /// </summary>
    [Serializable()]
    public class FdsMledDisplayboardSettings : DisplayboardSettings
    {
        #region Properties

         public override DisplayboardTemplate BaseClearTemplate { get => ClearTemplate; }
         public override DisplayboardTemplate BaseTextTemplate { get => TextTemplate; }
         public override DisplayboardTemplate BaseClockTemplate { get => ClockTemplate; }
         public override DisplayboardTemplate BaseRuntimeTemplate { get => RuntimeTemplate; }
         public override DisplayboardTemplate BaseCountdownTemplate { get => CountdownTemplate; }
         public override DisplayboardTemplate BasePassingTemplate { get => PassingTemplate; }
         public override DisplayboardTemplate BaseAnnouncementTemplate { get => AnnouncementTemplate; }
         public override DisplayboardTemplate BaseScrollingPassingsTemplate => null;
         public override DisplayboardTemplate BaseLapCounterTemplate => LapCounterTemplate;


        public FdsMledDisplayboardTemplate ClearTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(1,"{{ \"\" | TrimPad 8 }}"),
                    new FdsMledDisplayboardLine(2,"{{ \"\" | TrimPad 16 }}"),
                    new FdsMledDisplayboardLine(3,"{{ \"\" | trim_pad 16 }}")

            }
        };

        public FdsMledDisplayboardTemplate TextTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(2,"{{ TextLines[0] | TrimPad 16 \"Center\"}}"),
                    new FdsMledDisplayboardLine(3,"{{ \r\n    if TextLines.size == 2\r\n    TextLines[1] | TrimPad 16 \"Center\"\r\n    else \r\n    Clock | Format \"HH:mm:ss\" | TrimPad 16 \"Center\"\r\n    end\r\n}}")


            }
        };

        /// <summary>
        /// The separator alternates by second. At 12:34:06 the line reads "12:34" and at 12:34:07
        /// "12 34", each passed through TrimPad with width 8, centered.
        /// </summary>
        public FdsMledDisplayboardTemplate ClockTemplate { get; set; } = new()
        {
            Lines = new()
                {
                                    new FdsMledDisplayboardLine(1,"{{\r\nnow = date.Now\r\nif now.Second  %2 == 0\r\n    nowString = now | Format \"HH:mm\"\r\nelse\r\n    nowString = now | Format \"HH mm\"\r\nend\r\nnowString | TrimPad 8 \"Center\"\r\n}}")

            }
        };

        public FdsMledDisplayboardTemplate RuntimeTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(1,"{{ Runtime | FormatPelvaNor \"HH:Mm:ss\" | TrimPad 8 \"Right\" }}")

            }
        };

        public FdsMledDisplayboardTemplate CountdownTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(1,"{{ Countdown | FormatPelvaNor \"HH:Mm:ss\" | TrimPad 8 \"Right\" }}")

            }
        };

        /// <summary>
        /// Single-brace placeholders such as {Bib} and {RankDisplayboard} are processed by
        /// FdsMledDisplayboardTemplateParser before Scriban renders. Each half is then padded to 8,
        /// so two values share a 16-character line.
        /// </summary>
        public FdsMledDisplayboardTemplate PassingTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(2,"{{ \"{Bib}\" | TrimPad 8 \"Center\" }}{{ \"{Nation}\" | TrimPad 8 \"Center\" }}"),
                    new FdsMledDisplayboardLine(3,"{{ \"{RuntimeDisplayboard}\" | TrimPad 8 \"Center\" }}{{ \"{RankDisplayboard}\" | TrimPad 8 \"Center\"}}")

            }
        };

        public FdsMledDisplayboardTemplate AnnouncementTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(2,"{{ \"{Bib}\" | TrimPad 8 \"Center\" }}{{ \"{Nation}\" | TrimPad 8 \"Center\" }}"),
                    new FdsMledDisplayboardLine(3,"{{ RunningTime | FormatRuntime \"Tenths\" | TrimPad 7 \"Right\" }}         ")

            }
        };

        public FdsMledDisplayboardTemplate LapCounterTemplate { get; set; } = new()
        {
            Lines = new()
                {
                    new FdsMledDisplayboardLine(1,"{{ Laps | TrimPad 4 \"Center\" }}{{ TotalLaps | TrimPad 4 \"Center\" }}")
            }
        };
        public evdaro.Communication.Display.Mled.FdsMledDisplaySettings Port { get; set; } = new evdaro.Communication.Display.Mled.FdsMledDisplaySettings();


        #endregion Properties
    }


    /// <summary>
    /// The order of Lines sets the order of the encapsulated texts within the sent frame; each
    /// entry names its own display line.
    /// </summary>
    [Serializable()]
    public class FdsMledDisplayboardTemplate : DisplayboardTemplate
    {
        #region Properties
        public ObservableCollection<FdsMledDisplayboardLine> Lines { get; set; } = new();

        #endregion Properties
    }

    [Serializable()]
    public class FdsMledDisplayboardLine : NotifyPropertyChanged
    {
        #region Properties


        /// <summary>
        /// Display line this entry renders to; GetHolder passes it on to FdsMledLine together with
        /// the rendered text.
        /// </summary>
        public int LineNumber { get; set; }

        public ScribanScript Template { get; set; } = new ScribanScript();

        #endregion Properties

        #region Constructors
        public FdsMledDisplayboardLine()
        {
        }

        /// <summary>
        /// Stores the script without compiling it; the board's constructor compiles it later, while
        /// the three-argument form below compiles at once.
        /// </summary>
        public FdsMledDisplayboardLine(int lineNumber, string template)
        {
            LineNumber = lineNumber;
            this.Template.ScriptText = template;
        }

        public FdsMledDisplayboardLine(FdsMledDisplayboard fdsMledDisplayboard, int lineNumber, string template)
        {
            LineNumber = lineNumber;
            this.Template.ScriptText = template;
            this.Template.CompileScript(fdsMledDisplayboard);
        }

        /// <summary>
        /// Runs the board's parser over the raw script text and renders the result through the
        /// context of the compiled script. It wraps the output, with the board's port settings and
        /// this line number, in a new FdsMledLine, which SendTemplateData then encapsulates into
        /// the frame.
        /// </summary>
        public FdsMledLine GetHolder(FdsMledDisplayboard display)
        {
            var templateWithParsedDataValues = display.templateParser.ParseTemplateAndProcessMatch(Template.ScriptText);
            var output = Template.ScribanTemplate.ScribanContext.GetTemplate(templateWithParsedDataValues).Render();
            return new FdsMledLine(display.Settings.Port, LineNumber, output);
        }
        #endregion
    }

    /// <summary>
    /// Overrides ProcessMatch to rewrite each placeholder's value from its attributes before the
    /// base implementation receives the match.
    /// </summary>
    public class FdsMledDisplayboardTemplateParser : PelvaNorTemplateParser
    {
        protected override string ProcessMatch(PelvaNorTemplateMatch pelvaNorPlaceholderMatch)
        {
            // An FDSColor placeholder whose first attribute names an MledColor (matched
            // case-insensitively) becomes only a colour-start code. Any other placeholder, or an
            // unknown colour name, falls through to the normal handling below. The key comes
            // lower-cased, so it is compared ignoring case.
            if (pelvaNorPlaceholderMatch.PlaceholderKey.Equals("FDSColor", StringComparison.OrdinalIgnoreCase) && pelvaNorPlaceholderMatch.PlaceholderAttributes.Length >= 1)
            {
                // Any exception while reading the colour name is swallowed, and processing
                // continues as for an ordinary placeholder.
                try
                {
                    if (Enum.TryParse(pelvaNorPlaceholderMatch.PlaceholderAttributes[0], true, out MledColor ledColor))
                    {
                        return FdsMledLine.StartColor(ledColor);
                    }
                }
                catch (Exception ex) { }
            }
            // With no value there is nothing to format, so the attributes are ignored and the base
            // receives the match unchanged.
            if (pelvaNorPlaceholderMatch.PlaceholderValue == null)
            {
                return base.ProcessMatch(pelvaNorPlaceholderMatch);
            }
            int? width = null;
            TextAlignment textAlignment = TextAlignment.Left;
            MledColor? ledColor2 = null;
            string? format = null;
            // Attributes are classified one by one, with later ones overriding earlier ones of the
            // same kind. The exact, case-sensitive names Left, Center, Centre or Right set the
            // alignment. An integer sets the width, and an MledColor name in any case sets a
            // colour. Anything else becomes the format. Example: attributes "8", "Center", "HH:mm"
            // give width 8, centered, format "HH:mm".
            foreach (string attr in pelvaNorPlaceholderMatch.PlaceholderAttributes)
            {
                if (!string.IsNullOrEmpty(attr))
                {
                    string trimmed = attr.Trim();
                    switch (trimmed)
                    {

                        case "Left":
                            textAlignment = TextAlignment.Left;
                            continue;
                        case "Center":
                        case "Centre":
                            textAlignment = TextAlignment.Center;
                            continue;
                        case "Right":
                            textAlignment = TextAlignment.Right;
                            continue;
                        default:
                            {
                                if (int.TryParse(trimmed, out var parsedWidth))
                                {
                                    width = parsedWidth;
                                    continue;
                                }
                                if (Enum.TryParse<MledColor>(trimmed, true, out var ledColor3))
                                {
                                    ledColor2 = ledColor3;
                                    continue;
                                }

                                format = trimmed;
                                continue;

                            }
                    }
                    ;
                }
            }

            // A format applies only to Clock and ITimeSpan values; if FormatPelvaNor throws, the
            // exception is swallowed and the value stays as it was, so the default formatting
            // below takes over.
            try
            {
                if (format != null)
                {
                    if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock clock)
                    {
                        pelvaNorPlaceholderMatch.PlaceholderValue = evdaro.Scripting.Scriban.Functions.BaseFunctions.FormatPelvaNor(clock.Value, format);
                    }
                    else if (pelvaNorPlaceholderMatch.PlaceholderValue is ITimeSpan runtime)
                    {
                        pelvaNorPlaceholderMatch.PlaceholderValue = evdaro.Scripting.Scriban.Functions.BaseFunctions.FormatPelvaNor(runtime.Value, format);
                    }
                }
            }
            catch (Exception ex) { }

            // A value still holding a Clock, because no format was given or formatting failed,
            // shows hours and minutes with a colon on even seconds and a space on odd ones. For
            // example, 09:05:42 gives "09:05" and 09:05:43 gives "09 05". A remaining ITimeSpan
            // uses ToRuntimeString.
            if (pelvaNorPlaceholderMatch.PlaceholderValue is Clock clock2)
            {
                pelvaNorPlaceholderMatch.PlaceholderValue = clock2.Value.ToString((clock2.Value.Second % 2 == 0) ? "HH:mm" : "HH mm");
            }
            else if (pelvaNorPlaceholderMatch.PlaceholderValue is ITimeSpan runtime2)
            {
                pelvaNorPlaceholderMatch.PlaceholderValue = runtime2.Value.ToRuntimeString();
            }

            // Padding runs after formatting and before the colour code is prefixed, so the width
            // counts only visible text. Alignment stays Left when no alignment attribute was
            // given.
            if (width.HasValue)
            {
                pelvaNorPlaceholderMatch.PlaceholderValue = evdaro.Scripting.Scriban.Functions.BaseFunctions.TrimPad(pelvaNorPlaceholderMatch.PlaceholderValue.ToString(), width.Value, textAlignment);
            }
            if (ledColor2.HasValue)
            {
                pelvaNorPlaceholderMatch.PlaceholderValue = FdsMledLine.StartColor(ledColor2) + pelvaNorPlaceholderMatch.PlaceholderValue?.ToString();
            }
            // The base implementation receives the match carrying its rewritten value.
            return base.ProcessMatch(pelvaNorPlaceholderMatch);
        }
    }
}
