/*
 * Stand-in for the OLE DB exception: every database error, from the file, the SQL or a missing
 * table, reaches the program as this type, carrying SQLite's message.
 */
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbException : DbException
	{
		public OleDbException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
