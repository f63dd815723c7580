/*
 * Downloads result lists from the event server into local files, one file per set, and then merges
 * them into one combined file per group. Export(group) shows the wait indicator around ExportSafe.
 * ExportSafe first deletes the old set and group files. It then fetches each set through the
 * per-set Export, which writes the server response to disk and stamps credits on it when the app
 * is unlicensed. Finally it merges the set files with groupToPdf or groupToCsv, chosen by the
 * group's export type. Settings must be assigned, for example by InitializeConfig, before any
 * export reads OpenAfterExport.
 */
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.Wpf;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Localization;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace PelvaNorExchange.ListsExporter;

public class ListsExporter : NotifyPropertyChanged
{
	private App app;
	private Communication.PelvaNor convert;

	private ListsSettings settings;
	/// <summary>
	/// Raises a change notification only when the new value differs, so assigning the same settings
	/// object again stays silent.
	/// </summary>
	public ListsSettings Settings { get => settings; set { if (object.Equals(value, settings)) return; settings = value; OnPropertyChanged(); } }

	public ListsExporter(Communication.PelvaNor converter)
	{
		app = Application.Current as App;
		convert = converter;
	}

	public void InitializeConfig()
	{
		// Settings stays null until this method or the setter runs, and every export path reads
		// Settings.OpenAfterExport.
		Settings = app.AppHelper.Config.Value.Lists;
	}

	internal async Task Export(ListsExportGroup group)
	{
		app.ShowWait(string.Format(Strings.ExportGroup, group.Name));
		await ExportSafe(group);
		app.HideWait();
	}
	private async Task ExportSafe(ListsExportGroup group)
	{
		// Registers the code-page encodings so that the ISO-8859-15 charset can be resolved
		// through Encoding.GetEncoding on .NET Core and later.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

		// Computed before the deletions; getExportFilename also creates the target directory when
		// it is missing.
		string group_filename = getExportFilename(group);

		// Remove existing files
		try
		{
			app.ShowWait(Strings.RemovingExistingSetOrGroupFiles + " " + group.Name);
			// Old files are removed first, so the combining step never merges a set file left over
			// from an earlier run; any deletion error aborts the whole export.
			foreach (ListsExportSet list in group.Sets)
			{
				string filename = list.GetFilename(group, true);
				if (File.Exists(filename))
					File.Delete(filename);
			}

			if (File.Exists(group_filename))
				File.Delete(group_filename);
		}
		catch (Exception ex)
		{
			MessageBox.Show(Strings.ErrorDeletingFiles + ": " + ex.Message, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
			return;
		}

		// Export sets
		app.ShowWait(Strings.ExportingSetsForGroup + " " + group.Name);
		// set_index only feeds the progress text; a set that throws ends the method, so the count
		// never skips.
		int set_index = 0;
		foreach (ListsExportSet set in group.Sets)
		{
			try
			{
				app.ShowWait($"Exporting set {set.DisplayName}, set {set_index + 1} of {group.Sets.Count}");

				string filename = set.GetFilename(group, true);
				// Passing true keeps the per-set export from opening each file, so only the
				// combined file is opened. A non-success server response shows a message without
				// throwing, and the loop goes on to the next set.
				await Export(group, set, filename, true);

				set_index++;
			}
			catch (Exception ex)
			{
				MessageBox.Show(Strings.ErrorExportingSet + set.Name + ": " + ex.Message, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
		}

		// Export group
		try
		{
			// Reached only when no set fetch threw; errors raised here are shown but not rethrown.
			switch (group.ExportType)
			{
				case ExportTypes.Pdf:
					groupToPdf(group);
					break;
				case ExportTypes.Csv:
					groupToCsv(group);
					break;
				default:
					throw new NotSupportedException();
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show("Error creating combined export: " + ex.Message, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}

	private void groupToPdf(ListsExportGroup group)
	{
		string group_filename = getExportFilename(group);

		PdfDocument document = new PdfDocument();
		document.DocumentInformation.Creator = "PelvaNorExchange";
		document.DocumentInformation.Title = group.Name;
		document.DocumentInformation.Subject = group.Name;
		document.DocumentInformation.Author = app.License.GetLicenseeName();

		// The set documents stay open until the output is saved, as the imported pages read from them.
		List<PdfLoadedDocument> loaded_documents = new List<PdfLoadedDocument>();
		int set_index = 0;
		// Sets are merged in Order, not in the collection order used while fetching.
		foreach (ListsExportSet set in group.Sets.OrderBy(o => o.Order))
		{
			app.ShowWait($"Exporting set {set.DisplayName}, set {set_index + 1} of {group.Sets.Count}");

			string filename = set.GetFilename(group, true);
			PdfLoadedDocument loaded_document = new PdfLoadedDocument(filename);
			loaded_documents.Add(loaded_document);

			// Copy pages
			document.ImportPageRange(loaded_document, 0, loaded_document.Pages.Count - 1);

			// Bookmark
			string set_name = set.Name;
			// The bookmark falls back to the list name when the set has no name of its own.
			if (set_name.IsNullOrEmpty())
				set_name = set.ListName;

			PdfBookmark bookmark = document.Bookmarks.Add(set_name);
			// Points at the first page imported for this set: with 3 pages already in the output
			// and 2 imported, the count is 5, and 5 - 2 gives index 3.
			bookmark.Destination = new PdfDestination(document.Pages[document.Pages.Count - loaded_document.Pages.Count]);

			set_index++;
		}

		app.ShowWait($"Saving combined export of {group.Sets.Count} result sets");

		// Save output
		document.Save(group_filename);
		document.Close(true);
		foreach (PdfLoadedDocument loaded_document in loaded_documents)
			loaded_document.Close(true);

		if (Settings.OpenAfterExport)
		{
			try
			{
				group_filename.StartProcess();
			}
			catch (Exception) { }
		}
	}

	private void groupToCsv(ListsExportGroup group)
	{
		string group_filename = getExportFilename(group);
		// Uses the same Charset that was sent to the server as the charset parameter, so the read
		// and write encodings match the fetched bytes.
		Encoding encoding = app.AppHelper.Config.Value.Lists.GetExportEncoding();

		using (StreamWriter writer = new StreamWriter(group_filename, false, encoding))
		{
			int set_index = 0;
			foreach (ListsExportSet set in group.Sets.OrderBy(o => o.Order))
			{
				app.ShowWait($"Exporting set {set.DisplayName}, set {set_index + 1} of {group.Sets.Count}");

				// Set files are read in the configured charset they were fetched in, which the group
				// file is written with too.
				using (StreamReader reader = new StreamReader(set.GetFilename(group, true), encoding))
				{
					int line_index = 0;
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						// Skip header line if file is not the first file
						if (line_index > 0 || set_index == 0)
							writer.WriteLine(line);

						line_index++;
					}
				}

				set_index++;
			}

			app.ShowWait($"Saving combined export of {group.Sets.Count} result sets");
		}

		// Opened once the writer is closed, so the viewer finds the whole file.
		if (Settings.OpenAfterExport)
		{
			try
			{
				group_filename.StartProcess();
			}
			catch (Exception) { }
		}
	}

	/// <summary>
	/// Draws the product name in 30-point bold Helvetica, centred in a 20-point-high band across
	/// the top of every page, and saves the file over itself.
	/// </summary>
	private void addCredits(string filename)
	{
		string text = "PelvaNorExchange";

		PdfStandardFont font = new PdfStandardFont(PdfFontFamily.Helvetica, 30, PdfFontStyle.Bold);
		PdfLoadedDocument document = new PdfLoadedDocument(filename);

		foreach (PdfLoadedPage page in document.Pages)
		{
			PdfStringFormat format = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);

			page.Graphics.DrawString(text, font, PdfBrushes.Black, new RectangleF(PointF.Empty, new SizeF(page.Graphics.ClientSize.Width, 20)), format);
		}

		document.Save(filename);
		document.Close(true);
	}

	internal async Task Export(ListsExportGroup group, ListsExportSet set, string filename, bool isPartOfGroup)
	{
		try
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

			var eventClient = await app.ApiServer.GetEventClientAsync();

			// The query carries the format from the export type, the set's pre-encoded list name,
			// contest ids and result selector, an optional language, and the configured separator
			// and charset, which are URL-encoded here.
			var response = await eventClient.GetAsync($"export-lists?compress=false&format={group.GetFormat()}&listname={set.EncodedListName}&contestids={set.EncodedContestIds}&list={set.EncodedResultSelector}" + (group.Language.IsNullOrEmpty() ? "" : "&language=" + group.Language) + $"&separator={WebUtility.UrlEncode(app.AppHelper.Config.Value.Lists.GetCsvSeparatorString())}&charset={WebUtility.UrlEncode(app.AppHelper.Config.Value.Lists.GetCharsetString())}");
			if (response.IsSuccessStatusCode)
			{
				using (FileStream fs = new FileStream(filename, FileMode.Create))
				{
					// The response body is copied unchanged, so a set file holds exactly what the
					// server returned.
					await (await response.Content.ReadAsStreamAsync()).CopyToAsync(fs);
				}

				// Add credits
				if (app.License.State != LicenseStatus.Licensed)
				{
					addCredits(filename);
				}

				if (!isPartOfGroup && Settings.OpenAfterExport)
				{
					try
					{
						filename.StartProcess();
					}
					catch (Exception) { }
				}
			}
			else
			{
				// Reads the error body by blocking on .Result, then logs it and shows it.
				string content = response.Content.ReadAsStringAsync().Result;
				app.Log.Log(LogTypes.Error, "Lists export failed: " + content);
				MessageBox.Show("Error exporting set " + set.Name + ". The RR software may still be generating a list. Please try again. Error: " + content, Strings.Error);
			}
		}
		catch (Exception ex)
		{
			// Failures are logged and rethrown, so the group loop in ExportSafe stops at this set
			// and the caller shows them.
			app.Log.Log(ex, "Lists export failed: " + ex.Message);
			throw;
		}
	}

	/// <summary>
	/// Example: an empty Filename, the Name "Results" and a Pdf type give "Results" made safe, then
	/// "Results.pdf", then that name joined to the group directory.
	/// </summary>
	private static string getExportFilename(ListsExportGroup group)
	{
		string filename = group.Filename;
		if (filename.IsNullOrEmpty())
			filename = group.Name;

		filename = filename.ToSafeFilename();

		string ext = group.GetExtension();
		if (!filename.EndsWith(ext, StringComparison.CurrentCultureIgnoreCase))
			filename += ext;

		// Rooted names are used as they stand; relative names are joined to the group's directory,
		// which is created first.
		if (!Path.IsPathRooted(filename))
		{
			string dir = group.GetDirectory();
			if (!dir.IsNullOrEmpty())
			{
				Directory.CreateDirectory(dir);

				filename = Path.Combine(dir, filename);
			}
		}

		return filename;
	}
}
