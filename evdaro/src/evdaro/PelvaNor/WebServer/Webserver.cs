/*
 * Runs a small GenHTTP server that receives webhook posts and turns them into .NET events. Start
 * mounts PelvaNorWebhooksService under api/pelvanor on the configured port. The service finds the
 * server through the static Instance, which the last constructed Webserver sets, and calls its
 * internal raise methods. RemoteRedirectSignalR calls the same methods for hub messages, so
 * subscribers get local and remote data through the same three events.
 */
using GenHTTP.Api.Content;
using GenHTTP.Api.Infrastructure;
using GenHTTP.Api.Protocol;
using GenHTTP.Engine;
using GenHTTP.Modules.Layouting;
using GenHTTP.Modules.Layouting.Provider;
using GenHTTP.Modules.Webservices;
using System.Text;
using evdaro.Competition;

namespace evdaro.PelvaNor.WebServer;

public class Webserver
{
    #region Singleton
    
    public static Webserver? Instance { get; set; }

    #endregion

    #region Public Properties

    public WebserverSettings Settings { get; }

    #endregion

    #region Constructor

    public Webserver(WebserverSettings settings)
    {
        Instance = this;
        Settings = settings;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// When disabled, returns without creating a host, so Stop then does nothing.
    /// </summary>
    public void Start()
    {
        if (!Settings.Enabled)
        {
            return;
        }
         
        // This yields the routes api/pelvanor/time, /newparticipant, /updateparticipant and
        // /exporter.
        var handler = Layout.Create()
            .AddService<PelvaNorWebhooksService>("pelvanor");

        var host = Layout.Create().Add("api", handler);

        _httpServerHost = Host.Create()
            .Handler(host)
            .Port(Settings.LocalPortNr)
            .Start();
    }

    public void Stop()
    {
        _httpServerHost?.Stop();
    }

    #endregion

    #region Events

    // new competitor
    public event EventHandler<NewCompetitorEventArgs>? NewCompetitorReceived;

    internal void RaiseNewCompetitor(NewCompetitorEventArgs args)
    {
        // Handlers run synchronously on the raising thread, which is a request handler for local
        // posts or a hub callback for remote ones.
        NewCompetitorReceived?.Invoke(this, args);
    }

    // update competitor
    public event EventHandler<UpdateCompetitorEventArgs>? UpdateCompetitorReceived;

    internal void RaiseUpdateCompetitor(UpdateCompetitorEventArgs args)
    {
        UpdateCompetitorReceived?.Invoke(this, args);
    }

    // New Raw Data
    public event EventHandler<NewRawDataEventArgs>? NewRawDataReceived;

    internal void RaiseNewRawData(NewRawDataEventArgs args)
    {
        NewRawDataReceived?.Invoke(this, args);
    }
    #endregion

    #region Private Fields

    private IServerHost? _httpServerHost;

    #endregion
}

public class WebserverSettings
{
    public bool Enabled { get; set; } = true;

    public ushort LocalPortNr { get; set; } = 8181;
}

public class PelvaNorWebhooksService
{
    #region Public Endpoints

    /// <summary>
    /// Returns the machine's local time, formatted with the current culture's defaults.
    /// </summary>
    [ResourceMethod(RequestMethod.GET, "time")]
    public string GetTime()
    {
        return DateTime.Now.ToString();
    }

    [ResourceMethod(RequestMethod.POST, "newparticipant")]
    public void PostNewCompetitor(ParticipantWebHookDto dto)
    {
        // Source is not set here, so it keeps the default Local.
        Webserver.Instance!.RaiseNewCompetitor(new NewCompetitorEventArgs
        {
            CompetitorId = dto.CompetitorId,
            Bib = dto.Bib,
            Lastname = dto.Lastname,
        });
    }

    [ResourceMethod(RequestMethod.POST, "updateparticipant")]
    public void PostUpdateCompetitor(ParticipantWebHookDto dto)
    {
        Webserver.Instance!.RaiseUpdateCompetitor(new UpdateCompetitorEventArgs
        {
            CompetitorId = dto.CompetitorId,
            Bib = dto.Bib,
            Lastname = dto.Lastname,
        });
    }

    /// <summary>
    /// A fixed en-US culture makes the decimal time parse with a dot separator whatever the
    /// machine's settings are.
    /// </summary>
    private static readonly System.Globalization.CultureInfo GlobalizationCulture = new("en-US");

    [ResourceMethod(RequestMethod.POST, "exporter")]
    public void PostExporter(IRequest request)
    {
        // Reads the whole body as UTF-8 text of semicolon-separated fields: event ID, timing
        // point, bib and seconds. For example, "12;Finish;105;3725.4" becomes event 12, bib 105 at
        // 3725.4 s. Missing fields or non-numeric values throw before any event is raised.
        var buffer = new byte[request.Content!.Length];

        request.Content.ReadExactly(buffer, 0, buffer.Length);

        var dtoString = Encoding.UTF8.GetString(buffer);
        var values = dtoString.Split(';');

        var dto = new NewRawDataExporterDto
        {
            EventId = int.Parse(values[0]),
            TimingPoint = values[1],
            Bib = int.Parse(values[2]),
            Time = decimal.Parse(values[3], GlobalizationCulture)
        };

        // The time was just parsed, so the null branch never applies here, and Source stays Local.
        Webserver.Instance!.RaiseNewRawData(new NewRawDataEventArgs
        {
            EventId = dto.EventId,
            Bib = dto.Bib,
            TimingPoint = dto.TimingPoint,
            Time = dto.Time == null ? null : Time.FromSeconds(dto.Time.Value)
        });
    }

    #endregion
}
