namespace PelvaNorExchange.ListsExporter;

/// <summary>
/// The separator the server puts between the columns of a CSV export.
/// </summary>
public enum ExportCsvSeparators
{
	Comma,
	Semicolon,
	Tab
}
