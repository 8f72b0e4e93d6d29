/*
 * Collects header names and rows of cell text, then renders them as one markup string in ToString.
 * The constructor fixes the column count from the headers, and AddRow pads or trims each row to
 * that count. ToString writes the table opening with its attribute string and one header cell per
 * header. It then writes each row with alternating attributes and one cell per stored value, and
 * ends with closing text. All fragment strings come from ResourceLookup. The four attribute
 * strings start from resource values and can be replaced through the properties.
 */
using System.Collections.Generic;
using System.Text;

namespace PrivaLio.HTML
{
	public class Table
	{
		private List<string> headers = new List<string>();
		private List<string[]> rows = new List<string[]>();
		private string tableAttributes = ResourceLookup.GetResourceString(631199735);
		private string headerAttributes = ResourceLookup.GetResourceString(631199663);
		private string rowAttributes = ResourceLookup.GetResourceString(631199553);
		private string rowAltAttributes = ResourceLookup.GetResourceString(631199569);
		public Table(IEnumerable<string> headers)
		{
			// AddRange copies the header values, so later changes to the passed sequence don't
			// change ColumnsCount.
			this.headers.AddRange(headers);
		}
		public int ColumnsCount
		{
			get
			{
				return this.headers.Count;
			}
		}
		public int RowsCount
		{
			get
			{
				return this.rows.Count;
			}
		}
		public string TableAtributes
		{
			get
			{
				return this.tableAttributes;
			}
			set
			{
				this.tableAttributes = value;
			}
		}
		public string HeaderAtributes
		{
			get
			{
				return this.headerAttributes;
			}
			set
			{
				this.headerAttributes = value;
			}
		}
		public string RowAtributes
		{
			get
			{
				return this.rowAttributes;
			}
			set
			{
				this.rowAttributes = value;
			}
		}
		public string RowAltAtributes
		{
			get
			{
				return this.rowAltAttributes;
			}
			set
			{
				this.rowAltAttributes = value;
			}
		}
		public void AddRow(IEnumerable<string> row)
		{
			// Cells are sized to the header count. With 3 headers, a row of 5 values keeps the
			// first 3. A row of 2 values leaves the third cell null, and StringBuilder.Append
			// writes a null string as nothing.
			string[] cells = new string[this.ColumnsCount];
			int index;
			using (IEnumerator<string> enumerator = row.GetEnumerator())
			{
				index = 0;
				while (enumerator.MoveNext())
				{
					// Stops once every column is filled, without reading the rest of the input.
					if (index == cells.Length)
					{
						break;
					}
					string cell = enumerator.Current;
					cells[index] = cell;
					index++;
				}
			}
			this.rows.Add(cells);
		}
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(ResourceLookup.GetResourceString(631199585));
			builder.Append(this.tableAttributes);
			builder.Append(ResourceLookup.GetResourceString(631199607));
			using (List<string>.Enumerator enumerator = this.headers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string header = enumerator.Current;
					builder.Append(ResourceLookup.GetResourceString(631199610));
					builder.Append(this.headerAttributes);
					builder.Append(ResourceLookup.GetResourceString(631199503));
					builder.Append(header);
					builder.Append(ResourceLookup.GetResourceString(631199507));
				}
			}
			builder.Append(ResourceLookup.GetResourceString(631199523));
			// Starts false, so the first row gets RowAltAtributes, the second RowAtributes, the
			// third RowAltAtributes again, and so on.
			bool normalRow = false;
			foreach (string[] current in this.rows)
			{
				builder.Append(ResourceLookup.GetResourceString(631199543) + (normalRow ? this.rowAttributes : this.rowAltAttributes) + ResourceLookup.GetResourceString(631199544));
				// Every stored row has exactly ColumnsCount cells, so each rendered row has as
				// many cells as there are headers.
				foreach (string value in current)
				{
					builder.Append(ResourceLookup.GetResourceString(631197891));
					builder.Append(value);
					builder.Append(ResourceLookup.GetResourceString(631197908));
				}
				normalRow = !normalRow;
			}
			builder.Append(ResourceLookup.GetResourceString(631199523));
			builder.Append(ResourceLookup.GetResourceString(631197912));
			return builder.ToString();
		}
	}
}
