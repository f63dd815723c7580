// Stand-in for Syncfusion.Pdf.Parsing (not served): an existing PDF file opened with PDFsharp,
// whose pages can be drawn on and which is saved back to a file.
using System.Collections;
using PdfSharp.Pdf.IO;

namespace Syncfusion.Pdf.Parsing
{
	public class PdfLoadedDocument
	{
		// The file is read into memory, so the document can be saved over the file it came from.
		private readonly byte[] content;
		private readonly PdfSharp.Pdf.PdfDocument document;

		public PdfLoadedPageCollection Pages { get; }

		public PdfLoadedDocument( string filename )
		{
			content = File.ReadAllBytes( filename );
			document = PdfReader.Open( new MemoryStream( content ), PdfDocumentOpenMode.Modify );
			Pages = new PdfLoadedPageCollection( document );
		}

		/// <summary>
		/// PDFsharp copies pages only out of a document opened for import.
		/// </summary>
		internal PdfSharp.Pdf.PdfDocument OpenForImport()
		{
			return PdfReader.Open( new MemoryStream( content ), PdfDocumentOpenMode.Import );
		}

		public void Save( string filename )
		{
			document.Save( filename );
		}

		/// <summary>
		/// The file was read into memory, so closing only lets go of the PDFsharp document.
		/// </summary>
		public void Close( bool completely )
		{
			document.Dispose();
		}
	}

	public class PdfLoadedPageCollection : IEnumerable
	{
		private readonly PdfSharp.Pdf.PdfDocument document;

		internal PdfLoadedPageCollection( PdfSharp.Pdf.PdfDocument document )
		{
			this.document = document;
		}

		public int Count => document.PageCount;

		public IEnumerator GetEnumerator()
		{
			foreach( var page in document.Pages )
			{
				yield return new PdfLoadedPage( page );
			}
		}
	}

	public class PdfLoadedPage : PdfPageBase
	{
		internal PdfLoadedPage( PdfSharp.Pdf.PdfPage page ) : base( page )
		{
		}
	}
}
