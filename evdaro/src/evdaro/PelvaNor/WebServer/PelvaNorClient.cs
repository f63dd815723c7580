/*
 * Keeps the current client and event settings and hands out cached EventClient and EventsClient
 * instances built from them. Each getter drops its cached client when forced to, or when that
 * client's settings no longer match the current ones under the interfaces' static Equals. It then
 * builds a new client and awaits StartAsync before caching it. The most recently constructed
 * PelvaNorClient is published through the static Instance.
 */
using evdaro.Wpf;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.PelvaNor.WebServer.Events;

namespace evdaro.PelvaNor.WebServer;

public interface IPelvaNorClientSettings : IEquatable<IPelvaNorClientSettings>
{
    string Username { get; set; }
    string Password { get; set; }
    string ApiKey { get; set; }
    TimeSpan WaitTimeOnline { get; set; }
    /// <summary>
    /// Compares only Username, Password and ApiKey, so WaitTimeOnline is ignored; two null settings
    /// compare equal.
    /// </summary>
    public static bool Equals(IPelvaNorClientSettings? x, IPelvaNorClientSettings? y)
    {
        if (x?.Username == y?.Username && x?.Password == y?.Password && x?.ApiKey == y?.ApiKey)
        {
            return true;
        }

        return false;
    }
}


public class PelvaNorClient : NotifyPropertyChanged
{
    private EventClient? _eventClient;
    private EventsClient? _eventsClient;

    public IPelvaNorClientSettings ClientSettings { get; private set; }
    public IPelvaNorEventSettings EventSettings { get; set; }
 
    public static PelvaNorClient? Instance { get; set; }

    public PelvaNorClient(IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
    {
        ClientSettings = clientSettings;
        EventSettings = eventSettings;

        Instance = this;
    }

    public async Task<EventClient> GetEventClientAsync(bool forceNewClient = false)
    {
        // Because && binds tighter than ||, the settings check applies only when a client is
        // cached, while forceNewClient alone always clears it.
        if (forceNewClient || 
            _eventClient != null &&
            (!IPelvaNorClientSettings.Equals(_eventClient?.ClientSettings, ClientSettings) ||
            !IPelvaNorEventSettings.Equals(_eventClient?.EventSettings, EventSettings)))
        {
            _eventClient = null;
        }

        if (_eventClient == null)
        {
            var newClient = new EventClient(this, ClientSettings, EventSettings);
            // The client is cached only after StartAsync completes, so if starting throws, the
            // field stays null and the next call tries again.
            await newClient.StartAsync();
            _eventClient = newClient;
        }
        return _eventClient;
    }

    public async Task<EventsClient> GetEventsClientAsync(bool forceNewClient = false)
    {
        if (forceNewClient || _eventsClient != null &&
            (!IPelvaNorClientSettings.Equals(_eventsClient?.ClientSettings, ClientSettings) ||
            !IPelvaNorEventSettings.Equals(_eventsClient?.EventSettings, EventSettings)))
        {
            _eventsClient?.Dispose();
            _eventsClient = null;
        }

        if (_eventsClient == null)
        {
            var newClient = new EventsClient(this, ClientSettings, EventSettings);
            await newClient.StartAsync();
            _eventsClient = newClient;
        }

        return _eventsClient;
    }

    /// <summary>
    /// Swaps both settings without touching the cached clients; the next getter call sees the
    /// mismatch and rebuilds.
    /// </summary>
    public void Initialize(IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
    {
        ClientSettings = clientSettings;
        EventSettings = eventSettings;
    }


}
