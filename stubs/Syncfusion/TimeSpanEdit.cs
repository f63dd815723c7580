// Stand-in for Syncfusion's TimeSpanEdit (not served): a text box for a TimeSpan? value, written
// as [d.]hh:mm:ss; text that does not parse is put back to the current value.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
	public class TimeSpanEdit : TextBox
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register( nameof( Value ), typeof( TimeSpan? ), typeof( TimeSpanEdit ),
				new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged ) );

		public TimeSpan? Value
		{
			get => (TimeSpan?)GetValue( ValueProperty );
			set => SetValue( ValueProperty, value );
		}

		private static void OnValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			( (TimeSpanEdit)d ).ShowValue();
		}

		private void ShowValue()
		{
			Text = Value?.ToString( "c", CultureInfo.InvariantCulture ) ?? "";
		}

		protected override void OnLostKeyboardFocus( KeyboardFocusChangedEventArgs e )
		{
			base.OnLostKeyboardFocus( e );
			TakeText();
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			if( e.Key == Key.Enter )
			{
				TakeText();
			}
			base.OnKeyDown( e );
		}

		private void TakeText()
		{
			if( string.IsNullOrWhiteSpace( Text ) )
			{
				Value = null;
			}
			else if( TimeSpan.TryParse( Text, CultureInfo.InvariantCulture, out var value ) )
			{
				Value = value;
			}
			ShowValue();
		}
	}
}
