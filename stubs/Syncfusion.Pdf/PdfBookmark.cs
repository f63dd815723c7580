// Stand-in for Syncfusion.Pdf.Interactive (not served): bookmarks that PdfDocument writes as
// PDFsharp outlines when it is saved.
namespace Syncfusion.Pdf.Interactive
{
	public class PdfBookmarkBase
	{
		internal List<PdfBookmark> Items { get; } = new List<PdfBookmark>();

		public PdfBookmark Add( string title )
		{
			var bookmark = new PdfBookmark( title );
			Items.Add( bookmark );
			return bookmark;
		}
	}

	public class PdfBookmark
	{
		internal string Title { get; }

		public PdfDestination Destination { get; set; }

		internal PdfBookmark( string title )
		{
			Title = title;
		}
	}

	public class PdfDestination
	{
		internal PdfPageBase Page { get; }

		public PdfDestination( PdfPageBase page )
		{
			Page = page;
		}
	}
}
