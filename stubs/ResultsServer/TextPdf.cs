// Part of the results-service stand-in (not that service): writes lines of text as a plain A4 PDF
// (Helvetica, 50 lines a page), which the stand-in serves for certificates and PDF list exports.
using System.Text;

namespace ResultsServer;

public static class TextPdf
{
	private const int LinesPerPage = 50;

	public static byte[] Write(IReadOnlyList<string> lines)
	{
		var pages = lines.Chunk(LinesPerPage).DefaultIfEmpty(System.Array.Empty<string>()).ToList();
		// Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream for each page.
		var objects = new List<string>
		{
			"<< /Type /Catalog /Pages 2 0 R >>",
			$"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
			"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
		};
		foreach (var page in pages)
		{
			var text = new StringBuilder("BT /F1 11 Tf 14 TL 50 800 Td");
			foreach (var line in page)
				text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*");
			text.Append(" ET");
			objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
			objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream");
		}

		var pdf = new StringBuilder("%PDF-1.4\n");
		var offsets = new List<int>();
		for (int i = 0; i < objects.Count; i++)
		{
			offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
			pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
		}
		var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
		pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
		foreach (var offset in offsets)
			pdf.Append($"{offset:D10} 00000 n \n");
		pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
		return Encoding.Latin1.GetBytes(pdf.ToString());
	}
}
