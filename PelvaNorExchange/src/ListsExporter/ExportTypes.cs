namespace PelvaNorExchange.ListsExporter;

/// <summary>
/// The file format a list export group is fetched and merged in.
/// </summary>
public enum ExportTypes
{
	Pdf,
	Csv
}
