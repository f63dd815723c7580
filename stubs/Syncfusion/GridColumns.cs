// Stand-in for Syncfusion's SfDataGrid columns (not served): DataGrid columns bound to the
// property named by MappingName, which is also their header.
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.UI.Xaml.Grid
{
	public class GridTextColumn : DataGridTextColumn
	{
		public string MappingName
		{
			get => SortMemberPath;
			set
			{
				SortMemberPath = value;
				Header = value;
				Binding = new Binding( value );
			}
		}
	}

	/// <summary>
	/// Shows the number with NumberDecimalDigits decimals.
	/// </summary>
	public class GridNumericColumn : DataGridTextColumn
	{
		private int numberDecimalDigits = 2;

		public string MappingName
		{
			get => SortMemberPath;
			set
			{
				SortMemberPath = value;
				Header = value;
				UpdateBinding();
			}
		}

		public int NumberDecimalDigits
		{
			get => numberDecimalDigits;
			set
			{
				numberDecimalDigits = value;
				UpdateBinding();
			}
		}

		private void UpdateBinding()
		{
			if( MappingName != null )
			{
				Binding = new Binding( MappingName ) { StringFormat = "N" + numberDecimalDigits };
			}
		}
	}

	public class GridTemplateColumn : DataGridTemplateColumn
	{
		public string MappingName
		{
			get => SortMemberPath;
			set
			{
				SortMemberPath = value;
				Header = value;
			}
		}
	}
}
