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
		/// The row under the point (relative to this panel); -1 where there is none.
		/// </summary>
		public RowColumnIndex PointToCellRowColumnIndex( Point point )
		{
			var row = SfDataGrid.FindRow( VisualTreeHelper.HitTest( this, point )?.VisualHit );
			if( row == null )
			{
				return new RowColumnIndex( -1 );
			}

			var grid = ItemsControl.ItemsControlFromItemContainer( row );
			return new RowColumnIndex( grid.ItemContainerGenerator.IndexFromContainer( row ) + 1 );
		}
	}

	public readonly struct RowColumnIndex
	{
		public int RowIndex { get; }

		public RowColumnIndex( int rowIndex )
		{
			RowIndex = rowIndex;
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
