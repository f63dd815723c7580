// Stand-in for Syncfusion's ChromelessWindow (not served): a plain WPF window that keeps the
// title bar brushes the program sets; the system draws the title bar itself.
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.Windows.Shared
{
	public class ChromelessWindow : Window
	{
		public static readonly DependencyProperty TitleBarBackgroundProperty =
			DependencyProperty.Register( nameof( TitleBarBackground ), typeof( Brush ), typeof( ChromelessWindow ) );

		public static readonly DependencyProperty TitleBarForegroundProperty =
			DependencyProperty.Register( nameof( TitleBarForeground ), typeof( Brush ), typeof( ChromelessWindow ) );

		public Brush TitleBarBackground
		{
			get => (Brush)GetValue( TitleBarBackgroundProperty );
			set => SetValue( TitleBarBackgroundProperty, value );
		}

		public Brush TitleBarForeground
		{
			get => (Brush)GetValue( TitleBarForegroundProperty );
			set => SetValue( TitleBarForegroundProperty, value );
		}
	}
}
