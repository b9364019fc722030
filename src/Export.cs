/*
 * Appends a table to a file that Excel opens: a header line of column names, then a line per row,
 * separated by tabs for Excel and by commas for CSV.
 */
using System.Data;
using System.IO;

namespace Team_Timer_Office
{
	public class Export
	{
		public enum ExportFormat
		{
			CSV,
			Excel
		}

		/// <summary>
		/// The reports pass "Win", the desktop application, the only one there is.
		/// </summary>
		public Export(string application)
		{
		}

		public void ExportDetails(DataTable table, ExportFormat format, string fileName)
		{
			string separator = format == ExportFormat.CSV ? "," : "\t";
			StreamWriter writer = File.AppendText(fileName);
			string[] values = new string[table.Columns.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = Field(table.Columns[i].ColumnName, format);
			}
			writer.WriteLine(string.Join(separator, values));
			foreach (DataRow row in table.Rows)
			{
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = Field(row[i].ToString(), format);
				}
				writer.WriteLine(string.Join(separator, values));
			}
			writer.Close();
		}

		/// <summary>
		/// A CSV value holding a comma or a quote is quoted, with its quotes doubled.
		/// </summary>
		private string Field(string value, ExportFormat format)
		{
			if (format == ExportFormat.CSV && (value.IndexOf(',') >= 0 || value.IndexOf('"') >= 0))
				return "\"" + value.Replace("\"", "\"\"") + "\"";
			return value;
		}
	}
}
