/*
 * Calls the event web API over HTTP for one set of client and event settings. The constructor
 * stores DeepCopy results of both settings. StartAsync creates the HttpClient and obtains a
 * session id, and the event and user-info calls reuse that client and session, so StartAsync must
 * finish before them. The static linked-accounts check builds its own short-lived client and needs
 * no session. Dispose releases the client once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

using evdaro.Extensions;
using evdaro.Logging;
using evdaro.PelvaNor.WebServer.Event;

namespace evdaro.PelvaNor.WebServer.Events;

[Serializable]
public class EventsClient : IDisposable
{
  private readonly PelvaNorClient _clientFactory;
  private HttpClient _httpClient;
  /// <summary>
  /// Set by StartAsync and sent as the sessid query value with the event and user-info requests.
  /// </summary>
  private string _sessionId;
  private bool _isDisposed;

	public IPelvaNorClientSettings ClientSettings { get; }
	public IPelvaNorEventSettings EventSettings { get; }

	public EventsClient(PelvaNorClient clientFactory, IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
  {
    _clientFactory = clientFactory;
    this.ClientSettings = clientSettings.DeepCopy();
    this.EventSettings = eventSettings.DeepCopy();
  }

  public async Task StartAsync()
  {
    // The online host, or the local server when the event settings select one.
    _httpClient = new HttpClient()
    { 
      BaseAddress = this.EventSettings.BaseUri,
    };
    // If this throws, the client exists but has no session id.
    _sessionId = await EventClient.RefreshAuthenticationAsync(_httpClient, this.ClientSettings, this.EventSettings);
  }

  public async Task<List<EventModel>> GetEventsAsync()
  {
    try
    {
      // Asks for the event name and date settings so that EventModel can fill Name and Date.
      var responseMessage = await _httpClient.GetAsync($"api/public/eventlist?lang=en&AddSettings=EventName,EventDate&sessid={_sessionId}");
      // The later OrderByDescending sets the final order: newest date first, with null dates last
      // because they compare lowest.
      if (responseMessage.IsSuccessStatusCode)
        return (JsonSerializer.Deserialize<List<EventModel>>(await responseMessage.Content.ReadAsStringAsync()))
                				.OrderBy(r => r.Date == null)
                				.OrderByDescending(r => r.Date)
                				.ToList();

      var message = $"Error loading events from server: {responseMessage.StatusCode} {responseMessage.ReasonPhrase}";
      Logging.Logging.Default?.Log(LogTypes.Error, message);
      // A failed status is logged here and logged again by the catch below before it is rethrown.
      throw new Exception(message);
    }
    catch (Exception ex)
    {
      Logging.Logging.Default?.Log(ex, "Exception loading events from server: " + ex.Message);
      // A bare throw keeps the original stack trace.
      throw;
    }
  }

  public async Task<UserInfoModel> GetUserInfoAsync()
  {
    try
    {
      // Same flow as GetEventsAsync: deserialize on success, otherwise log and throw.
      var responseMessage = await _httpClient.GetAsync($"api/public/userinfo?sessid={_sessionId}");
      if (responseMessage.IsSuccessStatusCode)
        return (JsonSerializer.Deserialize<UserInfoModel>(await responseMessage.Content.ReadAsStringAsync()));

      var message = $"Error loading user info from server: {responseMessage.StatusCode} {responseMessage.ReasonPhrase}";
      Logging.Logging.Default?.Log(LogTypes.Error, message);
      throw new Exception(message);
    }
    catch (Exception ex)
    {
      Logging.Logging.Default?.Log(ex, "Exception loading events from server: " + ex.Message);
      throw;
    }
  }  

	/// <summary>
	/// Tries a login to learn whether the credentials map to several accounts. It returns null on
	/// success, returns the account list when the server answers 300 (Ambiguous), and throws for
	/// any other status.
	/// </summary>
	public static async Task<List<AccountModel>> GetLinkedAccountsAsync(IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
	{
		using var httpClient = new HttpClient()
		{
			BaseAddress = eventSettings.BaseUri,
		};

		// An API key, when present, takes precedence over user name and password.
		bool useApiKey = clientSettings.ApiKey.IsNotNullOrEmpty();
		if (useApiKey == false && clientSettings.Username.IsNullOrEmpty() && clientSettings.Password.IsNullOrEmpty())
			throw new Exception("Api Key and Username and password are empty, please enter either.");

		// Without a key, both user name and password are required; one alone throws.
		if (useApiKey == false)
		{
			if (clientSettings.Username.IsNullOrEmpty() || clientSettings.Password.IsNullOrEmpty())
				throw new Exception("Username or password is empty, please enter both in File - Settings first.");
		}
		
		FormUrlEncodedContent content;
		if (useApiKey)
      content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>() {new KeyValuePair<string, string>("apikey", clientSettings.ApiKey)});
			else
      content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>() {new KeyValuePair<string, string>("user", clientSettings.Username), new KeyValuePair<string, string>("pw", clientSettings.Password) });

    // The leading slash resolves against the host root, so any path in BaseUri is ignored.
    using var response = await httpClient.PostAsync("/api/public/login?forceNew=2", content);

		// A plain success means no account choice is needed, which the caller sees as null.
		if (response.IsSuccessStatusCode)
			return null;
		
		// The 300 response body carries the candidate accounts as JSON.
		if (response.StatusCode == System.Net.HttpStatusCode.Ambiguous)
			return await JsonSerializer.DeserializeAsync<List<AccountModel>>(await response.Content.ReadAsStreamAsync());

		// The response body goes into both the log entry and the exception text.
		var message = await response.Content.ReadAsStringAsync();
		string exception = $"Error logging into Race Results: {response.StatusCode} {response.ReasonPhrase} ({message})";
		Logging.Logging.Default?.Log(LogTypes.Warning, $"Not successful logging into RR12: {response.StatusCode} {response.ReasonPhrase} ({message})");
		throw new Exception(exception);
	}

	public void Dispose()
	{
		// Repeated calls do nothing; if StartAsync never ran, there is no client to dispose.
		if (_isDisposed)
			return;
		_httpClient?.Dispose();
		_isDisposed = true;
	}
}
