/*
 * Wraps a DataTable with Index, Selected and Zebra columns; Update renumbers rows in table order
 * and marks alternate rows.
 */
using System;
using System.Data;
using System.Reflection;

namespace Screens.Packets
{
	[Serializable]
	[Obfuscation(Exclude = true)]
	public class ListData
	{
		public DataTable Table = new DataTable();

		public ListData()
		{
			this.Table.Columns.Add("Index", typeof(int));
			this.Table.Columns.Add("Selected", typeof(bool));
			this.Table.Columns.Add("Zebra", typeof(bool));
		}

		public void Update()
		{
			int index = 0;
			foreach (DataRow row in this.Table.Rows)
			{
				row["Index"] = index++;
				// index has already been incremented here, so row 0 gets Zebra true, row 1 false
				// and row 2 true.
				row["Zebra"] = (index % 2) == 1;
			}
		}

		public override string ToString()
		{
			return this.Table.Rows.Count.ToString() + " rows";
		}
	}
}
