using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Logging;

namespace evdaro.PelvaNor.WebServer.Event;

/// <summary>
/// Reads and writes one event through one session made in StartAsync. Requests go to
/// "{BaseUri}/{EventId}/" with the session ID as the sessid parameter; a failed response is logged
/// and throws.
/// </summary>
public class EventClient
{
	// Paths relative to the event, each used in this one place.
	private const string PathTimingPoints = "api/timingpoints";
	private const string PathMultiRequest = "api/multirequest?requests=";
	private const string PathExporters = "api/exporters";
	private const string PathExporterStatus = "api/exporters/status";
	private const string PathExporterControl = "api/exporters/control";
	private const string PathWebhooks = "api/webhooks";
	private const string PathRawData = "api/rawdata";
	private const string PathAddRawData = "api/rawdata/add";
	private const string PathDeleteRawData = "api/rawdata/delete";
	private const string PathDeleteAllRawData = "api/rawdata/deleteall";
	private const string PathRawDataValidity = "api/rawdata/valid";
	private const string PathFields = "api/participants/fields";
	private const string PathSetFields = "users?upsert=false";
	private const string PathCertificatePdf = "api/certificates/pdf";

	private HttpClient _httpClient;
	private string _sessionId;

	public IPelvaNorClientSettings ClientSettings { get; }
	public IPelvaNorEventSettings EventSettings { get; }

	public EventClient(PelvaNorClient clientFactory, IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
	{
		// Works on copies, so PelvaNorClient sees a change of the caller's settings and makes a new client.
		this.ClientSettings = clientSettings.DeepCopy();
		this.EventSettings = eventSettings.DeepCopy();
	}

	public async Task StartAsync()
	{
		_httpClient = new HttpClient()
		{
			BaseAddress = new Uri(this.EventSettings.BaseUri, Uri.EscapeDataString(this.EventSettings.EventId ?? "") + "/"),
		};
		// Must finish before any other call; the session ID is added to every request.
		_sessionId = await RefreshAuthenticationAsync(_httpClient, this.ClientSettings, this.EventSettings);
	}

	/// <summary>
	/// Signs in with a new session and returns its ID, as EventsClient.GetLinkedAccountsAsync signs in,
	/// naming the linked account of the event settings when one is chosen. 300 Ambiguous (linked accounts
	/// and none chosen) throws AccountIsLinkedException with the accounts; any other failure throws.
	/// </summary>
	public static async Task<string> RefreshAuthenticationAsync(HttpClient httpClient, IPelvaNorClientSettings clientSettings, IPelvaNorEventSettings eventSettings)
	{
		// An API key takes priority; without one, both username and password are needed.
		bool useApiKey = clientSettings.ApiKey.IsNotNullOrEmpty();
		if (useApiKey == false && (clientSettings.Username.IsNullOrEmpty() || clientSettings.Password.IsNullOrEmpty()))
			throw new Exception("Username or password is empty, please enter both in File - Settings first.");

		var form = new List<KeyValuePair<string, string>>();
		if (useApiKey)
			form.Add(new KeyValuePair<string, string>("apikey", clientSettings.ApiKey));
		else
		{
			form.Add(new KeyValuePair<string, string>("user", clientSettings.Username));
			form.Add(new KeyValuePair<string, string>("pw", clientSettings.Password));
		}
		if (eventSettings.LinkedAccountId != null)
			form.Add(new KeyValuePair<string, string>("account", eventSettings.LinkedAccountId.Value.ToString(CultureInfo.InvariantCulture)));

		var response = await httpClient.PostAsync("/api/public/login?forceNew=2", new FormUrlEncodedContent(form));
		var body = await response.Content.ReadAsStringAsync();

		if (response.IsSuccessStatusCode)
			return JsonSerializer.Deserialize<TokenModel>(body).Token;

		if (response.StatusCode == HttpStatusCode.Ambiguous)
			throw new AccountIsLinkedException("The login is linked to several accounts; choose one in the settings.")
			{
				Accounts = JsonSerializer.Deserialize<List<AccountModel>>(body),
			};

		Logging.Logging.Default?.Log(LogTypes.Warning, $"Not successful logging into PelvaNor: {response.StatusCode} {response.ReasonPhrase} ({body})");
		throw new Exception($"Error logging into PelvaNor: {response.StatusCode} {response.ReasonPhrase} ({body})");
	}

	public Task<List<TimingPointModel>> GetTimingPointsAsync()
	{
		return GetJsonAsync<List<TimingPointModel>>(PathTimingPoints, "timing points");
	}

	public async Task<List<ContestModel>> GetContestsAsync()
	{
		return (await GetJsonAsync<ContestMultiRequestModel>(PathMultiRequest + "Contests", "contests")).Contests;
	}

	public async Task<List<ListModel>> GetListsAsync()
	{
		return (await GetJsonAsync<ListMultiRequestModel>(PathMultiRequest + "Listnames", "lists")).Listnames
			.Select(name => new ListModel(name))
			.ToList();
	}

	public async Task<List<CertificateModel>> GetCertificatesAsync()
	{
		return (await GetJsonAsync<CertificateMultiRequestModel>(PathMultiRequest + "Certificates", "certificates")).Certificates
			.Select(name => new CertificateModel(name))
			.ToList();
	}

	/// <summary>
	/// Each exporter with its status, joined by ID; Status stays null for an exporter without one.
	/// </summary>
	public async Task<List<ExporterAndStatusModel>> GetExportersAndStatusAsync()
	{
		var exporters = await GetJsonAsync<List<ExporterModel>>(PathExporters, "exporters");
		var status = await GetJsonAsync<List<ExporterStatusModel>>(PathExporterStatus, "exporter status");
		return exporters
			.Select(e => new ExporterAndStatusModel { Exporter = e, Status = status.FirstOrDefault(s => s.Id == e.Id) })
			.ToList();
	}

	/// <summary>
	/// Starts or stops an exporter and returns all exporters with their new status.
	/// </summary>
	public async Task<List<ExporterAndStatusModel>> ControlExporterAsync(int exporterId, bool start)
	{
		await SendAsync(PostAsync($"{PathExporterControl}?id={exporterId}&start={(start ? "true" : "false")}", null), $"{(start ? "starting" : "stopping")} exporter {exporterId}");
		return await GetExportersAndStatusAsync();
	}

	public Task<List<WebhookModel>> GetWebhooksAsync()
	{
		return GetJsonAsync<List<WebhookModel>>(PathWebhooks, "webhooks");
	}

	/// <summary>
	/// The raw data of a timing point, of one contest's participants when contestId is given.
	/// </summary>
	public async Task<List<RawDataModel>> GetRawDataAsync(string timingPointName, int? contestId)
	{
		var dtos = await GetJsonAsync<List<RawDataDto>>($"{PathRawData}?timingpoint={Uri.EscapeDataString(timingPointName)}{(contestId == null ? "" : "&contest=" + contestId)}", "raw data");
		return dtos.Select(d => new RawDataModel { Id = d.ID, Bib = d.Bib, Time = Time.FromSeconds(d.Time), IsValid = !d.Invalid }).ToList();
	}

	/// <summary>
	/// One FieldModel a participant that matches the filter (e.g. "bib=1 OR bib=2"; none for all),
	/// holding the requested fields, which the server sends as an array in the same order.
	/// </summary>
	public async Task<List<FieldModel>> GetFieldsAsync(IList<string> fields, string filter)
	{
		var rows = await GetJsonAsync<List<JsonElement>>($"{PathFields}?fields={Uri.EscapeDataString(string.Join(",", fields))}{(filter.IsNullOrEmpty() ? "" : "&filter=" + Uri.EscapeDataString(filter))}", "fields");
		return rows.Select(row => new FieldModel(row, fields)).ToList();
	}

	public Task AddTimeAsync(string timingPointName, int bib, Time time)
	{
		return AddTimesAsync(timingPointName, new List<(int bib, Time time)> { (bib, time) });
	}

	public Task AddTimesAsync(string timingPointName, List<(int bib, Time time)> times)
	{
		return AddRawDataAsync(timingPointName, times, "time");
	}

	/// <summary>
	/// A marker is a time without a participant (bib 0).
	/// </summary>
	public Task AddMarkerAsync(string timingPointName, Time time)
	{
		return AddRawDataAsync(timingPointName, new List<(int bib, Time time)> { (0, time) }, "marker");
	}

	public Task AddManualTimeAsync(string timingPointName, int bib, Time time)
	{
		return AddRawDataAsync(timingPointName, new List<(int bib, Time time)> { (bib, time) }, "manual");
	}

	private async Task AddRawDataAsync(string timingPointName, List<(int bib, Time time)> times, string type)
	{
		var dtos = times.Select(t => new RawDataDto { Bib = t.bib, Time = t.time.Value, TimingPoint = timingPointName }).ToList();
		await SendAsync(PostAsync($"{PathAddRawData}?type={type}", Json(dtos)), $"adding {type} data");
	}

	/// <summary>
	/// Deletes the raw data of a bib with exactly this time.
	/// </summary>
	public async Task DeleteTimeAsync(string timingPointName, int bib, Time time)
	{
		await SendAsync(PostAsync($"{PathDeleteRawData}?timingpoint={Uri.EscapeDataString(timingPointName)}&bib={bib}&time={time.Value.ToString(CultureInfo.InvariantCulture)}", null), "deleting raw data");
	}

	/// <summary>
	/// Deletes all raw data of a timing point, only that of one contest's participants when contestId is given.
	/// </summary>
	public async Task DeleteAllTimesAsync(string timingPointName, int? contestId)
	{
		await SendAsync(PostAsync($"{PathDeleteAllRawData}?timingpoint={Uri.EscapeDataString(timingPointName)}{(contestId == null ? "" : "&contest=" + contestId)}", null), "deleting all raw data");
	}

	public async Task SetTimeValidity(int rawDataId, bool isValid)
	{
		await SendAsync(PostAsync($"{PathRawDataValidity}?id={rawDataId}&valid={(isValid ? "true" : "false")}", null), "setting validity of raw data");
	}

	public Task SetFieldAsync(int bib, string fieldName, string value)
	{
		return SetFieldsAsync(new List<(int bib, string fieldName, object value)> { (bib, fieldName, value) });
	}

	/// <summary>
	/// Sets the fields of existing participants, one value object a bib:
	/// {"returnOption":"none","values":[{"bib":12,"Field":value}]}.
	/// </summary>
	public async Task SetFieldsAsync(List<(int bib, string fieldName, object value)> values)
	{
		var rows = values.GroupBy(v => v.bib).Select(g =>
		{
			var row = new Dictionary<string, object> { ["bib"] = g.Key };
			foreach (var v in g)
				row[v.fieldName] = v.value;
			return row;
		}).ToList();
		await SendAsync(PostAsync(PathSetFields, Json(new Dictionary<string, object> { ["returnOption"] = "none", ["values"] = rows })), "setting fields");
	}

	public async Task DownloadCertificatePdfAsync(string certificateName, string filename, int bib)
	{
		var response = await SendAsync(GetAsync($"{PathCertificatePdf}?name={Uri.EscapeDataString(certificateName)}&bib={bib}"), $"downloading certificate {certificateName} for bib {bib}");
		using (var file = new FileStream(filename, FileMode.Create))
		{
			await response.Content.CopyToAsync(file);
		}
	}

	/// <summary>
	/// A GET of a path relative to the event (e.g. "api/lists/create?..."); the response is returned as it is.
	/// </summary>
	public Task<HttpResponseMessage> GetAsync(string url)
	{
		return _httpClient.GetAsync(WithSession(url));
	}

	/// <summary>
	/// A POST to a path relative to the event (e.g. "users?..."); the response is returned as it is.
	/// </summary>
	public Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
	{
		return _httpClient.PostAsync(WithSession(url), content);
	}

	private string WithSession(string url)
	{
		// A full address of another server is sent as it is, without the session.
		if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			return url;
		return url + (url.Contains('?') ? "&" : "?") + "sessid=" + Uri.EscapeDataString(_sessionId);
	}

	private static StringContent Json(object value)
	{
		return new StringContent(JsonSerializer.Serialize(value), Encoding.UTF8, "application/json");
	}

	private async Task<T> GetJsonAsync<T>(string url, string what)
	{
		var response = await SendAsync(GetAsync(url), "loading " + what);
		return JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync());
	}

	private static async Task<HttpResponseMessage> SendAsync(Task<HttpResponseMessage> request, string what)
	{
		var response = await request;
		if (response.IsSuccessStatusCode)
			return response;

		var message = $"Error {what} on server: {response.StatusCode} {response.ReasonPhrase} ({await response.Content.ReadAsStringAsync()})";
		Logging.Logging.Default?.Log(LogTypes.Error, message);
		throw new Exception(message);
	}
}
