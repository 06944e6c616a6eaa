// Stand-in for SqlCeReplication, AddOption and ExchangeType of SQL Server Compact merge replication.
// The central server is replaced by a publisher database: the SQLite file PublisherDatabase + ".db"
// in the folder that InternetUrl names (a path or file URL; its last segment, the agent file name,
// is dropped). No network is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public enum AddOption
	{
		CreateDatabase
	}

	public enum ExchangeType
	{
		BiDirectional
	}

	/// <summary>
	/// Each replicated table T has a copy __sync_T in the local database holding its rows as of the
	/// last synchronisation; comparing both by primary key gives the local inserts, updates and
	/// deletes.
	/// </summary>
	public class SqlCeReplication
	{
		private const string SYNC_PREFIX = "__sync_";

		public string InternetUrl { get; set; }
		public string InternetLogin { get; set; }
		public string InternetPassword { get; set; }
		public string Publication { get; set; }
		public string Publisher { get; set; }
		public string PublisherDatabase { get; set; }
		public string PublisherLogin { get; set; }
		public string PublisherPassword { get; set; }
		public string Subscriber { get; set; }
		public string SubscriberConnectionString { get; set; }
		public ExchangeType ExchangeType { get; set; }

		/// <summary>
		/// Creates the local database file with the publisher's tables, still empty; Synchronize
		/// fills them. Fails if the file exists already.
		/// </summary>
		public void AddSubscription(AddOption pOption)
		{
			SqlCeException.Wrap(() =>
			{
				string lFile = SqlCeConnection.DataSource(SubscriberConnectionString);
				string lPublisher = PublisherFile();

				if(File.Exists(lFile))
				{
					throw new SqlCeException("The database file " + lFile + " already exists.");
				}

				try
				{
					using(SqliteConnection lLocal = OpenLocal(false, lPublisher))
					{
						foreach(string lSql in Query(lLocal, "select sql from PUB.sqlite_master where type = 'table' and name not like 'sqlite%'"))
						{
							Execute(lLocal, lSql);
							// The same table again under the sync prefix, for the rows as of the last sync.
							Execute(lLocal, Regex.Replace(lSql, @"^\s*create\s+table\s+", "$0" + SYNC_PREFIX, RegexOptions.IgnoreCase));
						}
					}
				}
				catch
				{
					File.Delete(lFile);
					throw;
				}
			});
		}

		/// <summary>
		/// Sends the local inserts, updates and deletes since the last synchronisation to the
		/// publisher, then replaces the local rows with the publisher's, all in one transaction.
		/// </summary>
		public void Synchronize()
		{
			SqlCeException.Wrap(() =>
			{
				using(SqliteConnection lLocal = OpenLocal(true, PublisherFile()))
				using(SqliteTransaction lTransaction = lLocal.BeginTransaction())
				{
					List<string> lTables = Query(lLocal, "select name from main.sqlite_master where type = 'table'").FindAll(n => n.StartsWith(SYNC_PREFIX));

					if(lTables.Count == 0)
					{
						throw new SqlCeException("The database has no subscription.");
					}

					foreach(string lSyncTable in lTables)
					{
						string lTable = lSyncTable.Substring(SYNC_PREFIX.Length);
						List<string> lKey = Query(lLocal, "select name from pragma_table_info('" + lTable + "') where pk > 0 order by pk");

						if(lKey.Count == 0)
						{
							lKey = Query(lLocal, "select name from pragma_table_info('" + lTable + "')");
						}

						string lColumns = string.Join(",", lKey);

						Execute(lLocal, "delete from PUB." + lTable + " where (" + lColumns + ") in (select " + lColumns + " from main." + lSyncTable + " except select " + lColumns + " from main." + lTable + ")");
						Execute(lLocal, "insert or replace into PUB." + lTable + " select * from main." + lTable + " except select * from main." + lSyncTable);
					}

					foreach(string lSyncTable in lTables)
					{
						string lTable = lSyncTable.Substring(SYNC_PREFIX.Length);

						Execute(lLocal, "delete from main." + lTable);
						Execute(lLocal, "insert into main." + lTable + " select * from PUB." + lTable);
						Execute(lLocal, "delete from main." + lSyncTable);
						Execute(lLocal, "insert into main." + lSyncTable + " select * from main." + lTable);
					}

					lTransaction.Commit();
				}
			});
		}

		/// <summary>
		/// The publisher file: PublisherDatabase + ".db" in the folder of InternetUrl.
		/// </summary>
		private string PublisherFile()
		{
			string lPath = InternetUrl;
			Uri lUri = null;

			if(lPath == null || PublisherDatabase == null)
			{
				throw new SqlCeException("InternetUrl and PublisherDatabase must be set.");
			}

			if(Uri.TryCreate(lPath, UriKind.Absolute, out lUri))
			{
				if(!lUri.IsFile)
				{
					throw new SqlCeException("The server " + InternetUrl + " cannot be reached: only a path or file URL names a publisher.");
				}
				lPath = lUri.LocalPath;
			}

			lPath = Path.Combine(lPath.Substring(0, lPath.LastIndexOfAny(new char[] { '/', '\\' }) + 1), PublisherDatabase + ".db");

			if(!File.Exists(lPath))
			{
				throw new SqlCeException("The publisher database " + lPath + " does not exist.");
			}

			return lPath;
		}

		/// <summary>
		/// Opens the local database (creating it unless pFailIfMissing) with the publisher attached
		/// as PUB.
		/// </summary>
		private SqliteConnection OpenLocal(bool pFailIfMissing, string pPublisher)
		{
			SqliteConnection lLocal = new SqliteConnection(SqlCeConnection.ToSqlite(SubscriberConnectionString, pFailIfMissing));

			lLocal.Open();
			try
			{
				using(SqliteCommand lCommand = new SqliteCommand("attach database @FILE as PUB", lLocal))
				{
					lCommand.Parameters.Add(new SqliteParameter("@FILE", pPublisher));
					lCommand.ExecuteNonQuery();
				}
			}
			catch
			{
				lLocal.Dispose();
				throw;
			}
			return lLocal;
		}

		private static void Execute(SqliteConnection pConnection, string pSql)
		{
			using(SqliteCommand lCommand = new SqliteCommand(pSql, pConnection))
			{
				lCommand.ExecuteNonQuery();
			}
		}

		private static List<string> Query(SqliteConnection pConnection, string pSql)
		{
			List<string> lValues = new List<string>();

			using(SqliteCommand lCommand = new SqliteCommand(pSql, pConnection))
			using(SqliteDataReader lReader = lCommand.ExecuteReader())
			{
				while(lReader.Read())
				{
					lValues.Add(lReader.GetString(0));
				}
			}
			return lValues;
		}
	}
}
