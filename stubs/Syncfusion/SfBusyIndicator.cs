// Stand-in for Syncfusion's SfBusyIndicator (not served): a running progress bar shown while
// IsBusy is true.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
	public class SfBusyIndicator : ContentControl
	{
		public static readonly DependencyProperty IsBusyProperty =
			DependencyProperty.Register( nameof( IsBusy ), typeof( bool ), typeof( SfBusyIndicator ), new PropertyMetadata( false, OnIsBusyChanged ) );

		public bool IsBusy
		{
			get => (bool)GetValue( IsBusyProperty );
			set => SetValue( IsBusyProperty, value );
		}

		public SfBusyIndicator()
		{
			Content = new ProgressBar { IsIndeterminate = true, Width = 120, Height = 12, Visibility = Visibility.Collapsed };
		}

		private static void OnIsBusyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var indicator = (SfBusyIndicator)d;
			( (ProgressBar)indicator.Content ).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
