// Stand-in for Syncfusion's SfDataGrid (not served): a WPF DataGrid over ItemsSource, read-only
// unless AllowEditing is set, whose selected rows can be dragged out as an
// ObservableCollection<object> when AllowDraggingRows is set.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Grid
{
	/// <summary>
	/// Unlike Syncfusion's SfDataGrid, which does not derive from WPF's DataGrid, this stub does,
	/// so members such as IsReadOnly, CommitEdit and SelectedItems come with it.
	/// </summary>
	public class SfDataGrid : DataGrid
	{
		public static readonly DependencyProperty AllowEditingProperty =
			DependencyProperty.Register( nameof( AllowEditing ), typeof( bool ), typeof( SfDataGrid ),
				new PropertyMetadata( false, ( d, e ) => ( (SfDataGrid)d ).IsReadOnly = !(bool)e.NewValue ) );

		public static readonly DependencyProperty AllowDraggingRowsProperty =
			DependencyProperty.Register( nameof( AllowDraggingRows ), typeof( bool ), typeof( SfDataGrid ), new PropertyMetadata( false ) );

		private Point? dragStart;

		public bool AllowEditing
		{
			get => (bool)GetValue( AllowEditingProperty );
			set => SetValue( AllowEditingProperty, value );
		}

		public bool AllowDraggingRows
		{
			get => (bool)GetValue( AllowDraggingRowsProperty );
			set => SetValue( AllowDraggingRowsProperty, value );
		}

		public GridSelectionController SelectionController { get; }

		public GridRecordsView View { get; }

		public SfDataGrid()
		{
			IsReadOnly = true;
			CanUserAddRows = false;
			CanUserDeleteRows = false;
			// The rows sit in a VisualContainer, which GridHelper hands out for hit tests.
			ItemsPanel = new ItemsPanelTemplate( new FrameworkElementFactory( typeof( VisualContainer ) ) );
			SelectionController = new GridSelectionController( this );
			View = new GridRecordsView( this );
		}

		protected override void OnPreviewMouseLeftButtonDown( MouseButtonEventArgs e )
		{
			base.OnPreviewMouseLeftButtonDown( e );
			dragStart = FindRow( e.OriginalSource as DependencyObject ) != null ? e.GetPosition( this ) : null;
		}

		protected override void OnPreviewMouseMove( MouseEventArgs e )
		{
			base.OnPreviewMouseMove( e );
			if( !AllowDraggingRows || dragStart == null || e.LeftButton != MouseButtonState.Pressed || SelectedItems.Count == 0 )
			{
				return;
			}

			var offset = e.GetPosition( this ) - dragStart.Value;
			if( Math.Abs( offset.X ) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs( offset.Y ) < SystemParameters.MinimumVerticalDragDistance )
			{
				return;
			}

			dragStart = null;
			var records = new ObservableCollection<object>( SelectedItems.Cast<object>() );
			DragDrop.DoDragDrop( this, new DataObject( typeof( ObservableCollection<object> ), records ), DragDropEffects.Copy | DragDropEffects.Move );
		}

		internal static DataGridRow FindRow( DependencyObject element )
		{
			while( element != null && element is not DataGridRow )
			{
				element = element is Visual ? VisualTreeHelper.GetParent( element ) : LogicalTreeHelper.GetParent( element );
			}
			return element as DataGridRow;
		}
	}

	public class GridSelectionController
	{
		public GridCurrentCellManager CurrentCellManager { get; }

		internal GridSelectionController( SfDataGrid grid )
		{
			CurrentCellManager = new GridCurrentCellManager( grid );
		}
	}

	public class GridCurrentCellManager
	{
		private readonly SfDataGrid grid;

		internal GridCurrentCellManager( SfDataGrid grid )
		{
			this.grid = grid;
		}

		/// <summary>
		/// Commits the cell and row being edited, so their values reach the bound items.
		/// </summary>
		public bool EndEdit()
		{
			return grid.CommitEdit( DataGridEditingUnit.Row, true );
		}
	}

	/// <summary>
	/// The grid's rows in display order.
	/// </summary>
	public class GridRecordsView
	{
		public GridRecords Records { get; }

		internal GridRecordsView( SfDataGrid grid )
		{
			Records = new GridRecords( grid );
		}
	}

	public class GridRecords
	{
		private readonly SfDataGrid grid;

		internal GridRecords( SfDataGrid grid )
		{
			this.grid = grid;
		}

		public RecordEntry GetRecord( int recordIndex )
		{
			return new RecordEntry( grid.Items[recordIndex] );
		}
	}

	public class RecordEntry
	{
		public object Data { get; }

		internal RecordEntry( object data )
		{
			Data = data;
		}
	}
}
