using System;
using System.Configuration;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

namespace TellaRex.Storage
{
	/// <summary>
	/// Connection, transaction, command and replication shared by the SQL classes. The local
	/// database file comes from the setting LocalDbFile; it is created by the first
	/// synchronisation. Rollback and Close never throw, so catch blocks can call them freely.
	/// </summary>
	internal abstract class SqlBase
	{
		#region Constants

		protected static readonly string LOCAL_DB_FILENAME = ConfigurationManager.AppSettings["LocalDbFile"] ?? Path.Combine(Path.GetTempPath(), "TellaRex.sdf");
		protected static readonly string LOCAL_DB_NAME = Path.GetFileNameWithoutExtension(LOCAL_DB_FILENAME);
		protected static readonly string LOCAL_DB_CONNECTION = "Data Source=" + LOCAL_DB_FILENAME;
		// The replication agent's file name, appended to the server URL.
		protected const string INTERNET_SQLCE_AGENT = "sqlcesa30.dll";

		#endregion Constants

		protected SqlCeConnection mSqlConnection = null;
		protected SqlCeTransaction mSqlTransaction = null;
		protected SqlCeCommand mSqlCommand = null;
		protected SqlCeReplication mSqlReplication = null;
		protected string mServerName = null;

		protected SqlBase()
		{
			mSqlReplication = new SqlCeReplication();
		}

		/// <summary>
		/// Opens the local database unless it is open already, also after a failure closed it.
		/// </summary>
		public void Open()
		{
			if(mSqlConnection == null)
			{
				mSqlConnection = new SqlCeConnection(LOCAL_DB_CONNECTION);
			}
			if(mSqlConnection.State != ConnectionState.Open)
			{
				mSqlConnection.Open();
			}
		}

		public void BeginTransaction()
		{
			mSqlTransaction = mSqlConnection.BeginTransaction();
		}

		public void Commit()
		{
			mSqlTransaction.Commit();
			mSqlTransaction = null;
		}

		public void Rollback()
		{
			try
			{
				if(mSqlTransaction != null)
				{
					mSqlTransaction.Rollback();
				}
			}
			catch(Exception)
			{
				// The transaction is gone with its connection; nothing is left to undo.
			}
			mSqlTransaction = null;
		}

		public void Close()
		{
			try
			{
				if(mSqlConnection != null)
				{
					mSqlConnection.Close();
				}
			}
			catch(Exception)
			{
				// A connection that cannot close is not used again: Open makes a new one.
				mSqlConnection = null;
			}
		}
	}
}
