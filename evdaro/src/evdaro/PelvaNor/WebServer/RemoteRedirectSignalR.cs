/*
 * Relays messages from a remote SignalR hub into the local Webserver, so remote participant and
 * timing updates reach the same handlers as local webhooks. Connect needs a stored event ID and
 * enabled settings. It builds a hub connection, starts it on a background task and joins the
 * event's group. It also maps three hub messages to the Webserver's raise methods, marked as
 * Remote. ConnectionState drives the retries: a closed link or a failed start reconnects after
 * five seconds unless the state has meanwhile become Disconnected or left Connecting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using evdaro.Communication;
using evdaro.Extensions;
using Microsoft.AspNetCore.SignalR.Client;
using evdaro.Competition;
using System.Runtime.CompilerServices;

namespace evdaro.PelvaNor.WebServer;

public class RemoteRedirectSignalR : ICommunicationControl
{
    #region Private Fields

    private HubConnection? _connection;
    private ConnectionState _connectionState = ConnectionState.Disconnected;

    #endregion
    #region Public Properties

    /// <summary>
    /// Comes from the settings' ToString, giving the base URL and a disabled marker.
    /// </summary>
    public string? InfoString => Settings.ToString();

    public RemoteRedirectSignalRSettings Settings { get; set; }

    /// <summary>
    /// Every set raises PropertyChanged, even when the value is unchanged.
    /// </summary>
    public ConnectionState ConnectionState
    {
        get => _connectionState;
        set
        {
            _connectionState = value;
            OnPropertyChanged(nameof(ConnectionState));
        }
    }

    #endregion
    #region Constructor

    public RemoteRedirectSignalR(RemoteRedirectSignalRSettings settings, Webserver localWebServer)
    {
        Settings = settings;
        _localWebServer = localWebServer;
    }
    private readonly Webserver _localWebServer;

    #endregion

    #region Public Events

    public event EventHandler<ClientConnectionStateChangedEventArgs>? ClientConnectionStateChanged;
    public event EventHandler<ConnectionStateChangedEventArgs>? ConnectionStateChanged;
    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region Methods

    /// <summary>
    /// Stores the event ID so that later parameterless Connect and Reconnect calls join the same
    /// group.
    /// </summary>
    public void Connect(string eventId)
    {
        _eventId = eventId;
        Connect();
    }

    public void Connect()
    {
        // Without an event ID there is no group to join, so nothing is built or reported.
        if (_eventId == null)
        {
            return;
        }
        if (!Settings.Enabled)
        {
            return;
        }

        OnConnectionStateChanged(ConnectionState.Connecting);

        _connection = new HubConnectionBuilder()
            .WithUrl(Settings.BaseUrl.WithEnding("/") + "hubs/pelvanorexchange")
            .Build();

        // An explicit Disconnect sets the state to Disconnected before stopping, so this handler
        // then skips the retry. Any other close is reported and, after five seconds, Connect
        // builds a fresh connection.
        _connection.Closed += async (error) =>
        {
            if (ConnectionState == ConnectionState.Disconnected)
            {
                return;
            }

            OnConnectionStateChanged(ConnectionState.Disconnected);
            await Task.Delay(5000);
            Connect();
        };

        //Connect to Server and Join group
        Task.Run(async () =>
        {
            // Starting runs on a background task, so Connect returns at once without waiting for
            // the hub.
            try
            {
                await _connection.StartAsync();
            }
            catch
            {
                // A failed start is retried after five seconds only if the state is still
                // Connecting, so a Disconnect in the meantime cancels the retry.
                Task.Run(async () =>
                {
                    await Task.Delay(5000);

                    if (ConnectionState == ConnectionState.Connecting)
                    {
                        Reconnect();
                    }
                });
                return;
            }

            // Connected is reported as soon as the transport is up, before the group join has
            // succeeded.
            OnConnectionStateChanged(ConnectionState.Connected);

            try
            {
                // Joining the group named by the event ID limits incoming messages to that event;
                // if the join fails, the whole connection is torn down and rebuilt.
                await _connection.InvokeAsync("JoinGroup", _eventId);
            }
            catch
            {
                Reconnect();
                return;
            }
        });


        //New Participant registered
        _connection.On<ParticipantWebHookDto>("OnNewParticipant", (dto) =>
        {
            // Copies bib, competitor ID and last name from the webhook values and tags the event
            // as Remote, so handlers can tell it apart from local posts.
            _localWebServer.RaiseNewCompetitor(new NewCompetitorEventArgs
            {
                Bib = dto.Bib,
                CompetitorId = dto.CompetitorId,
                Lastname = dto.Lastname,
                Source = WebServerEventArgs.WebHookSources.Remote
            });
        });

        //Updated Participant
        _connection.On<ParticipantWebHookDto>("OnUpdateParticipant", (dto) =>
        {
            _localWebServer.RaiseUpdateCompetitor(new UpdateCompetitorEventArgs
            {
                Bib = dto.Bib,
                CompetitorId = dto.CompetitorId,
                Lastname = dto.Lastname,
                Source = WebServerEventArgs.WebHookSources.Remote
            });
        });

        //Raw data
        _connection.On<NewRawDataExporterDto>("OnNewRawData", (dto) =>
        {
            // The hub sends the time as decimal seconds; null stays null, and any other value
            // becomes a Time through Time.FromSeconds.
            _localWebServer.RaiseNewRawData(new NewRawDataEventArgs
            {
                EventId = dto.EventId,
                Bib = dto.Bib,
                TimingPoint = dto.TimingPoint,
                Time = dto.Time == null ? null : Time.FromSeconds(dto.Time.Value),
                Source = WebServerEventArgs.WebHookSources.Remote
            });
        });

    }

    private string? _eventId;

    /// <summary>
    /// With isReconnect true, the state and ConnectionStateChanged are left untouched; Reconnect
    /// itself passes false.
    /// </summary>
    public void Disconnect(bool isReconnect = false)
    {
        if (!isReconnect)
        {
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        try
        {
            // Blocks the caller until the hub has stopped. Errors from stopping or disposing are
            // swallowed, and the field is cleared either way.
            _connection?.StopAsync().Wait();
            _connection?.DisposeAsync();
        }
        catch
        {
            // ignored
        }
        finally
        {
            _connection = null;
        }
    }

    public void Reconnect(string eventId)
    {
        _eventId = eventId;
        Reconnect();
    }

    /// <summary>
    /// Reports Disconnected while tearing down, then Connecting as the new connection is built with
    /// the stored event ID.
    /// </summary>
    public void Reconnect()
    {
        Disconnect();
        Connect();
    }

    /// <summary>
    /// Reads the old state before assigning the new one, so the event carries both, for example
    /// Connecting then Connected.
    /// </summary>
    public void OnConnectionStateChanged(ConnectionState newState)
    {
        var oldState = ConnectionState;
        ConnectionState = newState;

        ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(newState, oldState));
    }

    public object GetSettings()
    {
        return Settings;
    }

    public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    public void Dispose()
    {
    }
}

/// <summary>
/// Shown as an expandable object; BaseUrl is the address the hub path is appended to.
/// </summary>
[Serializable]
[TypeConverter(typeof(Settings.ExpandableObjectConverter<RemoteRedirectSignalRSettings>))]
public class RemoteRedirectSignalRSettings : ICommunicationSettings
{
    #region Public Properties

    public string BaseUrl { get; set; } = "https://exchange.example";

    /// <summary>
    /// Setting this raises PropertyChanged named "Enabled" through CallerMemberName, and Connect
    /// reads it each time it runs.
    /// </summary>
    public bool Enabled { get => _enabled; set { _enabled = value; OnPropertyChanged(); } }

    #endregion

    public event PropertyChangedEventHandler? PropertyChanged;

    public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public override string ToString()
    {
        // An enabled setting yields the URL plus a trailing space, while a disabled one appends "
        // (Disabled)" after two spaces.
        return BaseUrl + " " + (Enabled ? "" : " (Disabled)");
    }

    /// <summary>
    /// Defaults to true, so new settings connect unless switched off.
    /// </summary>
    private bool _enabled = true;
}
