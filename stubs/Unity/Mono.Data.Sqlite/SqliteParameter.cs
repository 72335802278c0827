// Stand-in for Mono.Data.Sqlite.SqliteParameter (Mono's SQLite provider): Microsoft.Data.Sqlite's parameter
// under Mono's name, so a command made by the connection takes it. As in Mono, a null value binds SQL NULL.
using System;

namespace Mono.Data.Sqlite
{
	public class SqliteParameter : Microsoft.Data.Sqlite.SqliteParameter
	{
		public SqliteParameter()
		{
		}

		public override object Value
		{
			get { return base.Value; }
			set { base.Value = value == null ? DBNull.Value : value; }
		}
	}
}
