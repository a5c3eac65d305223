// Stand-in for OLE DB and Jet, for CodeModeOle.aspx: opens Data Source's file in the site's folder with SQLite
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	class OleDbConnection
	{
		public SqliteConnection Connection;

		public OleDbConnection(string connectionString)
		{
			string path = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
			// Keeps only the name after Data Source's last backslash, where OLE DB opens the whole
			// path.
			Connection = new SqliteConnection("Data Source=" + AppDomain.CurrentDomain.BaseDirectory + path.Substring(path.LastIndexOf('\\') + 1));
		}
	}

	class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
		{
			SelectCommand = new SqliteCommand(selectCommandText, connection.Connection);
		}
	}

	class OleDbCommandBuilder
	{
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			adapter.InsertCommand = new SqliteCommandBuilder(new SqliteDataAdapter((SqliteCommand)adapter.SelectCommand)).GetInsertCommand();
		}
	}
}
