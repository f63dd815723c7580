/*
 * Keeps photofinish results, loaded from a local file or received over a socket, in step with the
 * raw times of one timing point on the server. UpdateResultStates compares both sides and tags
 * every entry. SyncResultsAsync uses those tags to delete server times, when that is configured,
 * and to add local times, then sends ranks in a separate request. A file watcher reloads the
 * chosen file when it changes and, if auto sync is on, syncs and reads the server data back under
 * a semaphore. Settings must be set, normally by InitializeConfigAsync, before most members are
 * used, since they read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Communication;
using evdaro.Competition;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.PelvaNor.WebServer;
using evdaro.Wpf;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.PhotofinishSync;

public class PhotofinishSync : NotifyPropertyChanged
{
	private App app = System.Windows.Application.Current as App;
	private PelvaNorRawDataHolder pelvaNorRawData;
	private PhotofinishSocketModel socketResults = new PhotofinishSocketModel();
	private PhotofinishFileModel fileResults = new PhotofinishFileModel();
	private FileSystemWatcher fileWatcher;
	/// <summary>
	/// Initial and maximum count of one, so at most one auto sync holds it; it is released in a
	/// finally block.
	/// </summary>
	private readonly System.Threading.SemaphoreSlim autoSync = new System.Threading.SemaphoreSlim(1, 1);
	private PhotofinishSyncSettings settings;
	public Communication.PelvaNor Converter { get; set; }
	public PhotofinishSocketPort ResultsPort { get; set; }
	public PhotofinishSyncSettings Settings
	{
		get => settings;
		set
		{
			// Assigning the same or an equal settings object raises no change notifications.
			if (object.Equals(value, settings))
			{
				return;
			}
			settings = value;
			OnPropertyChanged("Settings");
			// PhotofinishResults depends on Settings.Mode and on both result models, so each of
			// these setters also announces it.
			OnPropertyChanged("PhotofinishResults");
		}
	}
	public PelvaNorRawDataHolder PelvaNorRawData
	{
		get => pelvaNorRawData;
		set
		{
			pelvaNorRawData = value;
			OnPropertyChanged("PelvaNorRawData");
		}
	}
	public PhotofinishSocketModel SocketResults
	{
		get => socketResults;
		set
		{
			socketResults = value;
			OnPropertyChanged("SocketResults");
			OnPropertyChanged("PhotofinishResults");
		}
	}
	public PhotofinishFileModel FileResults
	{
		get => fileResults;
		set
		{
			fileResults = value;
			OnPropertyChanged("FileResults");
			OnPropertyChanged("PhotofinishResults");
		}
	}
	/// <summary>
	/// File mode selects the file model and every other mode selects the socket model; reading this
	/// while Settings is null throws.
	/// </summary>
	public PhotofinishBaseModel PhotofinishResults => Settings.Mode ==
		PhotofinishSyncModes.File
		? FileResults
		: SocketResults;
	public PhotofinishSync(Communication.PelvaNor converter)
	{
		Converter = converter;
		// The watcher gets no path and raising is not enabled until a file is loaded, so it
		// reports nothing before then.
		fileWatcher = new FileSystemWatcher();
		fileWatcher.Changed += OnPhotofinishFileChanged;
		fileWatcher.Renamed += OnPhotofinishFileChanged;
		ResultsPort = new PhotofinishSocketPort(this);
		ResultsPort.Connect();
	}
	public async Task InitializeConfigAsync()
	{
		Settings =
			(
				System.Windows.Application.Current as App
			).AppHelper.Config.Value.PhotofinishSync;
		// Auto sync always starts off, whatever the stored config holds, and must be switched on
		// before file changes reach the server.
		Settings.AutoSyncPhotofinish = false;
		ResultsPort.InitializeConfig();
		await LoadRawDataFromServerAsync(wait: false);
	}
	internal async Task LoadPhotofinishFileAsync(string fileName)
	{
		// The name is stored before the extension check, so an unsupported file still becomes the
		// watched name but loads nothing.
		Settings.
				PhotofinishFilename = fileName;
		// The comparison ignores case, so "heat1.ZIP" and "heat1.lif" both match.
		if (fileName.EndsWith(".Zip", StringComparison.CurrentCultureIgnoreCase))
		{
			await LoadPhotofinishFileAsync(
					fileName,

					new ZipHandler()
				);
		}
		else if (
			fileName.EndsWith(".Lif", StringComparison.CurrentCultureIgnoreCase)
		)
		{
			await LoadPhotofinishFileAsync(
					fileName,

					new PhotofinishParserMobileTiming()
				);
		}
	}

	private async Task LoadPhotofinishFileAsync(string fileName, IPhotofinishParser parser)
	{
		// The watcher covers the whole directory; the change handler filters by file name.
		fileWatcher.Path =
			System.IO.Path.GetDirectoryName(fileName);
		fileWatcher.EnableRaisingEvents = true;
		
		FileResults =
			await parser.Parse(fileName) as
				PhotofinishFileModel;
		app.Log.Log(
			$"PhotofinishResults has {FileResults.Results.Count} results");
		// Re-tags the new results against the server data already held.
		UpdateResultStates();
	}
	private async void
		OnPhotofinishFileChanged(
		object sender,
		FileSystemEventArgs

			e
	)
	{
		// Only events for the chosen file continue; e.Name is compared with the file-name part of
		// the stored path, ignoring case.
		if (!e.Name.Equals(System.IO.Path.GetFileName(Settings.PhotofinishFilename), System.StringComparison.CurrentCultureIgnoreCase))
		{
			return;
		}
		// Gives the writer time to finish; an IOException, such as a locked file, leads to one
		// more attempt after another 500 ms, while any other error is logged and ends the handler.
		await System.Threading.Tasks.Task.Delay(300);
		int retry = 0;
		try
		{
			await LoadPhotofinishFileAsync(Settings.PhotofinishFilename);
		}
		catch (System.IO.IOException)
		{
			retry = 1;
		}
		catch (System.Exception ex)
		{
			app.Log.Log("Fehler beim lesen der Datei: " + ex.Message + "\n\n");
			return;
		}
		if (retry == 1)
		{
			app.Log.Log("Datei noch beschrieben");
			await System.Threading.Tasks.Task.Delay(500);
			try
			{
				await LoadPhotofinishFileAsync(Settings.PhotofinishFilename);
			}
			catch (System.Exception ex)
			{
				app.Log.Log("Fehler beim lesen der Datei: " + ex.Message + "\n\n");
				return;
			}
		}
		app.Log.Log("Datei Daten aktualisiert");
		UpdateResultStates();
		if (Settings.AutoSyncPhotofinish)
		{
			app.Log.Log("Auto Sync Enabled, Sync Results");
			// One save raises several Changed events: one sync runs at a time, so the next one
			// compares with the server's data read back after it and sends nothing twice.
			await autoSync.WaitAsync();
			try
			{
				(int Added, int Deleted) counts = await SyncResultsAsync();
				// Reads back with wait set to true, so the next comparison sees what this sync
				// sent.
				await LoadRawDataFromServerAsync(wait: true);
				app.Log.Log("AutoSync Results: " + ((counts.Deleted <= 0 && counts.Added <= 0)
					? "keine Änderungen"
					: $"{counts.Deleted} Ergebnisse gelöscht und {counts.Added} neue Ergebnisse") + "\n\n");
			}
			catch (System.Exception ex)
			{
				app.Log.Log(ex, Localization.Strings.ExceptionSendingTimes.Format(ex.Message));
			}
			finally
			{
				autoSync.Release();
			}
		}
		else
		{
			app.Log.Log("no autosync enabled, no sync");
		}
	}

	internal async Task LoadRawDataFromServerAsync(bool
		wait
	)
	{
		PelvaNorRawData =
			await Converter.
				GetRawDataFromServerAsync(Settings.PelvaNorTimingPointName, Settings.PelvaNorContestId, wait:
					wait
				);
		UpdateResultStates();
	}

	internal void UpdateResultStates()
	{
		// A missing side is treated as empty, so every entry on the other side ends up
		// BibNotOnOtherSide.
		List<PelvaNorRawData> rawTimes = PelvaNorRawData?.RawData ?? new List<PelvaNorRawData>();
		ObservableCollection<PhotofinishResult> results = PhotofinishResults?.Results ?? new ObservableCollection<PhotofinishResult>();
		foreach (PhotofinishResult result in results)
		{
			// A zero or empty time of day is flagged before the duplicate check, so a zero-time entry
			// never counts as synced even if its bib is unique.
			if ((result.Time?.Value ?? 0L) == 0L)
			{
				result.State = ResultState.ZeroTime;
				continue;
			}
			// Any bib appearing more than once locally or on the server is excluded from matching,
			// since it is unclear which entry belongs on the server; a sync that deletes the server's
			// duplicates sends the local result again.
			if (results.Count((PhotofinishResult r) => r.Bib == result.Bib) > 1 || rawTimes.Count((PelvaNorRawData r) => r.Bib == result.Bib?.BibInteger) > 1)
			{
				result.State = ResultState.MultipleResultsSameBib;
				continue;
			}
			// Only unique bibs reach this point, so the first match is the only one.
			PelvaNorRawData pelvaNorRawData = rawTimes.FirstOrDefault((PelvaNorRawData r) => r.Bib == result.Bib?.BibInteger);
			if (pelvaNorRawData != null)
			{
				// The server time is compared with the time of day or the runtime, as
				// SyncTimeOfDayToServer selects; e.g. runtime 61.20 against server 61.20 gives
				// Synced, against 61.30 gives TimeDiffers.
				result.State = ((pelvaNorRawData.Time.Value == (Settings.SyncTimeOfDayToServer
					? result.Time.Value
					: result.Runtime.Value)) ? ResultState.Synced : ResultState.TimeDiffers);
			}
			else
			{
				result.State = ResultState.BibNotOnOtherSide;
			}
		}
		// Server entries get no zero-time check, and only server-side duplicates mark them as
		// multiple; a bib twice locally but once on the server is compared with the first local
		// entry.
		foreach (PelvaNorRawData rawData in rawTimes)
		{
			if (rawTimes.Count((PelvaNorRawData r) => r.Bib == rawData.Bib) > 1)
			{
				rawData.State = ResultState.MultipleResultsSameBib;
				continue;
			}
			PhotofinishResult photofinishResult = results.FirstOrDefault((PhotofinishResult r) => r.Bib?.BibInteger == rawData.Bib);
			if (photofinishResult != null)
			{
				rawData.State = (((Settings.SyncTimeOfDayToServer
					? photofinishResult.Time.Value
					: photofinishResult.Runtime.Value) == rawData.Time.Value)
					? ResultState.Synced
					: ResultState.TimeDiffers);
			}
			else
			{
				rawData.State = ResultState.BibNotOnOtherSide;
			}
		}
	}

	internal async Task<(int Added, int Deleted)> SyncResultsAsync()
	{
		List<PelvaNorRawData> rawTimes = PelvaNorRawData?.RawData ?? new List<PelvaNorRawData>();
		ObservableCollection<PhotofinishResult> results = PhotofinishResults?.Results ?? new ObservableCollection<PhotofinishResult>();
		int added = 0;
		int deleted = 0;
		if (rawTimes == null || results == null)
		{
			return (added, deleted);
		}
		// Refreshes the tags so deletion and selection use current data.
		UpdateResultStates();
		if (Settings.DeleteRawTimesNotPresentLocallyFromServer)
		{
			// Every server entry not Synced is deleted, including TimeDiffers, duplicates and bibs
			// absent locally; ToList takes a snapshot so the loop does not read the list while
			// deleting.
			foreach (PelvaNorRawData item in rawTimes.Where((PelvaNorRawData r) => r.State != ResultState.Synced).ToList())
			{
				deleted++;
				await Converter.DeleteTimeAsync(Settings.PelvaNorTimingPointName, item);
			}
		}
		List<PhotofinishResult> toSync = (from r in results
			where r.
				NeedsSyncing
			select r).
				ToList();
		List<(int, Time)> times = new List<(int, Time)>();
		List<(int, int)> ranks = new List<(int, int)>();
		foreach (PhotofinishResult r2 in toSync)
		{
			// Counts queued results, not results the server confirmed.
			added++;
			times.Add((r2.Bib.BibInteger, Settings.SyncTimeOfDayToServer ? r2.Time : r2.Runtime));
			ranks.Add((r2.Bib.BibInteger, r2.Rank));
		}
		// All times go in one call, and ranks are sent only after it returns.
		await Converter.AddTimesAsync(Settings.PelvaNorTimingPointName, times);
		await AddPhotofinishRanksAsync(ranks);
		return (added, deleted);
	}

	/// <summary>
	/// Skipped when no rank field name is configured; each entry becomes a JSON object such as
	/// {"bib": 12, "Place": 3}, where "Place" is the configured field name.
	/// </summary>
	public async Task AddPhotofinishRanksAsync(List<(int bib, int rank)> ranks)
	{
		if (!Settings.PhotofinishRankFieldName.IsNullOrEmpty())
		{
			try
			{
				EventClient eventClient = await Converter.GetEventClientAsync(false);
				List<object> values = new List<object>();
				foreach (var (bib, rank) in ranks)
				{
					string item = $"{{\"bib\": {bib}, \"{Settings.PhotofinishRankFieldName}\": {rank}}}";
					values.Add(item);
				}
				string content = "{\"returnOption\": \"none\", \"values\": [" + string.Join(", ", values) + "]}";
				// All ranks go in a single POST, and the response body is logged either way.
				HttpResponseMessage httpResponseMessage = await eventClient.PostAsync("users?&update=false&upsert=true", new StringContent(content));
				string text = await httpResponseMessage.Content.ReadAsStringAsync();
				if (httpResponseMessage.IsSuccessStatusCode)
				{
					app.Log.Log("Fotofinishranks Added: " + string.Join(", ", ranks.Select(((int bib, int rank) t) => $"{t.bib}:{t.rank}")) + "\nHTTP response body: " + text + "\n\n");
				}
				else
				{
					app.Log.Log("Fotofinishranks nicht Added: " + string.Join(", ", ranks.Select(((int bib, int rank) t) => $"{t.bib},{t.rank}")) + "\nHTTP " + $"Error: {httpResponseMessage.StatusCode} {httpResponseMessage.ReasonPhrase}" + "\nHTTP response body: " + text + "\n\n");
				}
			}
			catch (System.Exception innerException)
			{
				app.Log.Log(innerException, "Fotofinishranks nicht Added: " + string.Join(", ", ranks.Select(((int bib, int rank) t) => $"{t.bib}:{t.rank}")) + "\nHTTP Error: " + innerException.Message + "\n\n");
			}
		}
	}

	/// <summary>
	/// Uploads every result marked CanBeUploaded without comparing states or deleting anything on
	/// the server.
	/// </summary>
	public async Task UploadPhotofinishResultsAsync()
	{
		ObservableCollection<PhotofinishResult> results = PhotofinishResults?.Results;
		if (results == null)
		{
			return;
		}
		List<(int, Time)> times = new List<(int, Time)>();
		List<(int, int)> ranks = new List<(int, int)>();
		foreach (PhotofinishResult item in results.Where((PhotofinishResult r) => r.CanBeUploaded))
		{
			times.
				Add((item.Bib.BibInteger, Settings.SyncTimeOfDayToServer ? item.Time :
					item
					.Runtime
				));
			ranks.Add((item.Bib.BibInteger, item.Rank));
		}
		await Converter.AddTimesAsync(Settings.PelvaNorTimingPointName, times);
		await AddPhotofinishRanksAsync(ranks);
		// The online check reads the Config value, while the wait time comes from Settings.
		if (app.AppHelper.Config.Value.Converter.UsePelvaNorOnline)
		{
			await System.Threading.Tasks.Task.Delay(app.AppHelper.Settings.Value.Converter.
					WaitTimeOnlineSafe
			);
		}
	}
}
