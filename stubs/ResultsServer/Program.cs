// Stand-in for the results web service (it is not that service): serves on 127.0.0.1 the endpoints that
// evdaro's EventClient and EventsClient call, from the JSON data file given at start (see ResultsStore.cs).
// Start: dotnet run --project stubs/ResultsServer -- stubs/ResultsServer/example.json 8090
// Port 0 takes a free port; the address is printed. Every call but the login needs a session (sessid=).
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace ResultsServer;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length != 2 || !int.TryParse(args[1], out var port))
		{
			Console.Error.WriteLine("Usage: ResultsServer <data.json> <port>");
			Environment.Exit(2);
			return;
		}

		var app = Start(args[0], port);
		Console.WriteLine("Results server stand-in listening on " + string.Join(", ", app.Urls));
		app.WaitForShutdown();
	}

	/// <summary>
	/// Starts the server on 127.0.0.1:port (0 for a free port; app.Urls then names the one taken).
	/// </summary>
	public static WebApplication Start(string dataFile, int port)
	{
		var store = new ResultsStore(dataFile);
		var builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
		var app = builder.Build();
		Map(app, store);
		app.Start();
		return app;
	}

	private static IResult Json(JsonNode? body, int status = 200)
	{
		return Results.Content(body?.ToJsonString() ?? "null", "application/json", Encoding.UTF8, status);
	}

	private static string Query(HttpContext context, string name)
	{
		return context.Request.Query[name].ToString();
	}

	private static string[] QueryList(HttpContext context, string name)
	{
		return Query(context, name).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
	}

	private static void Map(WebApplication app, ResultsStore store)
	{
		app.MapPost("/api/public/login", async (HttpContext context) =>
		{
			var form = await context.Request.ReadFormAsync();
			var (status, body) = store.Login(form["user"], form["pw"], form["apikey"], form["account"]);
			return Json(body, status);
		});
		app.MapGet("/api/public/eventlist", (HttpContext context) => store.UserOfSession(Query(context, "sessid")) == null
			? Results.Text("Not signed in", statusCode: 401)
			: Json(store.EventList(QueryList(context, "AddSettings"))));
		app.MapGet("/api/public/userinfo", (HttpContext context) => store.UserOfSession(Query(context, "sessid")) is { } user
			? Json(store.UserInfo(user))
			: Results.Text("Not signed in", statusCode: 401));

		// Event-relative calls: /{eventId}/...
		MapEvent(app, store, "GET", "api/timingpoints", (c, e, _) => Json(e.TimingPoints()));
		MapEvent(app, store, "GET", "api/multirequest", (c, e, _) => Json(e.MultiRequest(QueryList(c, "requests"))));
		MapEvent(app, store, "GET", "api/webhooks", (c, e, _) => Json(e.Array("Webhooks").DeepClone()));
		MapEvent(app, store, "GET", "api/exporters", (c, e, _) => Json(e.ExportersAndStatus(false)));
		MapEvent(app, store, "GET", "api/exporters/status", (c, e, _) => Json(e.ExportersAndStatus(true)));
		MapEvent(app, store, "POST", "api/exporters/control", (c, e, _) =>
			int.TryParse(Query(c, "id"), out var id) && e.ControlExporter(id, Query(c, "start") == "true")
				? Results.Ok()
				: Results.Text("Unknown exporter", statusCode: 404));
		MapEvent(app, store, "GET", "api/participants/fields", (c, e, _) => Json(e.Fields(QueryList(c, "fields"), Query(c, "filter"))));
		MapEvent(app, store, "POST", "users", (c, e, body) =>
			e.SetValues(body!["values"]!.AsArray(), Query(c, "upsert") == "true") is { } error
				? Results.Text(error, statusCode: 404)
				: Results.Ok());

		MapEvent(app, store, "GET", "api/rawdata", (c, e, _) =>
			Json(new JsonArray(e.RawDataOf(Query(c, "timingpoint"), Query(c, "contest")).Select(r => r.DeepClone()).ToArray())));
		MapEvent(app, store, "POST", "api/rawdata/add", (c, e, body) =>
		{
			var rows = body!.AsArray();
			if (rows.Any(r => !e.HasTimingPoint((string?)r!["TimingPoint"])))
				return Results.Text("Unknown timing point", statusCode: 400);
			e.AddRawData(rows, Query(c, "type"));
			return Results.Ok();
		});
		MapEvent(app, store, "POST", "api/rawdata/delete", (c, e, _) =>
		{
			var rows = e.RawDataOf(Query(c, "timingpoint"), null)
				.Where(r => ResultsStore.Text(r["Bib"]) == Query(c, "bib") && (decimal?)r["Time"] == decimal.Parse(Query(c, "time"), System.Globalization.CultureInfo.InvariantCulture))
				.ToList();
			e.RawData.RemoveAll(rows.Contains);
			return rows.Count > 0 ? Results.Ok() : Results.Text("No such time", statusCode: 404);
		});
		MapEvent(app, store, "POST", "api/rawdata/deleteall", (c, e, _) =>
		{
			var rows = e.RawDataOf(Query(c, "timingpoint"), Query(c, "contest")).ToList();
			e.RawData.RemoveAll(rows.Contains);
			return Results.Ok();
		});
		MapEvent(app, store, "POST", "api/rawdata/valid", (c, e, _) =>
		{
			var row = e.RawData.FirstOrDefault(r => ResultsStore.Text(r["ID"]) == Query(c, "id"));
			if (row == null)
				return Results.Text("No such time", statusCode: 404);
			row["Invalid"] = Query(c, "valid") != "true";
			return Results.Ok();
		});

		MapEvent(app, store, "GET", "api/lists/create", (c, e, _) =>
		{
			var list = e.List(Query(c, "listname"));
			if (list == null)
				return Results.Text("Unknown list", statusCode: 404);
			if (!string.Equals(Query(c, "format"), "JSON", StringComparison.OrdinalIgnoreCase))
				return Results.Text("The stand-in creates lists as JSON only", statusCode: 400);
			return Json(new JsonArray(e.ListRows(list, new[] { Query(c, "contest") }).ToArray()));
		});
		MapEvent(app, store, "GET", "export-lists", (c, e, _) => ExportList(c, e));
		MapEvent(app, store, "GET", "api/certificates/pdf", (c, e, _) =>
		{
			var participant = e.Participants.FirstOrDefault(p => ResultsStore.Text(p["Bib"]) == Query(c, "bib"));
			if (participant == null || !e.Array("Certificates").Any(n => ResultsStore.Text(n) == Query(c, "name")))
				return Results.Text("Unknown certificate or bib", statusCode: 404);
			var lines = new List<string> { Query(c, "name"), ResultsStore.Text(e.Source["EventName"]), "" };
			lines.AddRange(participant.Select(f => $"{f.Key}: {ResultsStore.Text(f.Value)}"));
			return Results.File(TextPdf.Write(lines), "application/pdf");
		});
	}

	/// <summary>
	/// Maps /{eventId}/path: the session and the event are checked, a body is read as JSON, and the
	/// handler runs under the event's lock.
	/// </summary>
	private static void MapEvent(WebApplication app, ResultsStore store, string method, string path, Func<HttpContext, EventData, JsonNode?, IResult> handler)
	{
		app.MapMethods("/{eventId}/" + path, new[] { method }, async (HttpContext context, string eventId) =>
		{
			if (store.UserOfSession(Query(context, "sessid")) == null)
				return Results.Text("Not signed in", statusCode: 401);
			var data = store.Event(eventId);
			if (data == null)
				return Results.Text("Unknown event", statusCode: 404);
			var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
			var body = text.Trim() == "" ? null : JsonNode.Parse(text, ResultsStore.NodeOptions);
			lock (data)
				return handler(context, data, body);
		});
	}

	/// <summary>
	/// A list as a CSV file (separator ",", ";" or "tab"; charset utf-8, utf-8-bom or iso-8859-15) or as
	/// a PDF of text lines. contestids: comma-separated, 0 for all.
	/// </summary>
	private static IResult ExportList(HttpContext context, EventData data)
	{
		var list = data.List(Query(context, "listname"));
		if (list == null)
			return Results.Text("Unknown list", statusCode: 404);

		var format = Query(context, "format").ToLowerInvariant();
		var separator = Query(context, "separator") switch { "tab" => "\t", "" => ";", var given => given };
		var fields = list["Fields"]!.AsArray().Select(f => ResultsStore.Text(f)).ToList();
		var rows = data.ListRows(list, QueryList(context, "contestids"));
		var lines = new List<string> { string.Join(separator, fields) };
		lines.AddRange(rows.Select(r => string.Join(separator, fields.Select(f => r[f] == null ? "" : ResultsStore.Text(r[f])))));

		if (format == "pdf")
			return Results.File(TextPdf.Write(lines), "application/pdf");
		if (format != "csv")
			return Results.Text("The stand-in exports csv and pdf only", statusCode: 400);

		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		Encoding? encoding = Query(context, "charset") switch
		{
			"utf-8-bom" => new UTF8Encoding(true),
			"" or "utf-8" => new UTF8Encoding(false),
			"iso-8859-15" => Encoding.GetEncoding("iso-8859-15"),
			_ => null,
		};
		if (encoding == null)
			return Results.Text("Unknown charset", statusCode: 400);
		var text = string.Join("\r\n", lines) + "\r\n";
		return Results.File(encoding.GetPreamble().Concat(encoding.GetBytes(text)).ToArray(), "text/csv; charset=" + encoding.WebName);
	}
}
