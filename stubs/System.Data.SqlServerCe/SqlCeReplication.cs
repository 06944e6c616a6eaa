// Stand-in for SqlCeReplication, AddOption and ExchangeType of SQL Server Compact merge replication.
using System;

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

	public class SqlCeReplication
	{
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

		public void AddSubscription(AddOption pOption)
		{
			throw new NotImplementedException("issue #8");
		}

		public void Synchronize()
		{
			throw new NotImplementedException("issue #8");
		}
	}
}
