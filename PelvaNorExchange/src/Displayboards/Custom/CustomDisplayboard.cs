/*
 * Drives a display board that receives one plain text string per update, built from user-editable
 * Scriban templates. The constructor compiles all eight mode templates from
 * CustomDisplayboardSettings against the board, then opens and connects the port described by the
 * settings. Each mode's Send override renders its template through
 * CustomDisplayboardTemplate.GetLine and passes the text to SendData. GetLine first substitutes
 * placeholders with the board's template parser and then renders with Scriban. SendData holds back
 * an identical repeat for one second. A modal CustomDisplayboardEditTemplateWindow opens the
 * template chosen by display mode, working on the settings' own instance.
 */
using evdaro.Communication;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using Scriban;
using Scriban.Runtime;
using System.Windows;


namespace PelvaNorExchange.Displayboards.Custom
{
    public class CustomDisplayboard : Displayboard
    {
        #region Fields

        /// <summary>
        /// Text of the most recent transmission; SendData compares new text against it so an
        /// unchanged string is not resent until a second has passed.
        /// </summary>
        protected string? _lastSent;

        #endregion Fields

        #region Properties

        public CustomDisplayboardSettings Settings { get; set; }

        public override DisplayboardSettings BaseSettings
        {
            get { return Settings; }
        }

        /// <summary>
        /// Created from Settings.Port and connected in the constructor, disconnected in Dispose,
        /// and handed to the base class as BasePort.
        /// </summary>
        public evdaro.Communication.Communication CustomPort { get; set; }

        public override evdaro.Communication.Communication BasePort { get => CustomPort; }

        private List<string> _holders = new();

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Plain parser with no board-specific placeholder handling; GetLine runs it on the raw
        /// script text before Scriban sees it.
        /// </summary>
        private PelvaNorTemplateParser _templateParser = new PelvaNorTemplateParser();

        public CustomDisplayboard(Displayboards displayboards, CustomDisplayboardSettings settings)
            : base(displayboards)
        {
            Settings = settings;

            // Scripts are compiled against this board before any Send call can render them;
            // scrolling passings are left out because these settings return no template for them.
            foreach (var obj in new CustomDisplayboardTemplate[] { Settings.ClearTemplate, Settings.ClockTemplate, Settings.TextTemplate, Settings.CountdownTemplate, Settings.RuntimeTemplate, Settings.PassingTemplate, Settings.AnnouncementTemplate, Settings.LapCounterTemplate })
            {
                obj.Template.CompileScript(this);
            }

            CustomPort = new evdaro.Communication.Communication(settings.Port);
            CustomPort.Connect();
        }

        #endregion Constructors

        /// <summary>
        /// SendData assigns a new single-item list on each transmission, and the setter raises
        /// OnPropertyChanged so listeners see the last sent text.
        /// </summary>
        public List<string> Holders 
        {
            get { return _holders; }
            set
            {
                _holders = value;
                OnPropertyChanged(nameof(Holders));
            }
        }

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

        /// <summary>
        /// Scrolling passings produce no output on this board, matching the null scrolling-passings
        /// template in the settings.
        /// </summary>
        protected override void SendScrollingPassing()
        {
            return;
        }

        #region Sending

        /// <summary>
        /// Sends when the text differs from the last one, or when at least a second has passed
        /// since the last send. Example: two calls 0.4 s apart with the same text send once; a
        /// third call 1.2 s after that send goes out again. Only a real send updates the port,
        /// Holders, Preview and both last-sent fields.
        /// </summary>
        private void SendData(string data)
        {
            if (data != _lastSent || DateTime.Now.Subtract(_lastSentAt).TotalSeconds >= 1)
            {
                CustomPort.SendPlain(data);
                Holders = new List<string>() { data };
                Preview = data ;
                _lastSent = data;
                _lastSentAt = DateTime.Now;
            }
        }

        #endregion Sending

        internal override PelvaNorTemplateParser templateParser
        { get => _templateParser; set => _templateParser = value; }

        internal override void Dispose()
        {
            CustomPort.Disconnect(false);
        }

        private void SendTemplateData(CustomDisplayboardTemplate template)
        {
            string dataStringToSend = template.GetLine(this);
            SendData(dataStringToSend);
        }

        /// <summary>
        /// Appends the field names referenced by each template's script, then the start field name
        /// from the settings, before the base class adds its own; this method removes no
        /// duplicates, so a field used in several templates appears several times.
        /// </summary>
        internal override void AddTemplateFields(List<string> templateFieldNames)
        {
            foreach (var template in new CustomDisplayboardTemplate[] { Settings.ClockTemplate, Settings.CountdownTemplate, Settings.RuntimeTemplate, Settings.TextTemplate, Settings.PassingTemplate, Settings.ClearTemplate, Settings.AnnouncementTemplate, Settings.LapCounterTemplate })
            {
                var fields = PelvaNorTemplateParser.GetFieldsFromTemplate(template.Template.ScriptText);
                templateFieldNames.AddRange(fields);
            }
            templateFieldNames.Add(Settings.PelvaNorStartFieldName);
            base.AddTemplateFields(templateFieldNames);
        }

        /// <summary>
        /// The editor gets the settings' own template object, not a copy; GetTemplate throws
        /// NotSupportedException for any mode without a template here.
        /// </summary>
        internal void OpenTemplateEditor(DisplayboardModes mode)
        {
            var template = GetTemplate(mode);
            CustomDisplayboardEditTemplateWindow customDisplayboardEditTemplateWindow = new CustomDisplayboardEditTemplateWindow(this, template);
            customDisplayboardEditTemplateWindow.ShowDialog();
        }

        /// <summary>
        /// Timetrial mode maps to the announcement template.
        /// </summary>
        private CustomDisplayboardTemplate GetTemplate(DisplayboardModes mode)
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
    /// Serializable settings holding one template per mode, with defaults written as Scriban
    /// scripts; the Base* overrides expose them to the base class.
    /// </summary>
    [Serializable()]
    public class CustomDisplayboardSettings : DisplayboardSettings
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


        public CustomDisplayboardTemplate ClearTemplate { get; set; } = new("{{ \"\" | TrimPad 8 }}");
        public CustomDisplayboardTemplate TextTemplate { get; set; } = new("{{ TextLines[0] | TrimPad 16 \"Center\"}}");
        /// <summary>
        /// The separator alternates by second. At 12:34:06 the text is "12:34" and at 12:34:07 it
        /// is "12 34". Both go through TrimPad with width 8 and Center alignment.
        /// </summary>
        public CustomDisplayboardTemplate ClockTemplate { get; set; } = new("{{\r\nnow = date.Now\r\nif now.Second  %2 == 0\r\n    nowString = now | Format \"HH:mm\"\r\nelse\r\n    nowString = now | Format \"HH mm\"\r\nend\r\nnowString | TrimPad 8 \"Center\"\r\n}}");
        public CustomDisplayboardTemplate RuntimeTemplate { get; set; } = new("{{ Runtime | FormatPelvaNor \"HH:Mm:ss\" | TrimPad 8 \"Right\" }}");
        public CustomDisplayboardTemplate CountdownTemplate { get; set; } = new("{{ Countdown | FormatPelvaNor \"HH:Mm:ss\" | TrimPad 8 \"Right\" }}");
        /// <summary>
        /// The single-brace {Bib} and {Nation} sit inside Scriban string literals and are handled
        /// by the template parser, which GetLine runs on the script text before Scriban renders;
        /// Scriban then only pads each half to 8 characters.
        /// </summary>
        public CustomDisplayboardTemplate PassingTemplate { get; set; } = new("{{ \"{Bib}\" | TrimPad 8 \"Center\" }}{{ \"{Nation}\" | TrimPad 8 \"Center\" }}");
        public CustomDisplayboardTemplate AnnouncementTemplate { get; set; } = new("{{ \"{Bib}\" | TrimPad 8 \"Center\" }}{{ \"{Nation}\" | TrimPad 8 \"Center\" }}");
        public CustomDisplayboardTemplate LapCounterTemplate { get; set; } = new("{{ Laps | TrimPad 4 \"Center\" }}{{ TotalLaps | TrimPad 4 \"Center\" }}");
        public evdaro.Communication.Display.Mled.FdsMledDisplaySettings Port { get; set; } = new evdaro.Communication.Display.Mled.FdsMledDisplaySettings();


        #endregion Properties
    }

    public partial class CustomDisplayboardEditTemplateWindow : Window
    {
        #region Fields

        private readonly CustomDisplayboard _customDisplayboard;

        public CustomDisplayboardTemplate CustomTemplate { get; set; }

        #endregion Fields

        #region Constructors

        public CustomDisplayboardEditTemplateWindow(CustomDisplayboard customDisplayBoard, CustomDisplayboardTemplate template)
        {
            _customDisplayboard = customDisplayBoard;
            this.SetTheme();
            this.CustomTemplate = template;
            // The theme is applied and CustomTemplate assigned before InitializeComponent builds
            // the window content, and the window opens over the application's main window.
            Owner = System.Windows.Application.Current.MainWindow;
            InitializeComponent();
        }

        #endregion Constructors

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is its own data context, so bindings in it resolve against its properties
            // such as CustomTemplate.
            this.DataContext = this;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void helperButton_Click(object sender, RoutedEventArgs e)
        {
            _customDisplayboard.ScribanContext.ShowDocumentation(this);
        }
    }
    /// <summary>
    /// Holds one Scriban script per mode. The string constructor only stores the text, and the
    /// board's constructor compiles it later. The two-argument constructor compiles at once.
    /// </summary>
    [Serializable()]
    public class CustomDisplayboardTemplate : DisplayboardTemplate
    {
        #region Properties

        public ScribanScript Template { get; set; } = new ScribanScript();


        #endregion Properties

        #region Constructors
        public CustomDisplayboardTemplate()
        {
        }
        public CustomDisplayboardTemplate(string template)
        {
            Template.ScriptText = template;

        }
        public CustomDisplayboardTemplate(CustomDisplayboard customDisplayboard, string template)
        {
            Template.ScriptText = template;
            Template.CompileScript(customDisplayboard);
        }

        /// <summary>
        /// Two passes: the board's parser rewrites placeholders in the raw script text, then the
        /// result is rendered as Scriban through the context of this template's compiled script,
        /// which the board's constructor prepares.
        /// </summary>
        public string GetLine(CustomDisplayboard display)
        {
            var templateWithParsedDataValues = display.templateParser.ParseTemplateAndProcessMatch(Template.ScriptText);
            return Template.ScribanTemplate.ScribanContext.GetTemplate(templateWithParsedDataValues).Render();
        }

        #endregion
    }
}
