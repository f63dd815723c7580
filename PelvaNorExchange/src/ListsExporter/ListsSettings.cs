/*
 * Holds the persisted list-export configuration and maps its enum choices to the strings sent to
 * the server and to the local Encoding used for set and group files. ListsSettings owns the
 * groups, and each ListsExportGroup owns its sets. A group resolves its output directory and
 * derives its file extension and server format from its export type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace PelvaNorExchange.ListsExporter;
[Serializable]
[TypeConverter(typeof(evdaro.Settings.ExpandableObjectConverter<ListsSettings>))]
public class ListsSettings
{
	public ObservableCollection<ListsExportGroup> ExportGroups { get; set; } = new ObservableCollection<ListsExportGroup>();
	public bool OpenAfterExport { get; set; } = true;
	public ExportCharsets Charset { get; set; }
	public ExportCsvSeparators CsvExportSeparator { get; set; } = ExportCsvSeparators.Semicolon;

	[Browsable(false)]
	public string GetCharsetString()
	{
		// These are the server's charset values; each must agree with the Encoding that
		// GetExportEncoding returns for the same member, because set files fetched in one are read
		// and rewritten in the other.
		switch (Charset)
		{
			case ExportCharsets.Utf8Bom:
				return "utf-8-bom";
			case ExportCharsets.Utf8:
				return "utf-8";
			case ExportCharsets.Iso885915:
				return "iso-8859-15";
			default:
				throw new NotSupportedException();
		}
	}
	public string GetCsvSeparatorString()
	{
		switch (CsvExportSeparator)
		{
			case ExportCsvSeparators.Comma:
				return ",";
			case ExportCsvSeparators.Semicolon:
				return ";";
			case ExportCsvSeparators.Tab:
				// The tab separator is sent as the word "tab", not as a tab character.
				return "tab";
			default:
				throw new NotSupportedException();
		}
	}
	internal Encoding GetExportEncoding()
	{
		switch (Charset)
		{
			case ExportCharsets.Utf8Bom:
				// The true argument writes a byte order mark at the start of the group file;
				// UTF8Encoding(false) writes none.
				return new UTF8Encoding(true);
			case ExportCharsets.Utf8:
				return new UTF8Encoding(false);
			case ExportCharsets.Iso885915:
				// Resolving this charset needs the code-page provider, which the exporter
				// registers before each export.
				return Encoding.GetEncoding("iso-8859-15");
			default:
				throw new NotSupportedException();
		}
	}
}

[Serializable]
public class ListsExportGroup : evdaro.Wpf.NotifyPropertyChanged
{
	public int Order { get; set; }
	public string Name { get; set; }
	public string Directory { get; set; }
	public string Filename { get; set; }
	public string Language { get; set; }

	public string GetDirectory()
	{
		// Relative or null directories resolve against the folder of the config file; for example,
		// "out" becomes that folder joined with "out".
		if (Path.IsPathRooted(Directory))
			return Directory;
		else
			return Path.Combine(Path.GetDirectoryName((Application.Current as App).AppHelper.Config.Filename), Directory ?? "");
	}

	public ExportTypes ExportType { get; set; }

	internal ListsExportGroup Duplicate(ListsSettings settings)
	{
		// Order becomes one more than the highest existing group's, and Max throws on an empty
		// ExportGroups, so at least one group must exist. Sets are copied through each set's
		// Duplicate, which is given the source group.
		return new ListsExportGroup
		{
			Order = settings.ExportGroups.Max(t => t.Order) + 1,
			Name = "Duplicate of " + this.Name, Directory = this.Directory, Filename = this.Filename ?? "",
			Language = this.Language, ExportType = this.ExportType,
			Sets = new ObservableCollection<ListsExportSet>(this.Sets.Select(s => s.Duplicate(this)))
		};
	}
	internal string GetExtension()
	{
		switch (ExportType)
		{
			case ExportTypes.Pdf:
				return ".pdf";
			case ExportTypes.Csv:
				return ".csv";
			default:
				throw new NotSupportedException();
		}
	}
	/// <summary>
	/// Returns the lower-case format name for the export request, while GetExtension gives the
	/// dotted form for file names.
	/// </summary>
	internal string GetFormat()
	{
		switch (ExportType)
		{
			case ExportTypes.Pdf:
				return "pdf";
			case ExportTypes.Csv:
				return "csv";
			default:
				throw new NotSupportedException();
		}
	}

	public ObservableCollection<ListsExportSet> Sets { get; set; } = new ObservableCollection<ListsExportSet>();
}
