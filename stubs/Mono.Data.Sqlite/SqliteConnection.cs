// Stand-in for Mono.Data.Sqlite's SqliteConnection: takes Mono's "URI=file:PATH" connection string
// and hands the work on to Microsoft.Data.Sqlite (commands, parameters and readers through System.Data).
using Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
	public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
	{
		public SqliteConnection(string connectionString) : base(ToMicrosoft(connectionString))
		{
		}

		// "URI=file:PATH" names the database file. No pooling: a pooled handle would keep reading a
		// database file that the game has since deleted and copied anew.
		static string ToMicrosoft(string connectionString)
		{
			const string prefix = "URI=file:";
			string path = connectionString.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase)
				? connectionString.Substring(prefix.Length) : connectionString;
			return new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
		}
	}
}
