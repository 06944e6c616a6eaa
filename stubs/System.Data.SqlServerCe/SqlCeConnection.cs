// Stand-in for SqlCeConnection and SqlCeTransaction of SQL Server Compact, on a SQLite file.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// A connection to the database file named by "Data Source=file". As with SQL Server Compact,
	/// Open fails when the file does not exist; it is created by SqlCeReplication.AddSubscription.
	/// </summary>
	public class SqlCeConnection
	{
		internal SqliteConnection mConnection;

		public SqlCeConnection(string pConnectionString)
		{
			mConnection = new SqliteConnection(ToSqlite(pConnectionString, true));
		}

		public ConnectionState State
		{
			get { return mConnection.State; }
		}

		public void Open()
		{
			SqlCeException.Wrap(() => mConnection.Open());
		}

		public void Close()
		{
			SqlCeException.Wrap(() => mConnection.Close());
		}

		public SqlCeTransaction BeginTransaction()
		{
			return SqlCeException.Wrap(() => new SqlCeTransaction(mConnection.BeginTransaction()));
		}

		/// <summary>
		/// Returns the file named by a SQL Server Compact connection string.
		/// </summary>
		internal static string DataSource(string pConnectionString)
		{
			DbConnectionStringBuilder lBuilder = new DbConnectionStringBuilder();
			object lFile = null;

			lBuilder.ConnectionString = pConnectionString;
			if(!lBuilder.TryGetValue("Data Source", out lFile) && !lBuilder.TryGetValue("DataSource", out lFile))
			{
				throw new SqlCeException("The connection string names no Data Source.");
			}
			return (string)lFile;
		}

		internal static string ToSqlite(string pConnectionString, bool pFailIfMissing)
		{
			return SqlCeException.Wrap(() => "Data Source=" + DataSource(pConnectionString) + ";FailIfMissing=" + pFailIfMissing);
		}
	}

	public class SqlCeTransaction
	{
		internal SqliteTransaction mTransaction;

		internal SqlCeTransaction(SqliteTransaction pTransaction)
		{
			mTransaction = pTransaction;
		}

		public void Commit()
		{
			SqlCeException.Wrap(() => mTransaction.Commit());
		}

		public void Rollback()
		{
			SqlCeException.Wrap(() => mTransaction.Rollback());
		}
	}
}
