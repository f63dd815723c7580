// Stand-in for Syncfusion's SfDataGrid hit-test helpers (not served): the panel holding the
// grid's rows, which turns a point into a row index (the header counting as row 0), and the map
// from such a row index to the index of the item in the grid.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Grid
{
	public class VisualContainer : DataGridRowsPresenter
	{
		/// <summary>
		/// The row and column under the point (relative to this panel); -1 where there is none.
		/// </summary>
		public RowColumnIndex PointToCellRowColumnIndex( Point point )
		{
			var hit = VisualTreeHelper.HitTest( this, point )?.VisualHit;
			var row = SfDataGrid.FindRow( hit );
			if( row == null )
			{
				return new RowColumnIndex( -1, -1 );
			}

			var grid = ItemsControl.ItemsControlFromItemContainer( row ) as DataGrid;
			int rowIndex = grid.ItemContainerGenerator.IndexFromContainer( row ) + 1;

			DependencyObject element = hit;
			while( element != null && element is not DataGridCell && element != row )
			{
				element = VisualTreeHelper.GetParent( element );
			}
			int columnIndex = element is DataGridCell cell ? cell.Column.DisplayIndex : -1;

			return new RowColumnIndex( rowIndex, columnIndex );
		}
	}

	public readonly struct RowColumnIndex
	{
		public int RowIndex { get; }
		public int ColumnIndex { get; }

		public RowColumnIndex( int rowIndex, int columnIndex )
		{
			RowIndex = rowIndex;
			ColumnIndex = columnIndex;
		}
	}

	public static class GridIndexResolver
	{
		/// <summary>
		/// The item index of a row index, or -1 for the header or no row.
		/// </summary>
		public static int ResolveToRecordIndex( SfDataGrid grid, int rowIndex )
		{
			int recordIndex = rowIndex - 1;
			return recordIndex >= 0 && recordIndex < grid.Items.Count ? recordIndex : -1;
		}
	}
}

namespace Syncfusion.UI.Xaml.Grid.Helpers
{
	public static class GridHelper
	{
		public static VisualContainer GetVisualContainer( SfDataGrid grid )
		{
			return FindChild( grid );
		}

		private static VisualContainer FindChild( DependencyObject parent )
		{
			for( int i = 0; i < VisualTreeHelper.GetChildrenCount( parent ); i++ )
			{
				var child = VisualTreeHelper.GetChild( parent, i );
				var container = child as VisualContainer ?? FindChild( child );
				if( container != null )
				{
					return container;
				}
			}
			return null;
		}
	}
}
