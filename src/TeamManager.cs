/*
 * Reads the athletes kept by Team Manager: its database file holds them in the Athlete table.
 */
using System.Data;
using System.Data.OleDb;

namespace Team_Timer_Office
{
	public class TeamManager
	{
		/// <summary>
		/// Every row of the table in the database file; null when the file cannot be read.
		/// </summary>
		public DataTable Import(string file, string table)
		{
			try
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				adapter.SelectCommand = new OleDbCommand("select * from " + table, new OleDbConnection("Provider=\"Microsoft.Jet.OLEDB.4.0\";Data Source=" + file));
				DataTable result = new DataTable(table);
				adapter.Fill(result);
				return result;
			}
			catch (OleDbException)
			{
				return null;
			}
		}
	}
}
