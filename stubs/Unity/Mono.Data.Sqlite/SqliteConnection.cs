// Stand-in for Mono.Data.Sqlite.SqliteConnection (Mono's SQLite provider): Microsoft.Data.Sqlite's connection
// under Mono's name; the connection string ("Data Source=path") is the same.
namespace Mono.Data.Sqlite
{
	public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
	{
		public SqliteConnection()
		{
		}

		public SqliteConnection(string connectionString) : base(connectionString)
		{
		}
	}
}
