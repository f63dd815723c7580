// Stand-in for Syncfusion's PdfViewerControl (not served): it shows nothing and prints a loaded
// PDF by handing it to the program that Windows has registered for printing PDFs (the shell's
// "printto" verb); where there is none it says so. That program uses its own page settings, so
// PrinterSettings does not reach the printer.
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;

namespace Syncfusion.Windows.PdfViewer
{
	public class PdfViewerControl : Control
	{
		private string filename;

		public PdfViewerPrinterSettings PrinterSettings { get; } = new PdfViewerPrinterSettings();

		public void Load( string filePath )
		{
			if( !File.Exists( filePath ) )
			{
				throw new FileNotFoundException( "The PDF file was not found.", filePath );
			}
			filename = filePath;
		}

		public void Print( string printerName )
		{
			try
			{
				using var process = Process.Start( new ProcessStartInfo( filename )
				{
					Verb = "printto",
					Arguments = $"\"{printerName}\"",
					UseShellExecute = true,
					CreateNoWindow = true,
					WindowStyle = ProcessWindowStyle.Hidden,
				} );
			}
			catch( Win32Exception ex )
			{
				throw new NotSupportedException( $"This system has no program registered to print PDF files, so '{filename}' cannot be printed.", ex );
			}
		}
	}

	public class PdfViewerPrinterSettings
	{
		public PdfViewerPrintOrientation PageOrientation { get; set; }
		public PdfViewerPrintSize PageSize { get; set; }
		public bool ShowPrintStatusDialog { get; set; }
	}

	public enum PdfViewerPrintOrientation
	{
		Auto,
		Landscape,
		Portrait,
	}

	public enum PdfViewerPrintSize
	{
		ActualSize,
		Fit,
	}
}
