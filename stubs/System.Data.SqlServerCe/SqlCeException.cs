// Stand-in for SqlCeException, SqlCeErrorCollection and SqlCeError of SQL Server Compact.
using System;
using System.Collections;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Every failure of the stand-in arrives as this exception, carrying one error.
	/// </summary>
	public class SqlCeException : Exception
	{
		private SqlCeErrorCollection mErrors = new SqlCeErrorCollection();

		internal SqlCeException(string pMessage) : this(pMessage, null)
		{
		}

		internal SqlCeException(string pMessage, Exception pInner) : base(pMessage, pInner)
		{
			mErrors.Add(new SqlCeError(pMessage));
		}

		public SqlCeErrorCollection Errors
		{
			get { return mErrors; }
		}

		/// <summary>
		/// Runs pAction and turns any other exception into a SqlCeException.
		/// </summary>
		internal static T Wrap<T>(Func<T> pAction)
		{
			try
			{
				return pAction();
			}
			catch(SqlCeException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}

		internal static void Wrap(Action pAction)
		{
			Wrap<object>(() => { pAction(); return null; });
		}
	}

	public class SqlCeErrorCollection : IEnumerable
	{
		private ArrayList mErrors = new ArrayList();

		internal void Add(SqlCeError pError)
		{
			mErrors.Add(pError);
		}

		public IEnumerator GetEnumerator()
		{
			return mErrors.GetEnumerator();
		}
	}

	public class SqlCeError
	{
		private string mMessage;

		internal SqlCeError(string pMessage)
		{
			mMessage = pMessage;
		}

		public string Message
		{
			get { return mMessage; }
		}
	}
}
