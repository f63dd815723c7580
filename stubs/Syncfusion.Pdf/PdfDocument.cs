// Stand-in for Syncfusion.Pdf (not served): a new PDF document that imports pages of loaded
// documents, carries bookmarks and document information, and is written out by PDFsharp.
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf
{
	public class PdfDocument
	{
		private readonly PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();

		public PdfDocumentInformation DocumentInformation { get; } = new PdfDocumentInformation();

		public PdfDocumentPageCollection Pages { get; }

		public PdfBookmarkBase Bookmarks { get; } = new PdfBookmarkBase();

		public PdfDocument()
		{
			Pages = new PdfDocumentPageCollection( document );
		}

		/// <summary>
		/// Appends the pages startIndex..endIndex (both included) of the loaded document.
		/// </summary>
		public void ImportPageRange( PdfLoadedDocument loadedDocument, int startIndex, int endIndex )
		{
			var source = loadedDocument.OpenForImport();
			for( int i = startIndex; i <= endIndex; i++ )
			{
				document.AddPage( source.Pages[i] );
			}
		}

		public void Save( string filename )
		{
			document.Info.Creator = DocumentInformation.Creator ?? "";
			document.Info.Title = DocumentInformation.Title ?? "";
			document.Info.Subject = DocumentInformation.Subject ?? "";
			document.Info.Author = DocumentInformation.Author ?? "";

			// Bookmarks become outlines when saved, since their destination is set after Add.
			document.Outlines.Clear();
			foreach( var bookmark in Bookmarks.Items )
			{
				document.Outlines.Add( bookmark.Title, bookmark.Destination.Page.Page );
			}

			document.Save( filename );
		}

		public void Close( bool completely )
		{
			document.Dispose();
		}
	}

	public class PdfDocumentInformation
	{
		public string Creator { get; set; }
		public string Title { get; set; }
		public string Subject { get; set; }
		public string Author { get; set; }
	}

	public class PdfDocumentPageCollection
	{
		private readonly PdfSharp.Pdf.PdfDocument document;

		internal PdfDocumentPageCollection( PdfSharp.Pdf.PdfDocument document )
		{
			this.document = document;
		}

		public int Count => document.PageCount;

		public PdfPageBase this[int index] => new PdfPageBase( document.Pages[index] );
	}

	/// <summary>
	/// A page of a PDF, drawn on through <see cref="Graphics"/>.
	/// </summary>
	public class PdfPageBase
	{
		internal PdfSharp.Pdf.PdfPage Page { get; }

		internal PdfPageBase( PdfSharp.Pdf.PdfPage page )
		{
			Page = page;
		}

		public Graphics.PdfGraphics Graphics => new Graphics.PdfGraphics( Page );
	}
}
