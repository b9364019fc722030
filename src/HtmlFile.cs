/*
 * Writes one HTML page: the title, then every table added, in the order added.
 */
using System.Collections;
using System.IO;

namespace Team_Timer_Office
{
	public class HtmlFile
	{
		private string path;
		private string title;
		private ArrayList tables = new ArrayList();

		public void CreateHtmlFile(string path, string title)
		{
			this.path = path;
			this.title = title;
		}

		/// <summary>
		/// Keeps the table's finished markup, so MakeHtmlTable must have run first.
		/// </summary>
		public void AddTable(ref HtmlTable table)
		{
			tables.Add(table.m_sTableContent);
		}

		public void WriteHtmlFile()
		{
			StreamWriter writer = new StreamWriter(path);
			writer.WriteLine("<html><head><title>" + title + "</title></head><body>");
			writer.WriteLine("<h1>" + title + "</h1>");
			foreach (string table in tables)
			{
				writer.WriteLine(table);
			}
			writer.WriteLine("</body></html>");
			writer.Close();
		}
	}
}
