using evdaro.Communication;
using evdaro.PelvaNor.WebServer;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.ImpulsesPush;
using PelvaNorExchange.ListsExporter;
using PelvaNorExchange.PhotofinishSync;
using PelvaNorExchange.TriggeredActions;

namespace PelvaNorExchange
{
    /// <summary>
    /// One config file (Config.json, or the file the user opened): the event and what this program
    /// does for it. Its database lies beside it under <see cref="DatabaseFilename"/>.
    /// </summary>
    public class Config
    {
        public string DatabaseFilename { get; set; }
        public PelvaNorConfig Converter { get; set; } = new PelvaNorConfig();
        public WebserverSettings Webserver { get; set; } = new WebserverSettings();
        public RemoteRedirectSignalRSettings RemoteRedirect { get; set; } = new RemoteRedirectSignalRSettings();
        // The results service's TCP exporter connects to this program on port 3611 (ExporterModel.IsLocalTcpExporter).
        public CommunicationSettings ExporterReceiver { get; set; } = new CommunicationSettings { Type = CommunicationTypes.TcpServer, TcpServer = { LocalPort = 3611 } };
        public ResultsPortSettings ResultsPort { get; set; } = new ResultsPortSettings();
        public DisplayboardsSettings Displayboards { get; set; } = new DisplayboardsSettings();
        public ImpulsesPushSettings ImpulsesPush { get; set; } = new ImpulsesPushSettings();
        public ListsSettings Lists { get; set; } = new ListsSettings();
        public PhotofinishSyncSettings PhotofinishSync { get; set; } = new PhotofinishSyncSettings();
        public BulkSenderSettings BulkSender { get; set; } = new BulkSenderSettings();
        public TriggersSettings Triggers { get; set; } = new TriggersSettings();
    }
}
