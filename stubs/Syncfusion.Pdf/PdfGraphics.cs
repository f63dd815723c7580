// Stand-in for Syncfusion.Pdf.Graphics (not served): text drawn on a PDF page, handed to
// PDFsharp's XGraphics.
using System.Drawing;
using PdfSharp.Drawing;

namespace Syncfusion.Pdf.Graphics
{
	public class PdfGraphics
	{
		private readonly PdfSharp.Pdf.PdfPage page;

		internal PdfGraphics( PdfSharp.Pdf.PdfPage page )
		{
			this.page = page;
		}

		/// <summary>
		/// The page size in points.
		/// </summary>
		public SizeF ClientSize => new SizeF( (float)page.Width.Point, (float)page.Height.Point );

		public void DrawString( string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format )
		{
			// PDFsharp allows one XGraphics per page at a time, so each drawing opens and closes
			// its own. Centred both ways is the one format PdfStringFormat can hold.
			using var graphics = XGraphics.FromPdfPage( page );
			graphics.DrawString( s, font.ToXFont(), new XSolidBrush( XColor.FromArgb( brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B ) ),
				new XRect( layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height ), XStringFormats.Center );
		}
	}

	public abstract class PdfFont
	{
		internal abstract XFont ToXFont();
	}

	public class PdfStandardFont : PdfFont
	{
		private readonly PdfFontFamily fontFamily;
		private readonly float size;

		/// <param name="style">Bold, the one style there is.</param>
		public PdfStandardFont( PdfFontFamily fontFamily, float size, PdfFontStyle style )
		{
			this.fontFamily = fontFamily;
			this.size = size;
		}

		internal override XFont ToXFont()
		{
			SystemFontResolver.Register();
			return new XFont( fontFamily.ToString(), size, XFontStyleEx.Bold );
		}
	}

	public enum PdfFontFamily
	{
		Helvetica,
	}

	public enum PdfFontStyle
	{
		Bold,
	}

	public class PdfBrush
	{
		internal Color Color { get; }

		internal PdfBrush( Color color )
		{
			Color = color;
		}
	}

	public static class PdfBrushes
	{
		public static PdfBrush Black => new PdfBrush( Color.Black );
	}

	public class PdfStringFormat
	{
		public PdfStringFormat( PdfTextAlignment alignment, PdfVerticalAlignment lineAlignment )
		{
		}
	}

	public enum PdfTextAlignment
	{
		Center,
	}

	public enum PdfVerticalAlignment
	{
		Middle,
	}
}
