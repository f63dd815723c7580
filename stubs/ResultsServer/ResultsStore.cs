// Stand-in for the results web service (it is not that service): holds the users, events, contests, lists,
// certificates, timing points, exporters, webhooks and participants of a JSON data file given at start, and
// keeps in memory what clients post (sessions, times, markers, manual times, field values, exporter states).
// Nothing is written back to the file. Property names are those of the service's JSON (ID, Name, Bib, ...);
// names are matched without regard to case.
using System.Text.Json.Nodes;

namespace ResultsServer;

public class ResultsStore
{
	public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

	private readonly JsonArray _users;
	private readonly Dictionary<string, EventData> _events = new();
	private readonly Dictionary<string, JsonObject> _sessions = new();

	public ResultsStore(string dataFile)
	{
		var root = JsonNode.Parse(File.ReadAllText(dataFile), NodeOptions)!.AsObject();
		_users = root["Users"]?.AsArray() ?? new JsonArray();
		foreach (var item in root["Events"]?.AsArray() ?? new JsonArray())
			_events[Text(item!["ID"])] = new EventData(item.AsObject());
	}

	public static string Text(JsonNode? node)
	{
		if (node is JsonValue value && value.TryGetValue<string>(out var s))
			return s;
		return node?.ToJsonString() ?? "";
	}

	/// <summary>
	/// An API key, when given, is checked alone; otherwise user and password. A user with linked accounts
	/// must name one of them (form field "account"), else the answer is 300 with the account list.
	/// </summary>
	public (int Status, JsonNode Body) Login(string? user, string? password, string? apiKey, string? account)
	{
		var found = _users.FirstOrDefault(u => string.IsNullOrEmpty(apiKey)
			? Text(u!["User"]) == user && Text(u["Password"]) == password
			: Text(u!["ApiKey"]) == apiKey);
		if (found == null)
			return (401, JsonValue.Create("Wrong user name, password or API key")!);

		var accounts = found["Accounts"]?.AsArray();
		if (accounts is { Count: > 0 } && !accounts.Any(a => Text(a!["ID"]) == account))
			return (300, accounts.DeepClone());

		var sessionId = Guid.NewGuid().ToString("N");
		lock (_sessions)
			_sessions[sessionId] = found.AsObject();
		return (200, new JsonObject
		{
			["access_token"] = sessionId,
			["token_type"] = "sessid",
			["expiry"] = DateTimeOffset.Now.AddDays(1),
		});
	}

	public JsonObject? UserOfSession(string? sessionId)
	{
		lock (_sessions)
			return sessionId != null && _sessions.TryGetValue(sessionId, out var user) ? user : null;
	}

	public JsonObject UserInfo(JsonObject user)
	{
		return new JsonObject
		{
			["CustNo"] = user["CustNo"]?.DeepClone(),
			["UserName"] = user["UserName"]?.DeepClone() ?? Text(user["User"]),
			["Userpicture"] = user["Userpicture"]?.DeepClone() ?? "",
		};
	}

	/// <summary>
	/// ID and CheckedOut always; EventName and EventDate only when named in addSettings.
	/// </summary>
	public JsonArray EventList(string[] addSettings)
	{
		var list = new JsonArray();
		foreach (var data in _events.Values)
		{
			var row = new JsonObject { ["ID"] = Text(data.Source["ID"]), ["CheckedOut"] = data.Source["CheckedOut"]?.DeepClone() ?? false };
			foreach (var name in new[] { "EventName", "EventDate" })
				if (addSettings.Contains(name, StringComparer.OrdinalIgnoreCase))
					row[name] = data.Source[name]?.DeepClone();
			list.Add(row);
		}
		return list;
	}

	public EventData? Event(string id)
	{
		return _events.GetValueOrDefault(id);
	}
}

/// <summary>
/// One event of the data file with what clients have posted to it. Callers lock the instance around each use.
/// </summary>
public class EventData
{
	public JsonObject Source { get; }
	public List<JsonObject> Participants { get; }
	public List<JsonObject> RawData { get; } = new();
	public Dictionary<int, JsonObject> ExporterStatus { get; } = new();
	private int _lastRawDataId;

	public EventData(JsonObject source)
	{
		Source = source;
		Participants = Array("Participants").Select(p => p!.AsObject()).ToList();
	}

	public JsonArray Array(string name)
	{
		return Source[name]?.AsArray() ?? new JsonArray();
	}

	private static string Text(JsonNode? node) => ResultsStore.Text(node);

	private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

	public JsonArray TimingPoints()
	{
		return new JsonArray(Array("TimingPoints").Select(t => (JsonNode)new JsonObject { ["Name"] = Text(t) }).ToArray());
	}

	/// <summary>
	/// Answers each requested item (Contests, Listnames, Certificates) under its own name.
	/// </summary>
	public JsonObject MultiRequest(string[] requests)
	{
		var result = new JsonObject();
		foreach (var request in requests)
		{
			if (Same(request, "Contests"))
				result["Contests"] = Array("Contests").DeepClone();
			else if (Same(request, "Listnames"))
				result["Listnames"] = new JsonArray(Array("Lists").Select(l => (JsonNode)Text(l!["Name"])).ToArray());
			else if (Same(request, "Certificates"))
				result["Certificates"] = Array("Certificates").DeepClone();
		}
		return result;
	}

	/// <summary>
	/// Participants of the given contests; none given, or 0, means all.
	/// </summary>
	public IEnumerable<JsonObject> OfContests(string[] contestIds)
	{
		var ids = contestIds.Where(c => c != "" && c != "0").ToArray();
		return Participants.Where(p => ids.Length == 0 || ids.Contains(Text(p["Contest"]))).OrderBy(p => int.TryParse(Text(p["Bib"]), out var bib) ? bib : 0);
	}

	public JsonObject? List(string name)
	{
		return Array("Lists").FirstOrDefault(l => Same(Text(l!["Name"]), name))?.AsObject();
	}

	/// <summary>
	/// One object a participant with the fields of the list, in list order.
	/// </summary>
	public List<JsonObject> ListRows(JsonObject list, string[] contestIds)
	{
		var fields = list["Fields"]!.AsArray().Select(f => Text(f)).ToList();
		return OfContests(contestIds)
			.Select(p => new JsonObject(fields.Select(f => KeyValuePair.Create(f, p[f]?.DeepClone()))))
			.ToList();
	}

	/// <summary>
	/// Filters of the form "a=1 OR b=x AND c=2" (AND binds first); values are compared as text, quotes
	/// around a value are dropped. No filter gives every participant.
	/// </summary>
	public bool Matches(JsonObject participant, string? filter)
	{
		if (string.IsNullOrWhiteSpace(filter))
			return true;
		return filter.Split(" OR ", StringSplitOptions.TrimEntries).Any(any =>
			any.Split(" AND ", StringSplitOptions.TrimEntries).All(term =>
			{
				var parts = term.Split('=', 2, StringSplitOptions.TrimEntries);
				return parts.Length == 2 && Same(Text(participant[parts[0]]), parts[1].Trim('"', '\''));
			}));
	}

	/// <summary>
	/// One array a participant, holding the requested fields in the requested order (null where missing).
	/// </summary>
	public JsonArray Fields(string[] fields, string? filter)
	{
		return new JsonArray(Participants.Where(p => Matches(p, filter))
			.Select(p => (JsonNode)new JsonArray(fields.Select(f => p[f]?.DeepClone()).ToArray()))
			.ToArray());
	}

	/// <summary>
	/// Each value object names its participant by "bib" and sets the other fields. An unknown bib is added
	/// when upsert is true, otherwise the whole post is refused and nothing is set.
	/// </summary>
	public string? SetValues(JsonArray values, bool upsert)
	{
		var rows = values.Select(v => v!.AsObject()).ToList();
		var unknown = rows.Select(v => Text(v["bib"])).Where(b => !Participants.Any(p => Text(p["Bib"]) == b)).ToList();
		if (unknown.Count > 0 && !upsert)
			return "Unknown bib " + string.Join(", ", unknown);

		foreach (var row in rows)
		{
			var participant = Participants.FirstOrDefault(p => Text(p["Bib"]) == Text(row["bib"]));
			if (participant == null)
			{
				participant = new JsonObject(ResultsStore.NodeOptions) { ["Bib"] = row["bib"]!.DeepClone() };
				Participants.Add(participant);
			}
			foreach (var (key, value) in row)
				if (!Same(key, "bib"))
					participant[key] = value?.DeepClone();
		}
		return null;
	}

	public bool HasTimingPoint(string? name)
	{
		return Array("TimingPoints").Any(t => Same(Text(t), name ?? ""));
	}

	/// <summary>
	/// Raw data of a timing point, of the participants of a contest when one is given (markers then drop
	/// out, having no participant).
	/// </summary>
	public IEnumerable<JsonObject> RawDataOf(string? timingPoint, string? contestId)
	{
		var bibs = OfContests(new[] { contestId ?? "" }).Select(p => Text(p["Bib"])).ToHashSet();
		var all = contestId is null or "" or "0";
		return RawData.Where(r => Same(Text(r["TimingPoint"]), timingPoint ?? "") && (all || bibs.Contains(Text(r["Bib"]))));
	}

	/// <summary>
	/// Stores each posted raw data row under a new ID, marked with its type (time, marker or manual).
	/// </summary>
	public void AddRawData(JsonArray rows, string type)
	{
		foreach (var row in rows)
		{
			RawData.Add(new JsonObject(ResultsStore.NodeOptions)
			{
				["ID"] = ++_lastRawDataId,
				["Bib"] = row!["Bib"]?.DeepClone() ?? 0,
				["Time"] = row["Time"]?.DeepClone(),
				["TimingPoint"] = Text(row["TimingPoint"]),
				["Invalid"] = row["Invalid"]?.DeepClone() ?? false,
				["Type"] = type,
			});
		}
	}

	public JsonArray ExportersAndStatus(bool status)
	{
		return status
			? new JsonArray(ExporterStatus.Values.Select(s => s.DeepClone()).ToArray())
			: Array("Exporters").DeepClone().AsArray();
	}

	/// <summary>
	/// Starting unpauses the exporter, stopping pauses it. The stand-in sends nothing to the exporter's
	/// destination, so it never reports one as connected and counts no triggers.
	/// </summary>
	public bool ControlExporter(int id, bool start)
	{
		if (!Array("Exporters").Any(e => Text(e!["ID"]) == id.ToString()))
			return false;
		ExporterStatus[id] = new JsonObject
		{
			["ExporterID"] = id,
			["Paused"] = !start,
			["Connected"] = false,
			["TriggerRead"] = 0,
			["TriggerWritten"] = 0,
		};
		return true;
	}
}
