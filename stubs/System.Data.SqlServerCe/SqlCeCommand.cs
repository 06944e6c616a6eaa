// Stand-in for SqlCeCommand, SqlCeParameter and SqlCeParameterCollection of SQL Server Compact.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Runs one statement on SQLite. "delete TABLE where ..." without FROM, which SQL Server Compact
	/// accepts, is given its FROM.
	/// </summary>
	public class SqlCeCommand
	{
		private static readonly Regex DELETE_WITHOUT_FROM = new Regex(@"^\s*delete\s+(?!from\b)", RegexOptions.IgnoreCase);

		private SqliteCommand mCommand;
		private SqlCeParameterCollection mParameters;

		public SqlCeCommand(string pCommandText)
		{
			mCommand = new SqliteCommand(DELETE_WITHOUT_FROM.Replace(pCommandText, "delete from ", 1));
			mParameters = new SqlCeParameterCollection(mCommand);
		}

		/// <summary>
		/// Set only here; the Connection of SQL Server Compact's SqlCeCommand can also be read.
		/// </summary>
		public SqlCeConnection Connection
		{
			set { mCommand.Connection = value == null ? null : value.mConnection; }
		}

		public SqlCeTransaction Transaction
		{
			set { mCommand.Transaction = value == null ? null : value.mTransaction; }
		}

		public SqlCeParameterCollection Parameters
		{
			get { return mParameters; }
		}

		public int ExecuteNonQuery()
		{
			return SqlCeException.Wrap(() => mCommand.ExecuteNonQuery());
		}

		public IDataReader ExecuteReader()
		{
			return SqlCeException.Wrap(() => mCommand.ExecuteReader());
		}
	}

	public class SqlCeParameterCollection
	{
		private SqliteCommand mCommand;

		internal SqlCeParameterCollection(SqliteCommand pCommand)
		{
			mCommand = pCommand;
		}

		public SqlCeParameter Add(SqlCeParameter pParameter)
		{
			mCommand.Parameters.Add(pParameter.mParameter);
			return pParameter;
		}
	}

	public class SqlCeParameter
	{
		internal SqliteParameter mParameter;

		public SqlCeParameter(string pName, object pValue)
		{
			mParameter = new SqliteParameter(pName, pValue);
		}
	}
}
