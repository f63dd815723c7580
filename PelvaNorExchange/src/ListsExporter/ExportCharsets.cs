namespace PelvaNorExchange.ListsExporter;

/// <summary>
/// The charset the server writes a CSV export in, and the merged group file is written in.
/// </summary>
public enum ExportCharsets
{
	Utf8Bom,
	Utf8,
	Iso885915
}
