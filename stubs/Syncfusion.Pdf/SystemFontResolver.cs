// Part of the Syncfusion.Pdf stand-in: PDFsharp needs the font files itself, so the standard
// Helvetica font is taken from a similar sans-serif font installed on the system (Arial on
// Windows, Liberation Sans or DejaVu Sans elsewhere).
using PdfSharp.Fonts;

namespace Syncfusion.Pdf.Graphics
{
	internal class SystemFontResolver : IFontResolver
	{
		private static readonly object registerLock = new object();

		private static readonly (string Regular, string Bold)[] candidates =
		[
			("arial.ttf", "arialbd.ttf"),
			("LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf"),
			("DejaVuSans.ttf", "DejaVuSans-Bold.ttf"),
		];

		/// <summary>
		/// Sets this resolver unless the program has set its own.
		/// </summary>
		internal static void Register()
		{
			lock( registerLock )
			{
				if( GlobalFontSettings.FontResolver == null )
				{
					GlobalFontSettings.FontResolver = new SystemFontResolver();
				}
			}
		}

		public FontResolverInfo ResolveTypeface( string familyName, bool bold, bool italic )
		{
			var folders = new[]
			{
				Environment.GetFolderPath( Environment.SpecialFolder.Fonts ),
				"/usr/share/fonts",
				"/usr/local/share/fonts",
			}.Where( f => !string.IsNullOrEmpty( f ) && Directory.Exists( f ) ).ToList();

			foreach( var (regular, boldFile) in candidates )
			{
				var name = bold ? boldFile : regular;
				foreach( var folder in folders )
				{
					var file = Directory.EnumerateFiles( folder, name, SearchOption.AllDirectories ).FirstOrDefault();
					if( file != null )
					{
						// Italic is drawn by PDFsharp's simulation on the upright face.
						return new FontResolverInfo( file, false, italic );
					}
				}
			}

			throw new InvalidOperationException( $"No font file for '{familyName}' was found on this system." );
		}

		public byte[] GetFont( string faceName )
		{
			return File.ReadAllBytes( faceName );
		}
	}
}
