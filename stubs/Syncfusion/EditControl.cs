// Stand-in for Syncfusion's EditControl (not served): a plain text editor (a text box with a
// monospaced font) that reports caret moves, line-count changes and text changes; no colouring,
// outlining or intellisense.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Syncfusion.Windows.Edit
{
	public class EditControl : ContentControl
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register( nameof( Text ), typeof( string ), typeof( EditControl ),
				new FrameworkPropertyMetadata( "", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged ) );

		public static readonly DependencyProperty IsMultiLineProperty =
			DependencyProperty.Register( nameof( IsMultiLine ), typeof( bool ), typeof( EditControl ),
				new PropertyMetadata( true, ( d, e ) => ( (EditControl)d ).ApplyMultiLine() ) );

		private readonly TextBox textBox;
		private int totalLines = 1;

		public string Text
		{
			get => (string)GetValue( TextProperty );
			set => SetValue( TextProperty, value );
		}

		public bool IsMultiLine
		{
			get => (bool)GetValue( IsMultiLineProperty );
			set => SetValue( IsMultiLineProperty, value );
		}

		/// <summary>
		/// Raised when Text changes, from the editor or from a binding.
		/// </summary>
		public event PropertyChangedCallback TextChanged;

		public event RoutedEventHandler TotalLinesChanged;

		public event EventHandler<CaretPositionEventArgs> EditorCaretPositionChanged;

		public EditControl()
		{
			textBox = new TextBox
			{
				FontFamily = new FontFamily( "Consolas, Courier New" ),
				AcceptsTab = true,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
			};
			textBox.SetBinding( TextBox.TextProperty, new Binding( nameof( Text ) ) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged } );
			textBox.SelectionChanged += ( s, e ) => OnCaretMoved();
			Content = textBox;
			ApplyMultiLine();
		}

		/// <summary>
		/// Takes the language's text colour; the other language settings have no effect here.
		/// </summary>
		public void SetMarkupLanguage( MarkupLanguageBase language )
		{
			if( language.TextForeground != null )
			{
				textBox.Foreground = language.TextForeground;
			}
		}

		private void ApplyMultiLine()
		{
			textBox.AcceptsReturn = IsMultiLine;
			textBox.TextWrapping = TextWrapping.NoWrap;
		}

		private static void OnTextChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var control = (EditControl)d;
			control.TextChanged?.Invoke( d, e );

			var text = (string)e.NewValue ?? "";
			int lines = text.Count( c => c == '\n' ) + 1;
			if( lines != control.totalLines )
			{
				control.totalLines = lines;
				control.TotalLinesChanged?.Invoke( control, new RoutedEventArgs() );
			}
		}

		private void OnCaretMoved()
		{
			var text = textBox.Text;
			int caret = Math.Min( textBox.CaretIndex, text.Length );
			int lineStart = caret == 0 ? 0 : text.LastIndexOf( '\n', caret - 1 ) + 1;
			int lineNumber = text.Take( caret ).Count( c => c == '\n' ) + 1;
			EditorCaretPositionChanged?.Invoke( this, new CaretPositionEventArgs( lineNumber, caret - lineStart ) );
		}
	}

	/// <summary>
	/// LineNumber counts from 1, CursorIndex (the column) from 0.
	/// </summary>
	public class CaretPositionEventArgs : EventArgs
	{
		public int LineNumber { get; }
		public int CursorIndex { get; }

		public CaretPositionEventArgs( int lineNumber, int cursorIndex )
		{
			LineNumber = lineNumber;
			CursorIndex = cursorIndex;
		}
	}

	/// <summary>
	/// A language for the editor; only TextForeground changes what the stand-in shows.
	/// </summary>
	public abstract class MarkupLanguageBase
	{
		public string Name { get; set; }
		public string FileExtension { get; set; }
		public bool ApplyColoring { get; set; }
		public bool SupportsIntellisense { get; set; }
		public bool SupportsOutlining { get; set; }
		public Brush TextForeground { get; set; }

		protected MarkupLanguageBase( EditControl control )
		{
		}
	}

	public interface IIntellisenseItem
	{
		string Text { get; set; }
		ImageSource Icon { get; set; }
		IEnumerable<IIntellisenseItem> NestedItems { get; set; }
	}
}
