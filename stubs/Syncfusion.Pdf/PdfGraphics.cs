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
			// its own.
			using var graphics = XGraphics.FromPdfPage( page );
			var stringFormat = new XStringFormat
			{
				Alignment = format.Alignment switch
				{
					PdfTextAlignment.Center => XStringAlignment.Center,
					_ => XStringAlignment.Near,
				},
				LineAlignment = format.LineAlignment switch
				{
					PdfVerticalAlignment.Middle => XLineAlignment.Center,
					_ => XLineAlignment.Near,
				},
			};
			graphics.DrawString( s, font.ToXFont(), new XSolidBrush( XColor.FromArgb( brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B ) ),
				new XRect( layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height ), stringFormat );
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
		private readonly PdfFontStyle style;

		public PdfStandardFont( PdfFontFamily fontFamily, float size, PdfFontStyle style )
		{
			this.fontFamily = fontFamily;
			this.size = size;
			this.style = style;
		}

		internal override XFont ToXFont()
		{
			SystemFontResolver.Register();
			return new XFont( fontFamily.ToString(), size, style.HasFlag( PdfFontStyle.Bold ) ? XFontStyleEx.Bold : XFontStyleEx.Regular );
		}
	}

	public enum PdfFontFamily
	{
		Helvetica,
	}

	[Flags]
	public enum PdfFontStyle
	{
		Regular = 0,
		Bold = 1,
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
		internal PdfTextAlignment Alignment { get; }
		internal PdfVerticalAlignment LineAlignment { get; }

		public PdfStringFormat( PdfTextAlignment alignment, PdfVerticalAlignment lineAlignment )
		{
			Alignment = alignment;
			LineAlignment = lineAlignment;
		}
	}

	public enum PdfTextAlignment
	{
		Left,
		Center,
	}

	public enum PdfVerticalAlignment
	{
		Top,
		Middle,
	}
}
