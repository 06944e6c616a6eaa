/*
 * Reads and writes appointments, their participant links and users in a local SQL Server Compact
 * database, and replicates that database with a server. Every data method builds a new
 * SqlCeCommand in the inherited mSqlCommand field and binds it to the inherited connection and
 * transaction, so all of them work in one unit that must be open before they run. When a data
 * method fails, it calls the inherited Rollback and Close and rethrows as DbException with only
 * the original message. Loading a day takes two calls: SelectAppointments fills the list, then
 * SelectAppointmentsUsers attaches participants. Connect configures replication before Synchronize
 * or Disconnect use it.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using TellaRex.Service;
using TellaRex.Extension;
using TellaRex.Model;

namespace TellaRex.Storage
{
	internal class MainStorageSql : SqlBase
	{
		#region Constructor

		public MainStorageSql()
		{
		}

		#endregion Constructor

		#region Appointment

		/// <summary>
		/// Writes only the appointment row; participant links go to TELROMEX_APPOINTMENT_USER
		/// through InsertAppointmentUsers, which uses the same shared transaction.
		/// </summary>
		public void InsertApointment(IAppointment pAppointment, IUser pCurrentUser)
		{
			string lSql = "insert into TELROMEX_APPOINTMENT (APPOINTMENTID,SUBJECT,DATETIME,DURATION,CATEGORY,PLACE) values (@APPOINTMENTID,@SUBJECT,@DATETIME,@DURATION,@CATEGORY,@PLACE)";

			try
			{
				// Each call replaces mSqlCommand, so the field only ever holds the most recent
				// command.
				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;
				mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",pAppointment.Id));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@SUBJECT",pAppointment.Subject));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@DATETIME",pAppointment.DateTime));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@DURATION",pAppointment.Duration));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@CATEGORY",pAppointment.Category));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@PLACE",pAppointment.Place));

				mSqlCommand.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				// Rollback and Close run before rethrowing, so the shared transaction and
				// connection end with this failure; the new DbException keeps e's message text but
				// not its type or stack trace.
				Rollback();
				Close();
				throw new DbException("Error while writing new appointment to database!\n\rError: " + e.Message);
			}
		}

		/// <summary>
		/// Inserts one link row per participant, with LEAD fixed to "N" and STATUS taken from the
		/// participant's status code, e.g. a participant holding ASWithReservation stores 2. An
		/// empty Participants list inserts nothing.
		/// </summary>
		public void InsertAppointmentUsers(IAppointment pAppointment, IUser pCurrentUser)
		{
			string lSql = "insert into TELROMEX_APPOINTMENT_USER (APPOINTMENTID,USERID,LEAD,STATUS) values (@APPOINTMENTID,@USERID,@LEAD,@STATUS)";

			try
			{
				foreach(IAppointmentUser lAppointmentUser in pAppointment.Participants)
				{
					mSqlCommand = new SqlCeCommand(lSql);
					mSqlCommand.Connection = mSqlConnection;
					mSqlCommand.Transaction = mSqlTransaction;
					mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",pAppointment.Id));
					mSqlCommand.Parameters.Add(new SqlCeParameter("@USERID",lAppointmentUser.Id));
					mSqlCommand.Parameters.Add(new SqlCeParameter("@LEAD","N"));
					// A participant whose AppointmentStatus is null throws here, and the catch
					// turns that into a DbException after the rollback.
					mSqlCommand.Parameters.Add(new SqlCeParameter("@STATUS",lAppointmentUser.AppointmentStatus.ToInt()));

					mSqlCommand.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while writing new appointment to database!\n\rError: " + e.Message);
			}
		}

		/// <summary>
		/// This statement touches only TELROMEX_APPOINTMENT; link rows in TELROMEX_APPOINTMENT_USER
		/// are removed separately by DeleteAppointmentUsers.
		/// </summary>
		public void DeleteAppointment(IAppointment pAppointment, IUser pCurrentUser)
		{
			string lSql = "delete TELROMEX_APPOINTMENT where APPOINTMENTID = @APPOINTMENTID";

			try
			{
				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;
				mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",pAppointment.Id));

				mSqlCommand.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while deleting appointment from database!\n\rError: " + e.Message);
			}
		}

		/// <summary>
		/// Deletes one link row for each user currently in pAppointment.Participants, matching both
		/// appointment id and user id, so links for users not in the list stay in the table.
		/// </summary>
		public void DeleteAppointmentUsers(IAppointment pAppointment)
		{
			string lSql = "delete TELROMEX_APPOINTMENT_USER where APPOINTMENTID = @APPOINTMENTID and USERID = @USERID";

			try
			{
				foreach(IAppointmentUser lAppointmentUser in pAppointment.Participants)
				{
					mSqlCommand = new SqlCeCommand(lSql);
					mSqlCommand.Connection = mSqlConnection;
					mSqlCommand.Transaction = mSqlTransaction;
					mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",pAppointment.Id));
					mSqlCommand.Parameters.Add(new SqlCeParameter("@USERID",lAppointmentUser.Id));

					mSqlCommand.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while deleting appointment user from database!\n\rError: " + e.Message);
			}
		}

		/// <summary>
		/// Updates the appointment's own columns matched by id and leaves participant links
		/// untouched; an id with no matching row changes nothing and raises no error, since the
		/// affected-row count is ignored.
		/// </summary>
		public void UpdateAppointment(IAppointment pAppointment, IUser pCurrentUSer)
		{
			string lSql = "update TELROMEX_APPOINTMENT set SUBJECT = @SUBJECT, DATETIME = @DATETIME, DURATION = @DURATION, CATEGORY = @CATEGORY, PLACE = @PLACE where APPOINTMENTID = @APPOINTMENTID";

			try
			{
				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;
				mSqlCommand.Parameters.Add(new SqlCeParameter("@SUBJECT",pAppointment.Subject));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@DATETIME",pAppointment.DateTime));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@DURATION",pAppointment.Duration));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@CATEGORY",pAppointment.Category));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@PLACE",pAppointment.Place));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",pAppointment.Id));

				mSqlCommand.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while changing appointment in database!\n\rError: " + e.Message);
			}
		}

		#endregion Appointment

		#region Select

		/// <summary>
		/// Appends to the caller's pAppointments list instead of returning a new one, ordered by
		/// start time, keeping only appointments linked to pCurrentUser through
		/// TELROMEX_APPOINTMENT_USER.
		/// </summary>
		public void SelectAppointments(DateTime pDate, IUser pCurrentUser, IList<IAppointment> pAppointments, IAppointmentFactory pAppointmentFactory)
		{
			IDataReader lReader = null;

			string lSql = "select * " +
				"from TELROMEX_APPOINTMENT ap, TELROMEX_APPOINTMENT_USER apu, TELROMEX_USER u " +
				"where ap.DATETIME >= @STARTDATE and ap.DATETIME < @ENDDATE " +
				"and ap.APPOINTMENTID = apu.APPOINTMENTID " +
				"and apu.USERID = u.USERID " + 
				"and u.USERID = @USERID " +
				"order by ap.DATETIME";

			IAppointment lAppointment = null;


			try
			{
				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;
				// The range runs from midnight of pDate to midnight of the next day, end excluded;
				// e.g. a pDate of 14:30 gives 00:00 of that day up to, but not including, 00:00 of
				// the following day.
				mSqlCommand.Parameters.Add(new SqlCeParameter("@STARTDATE",pDate.Date));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@ENDDATE",pDate.Add(TimeSpan.FromDays(1)).Date));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@USERID",pCurrentUser.Id));

				lReader = mSqlCommand.ExecuteReader();

				while(lReader.Read())
				{
					// Each appointment is built for an AppointmentUser constructed from
					// pCurrentUser; participants are not read here and must be filled afterwards
					// by SelectAppointmentsUsers.
					lAppointment = pAppointmentFactory.CreateInstance(new AppointmentUser(pCurrentUser));

					lAppointment.Id = lReader.GetGuid(lReader.GetOrdinal("APPOINTMENTID"));
					// SUBJECT, CATEGORY and PLACE are read without a null check, so a NULL in any
					// of them throws and ends up as a DbException.
					lAppointment.Subject = lReader.GetString(lReader.GetOrdinal("SUBJECT"));
					lAppointment.DateTime = lReader.GetDateTime(lReader.GetOrdinal("DATETIME"));
					lAppointment.Duration = lReader.GetInt32(lReader.GetOrdinal("DURATION"));
					lAppointment.Category = lReader.GetString(lReader.GetOrdinal("CATEGORY"));
					lAppointment.Place = lReader.GetString(lReader.GetOrdinal("PLACE"));

					pAppointments.Add(lAppointment);
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while reading appointments!\n\rError: " + e.Message);
			}
			finally
			{
				// The finally closes the reader on success and on failure; on failure it runs
				// after the catch has already rolled back and closed.
				if(lReader != null)
				{
					lReader.Close();
					lReader = null;
				}
			}
		}

		/// <summary>
		/// Runs one query per appointment and replaces each appointment's Participants with a new
		/// list of every user linked to it, the current user included; an appointment with no link
		/// rows gets an empty list.
		/// </summary>
		public void SelectAppointmentsUsers(IList<IAppointment> pAppointments, IAppointmentUserFactory pUserFactory)
		{
			IDataReader lReader = null;

			string lSql = "select * " + 
				"from TELROMEX_USER u, TELROMEX_APPOINTMENT_USER apu, TELROMEX_APPOINTMENT ap " +
				"where u.USERID = apu.USERID " +
				"and apu.APPOINTMENTID = ap.APPOINTMENTID " +
				"and ap.APPOINTMENTID = @APPOINTMENTID";

			IList<IAppointmentUser> lUsers = null;
			IAppointmentUser lParticipant = null;

			try
			{
				foreach(IAppointment lAppointment in pAppointments)
				{
					lUsers = new List<IAppointmentUser>();

					mSqlCommand = new SqlCeCommand(lSql);
					mSqlCommand.Connection = mSqlConnection;
					mSqlCommand.Transaction = mSqlTransaction;
					mSqlCommand.Parameters.Add(new SqlCeParameter("@APPOINTMENTID",lAppointment.Id));

					lReader = mSqlCommand.ExecuteReader();

					while(lReader.Read())
					{
						lParticipant = pUserFactory.CreateInstance();
						lParticipant.Id = lReader.GetGuid(lReader.GetOrdinal("USERID"));
						lParticipant.Name = lReader.GetString(lReader.GetOrdinal("NAME"));
						lParticipant.FirstName = lReader.GetString(lReader.GetOrdinal("FIRSTNAME"));
						lParticipant.Password = lReader.GetString(lReader.GetOrdinal("PASSWORD"));
						// STATUS holds the code that InsertAppointmentUsers wrote from the
						// participant's ToInt.
						lParticipant.AppointmentStatus = AppointmentStatus.FromInt(lReader.GetInt32(lReader.GetOrdinal("STATUS")));

						// INDATE and OUTDATE may be NULL; in that case the property keeps whatever
						// value the factory's new object started with.
						if(!lReader.IsDBNull(lReader.GetOrdinal("INDATE")))
						{
							lParticipant.InDate = lReader.GetDateTime(lReader.GetOrdinal("INDATE"));
						}

						if(!lReader.IsDBNull(lReader.GetOrdinal("OUTDATE")))
						{
							lParticipant.OutDate = lReader.GetDateTime(lReader.GetOrdinal("OUTDATE"));
						}

						lUsers.Add(lParticipant);
					}

					// Each reader is closed before the next appointment's query, and nulling it
					// keeps the finally from closing it a second time.
					lReader.Close();
					lReader = null;

					lAppointment.Participants = lUsers;
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while reading appointments!\n\rError: " + e.Message);
			}
			finally
			{
				if(lReader != null)
				{
					lReader.Close();
					lReader = null;
				}
			}
		}

		/// <summary>
		/// Returns every row of TELROMEX_USER; AppointmentStatus stays unset because no appointment
		/// is involved. An empty table gives an empty list, and a failure throws, so the result is
		/// never null.
		/// </summary>
		public IList<IAppointmentUser> SelectAllUsers(IAppointmentUserFactory pUserFactory)
		{
			IDataReader lReader = null;

			string lSql = "select * from TELROMEX_USER";

			IList<IAppointmentUser> lUsers = null;
			IAppointmentUser lUser = null;

			try
			{
				lUsers = new List<IAppointmentUser>();

				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;

				lReader = mSqlCommand.ExecuteReader();

				while(lReader.Read())
				{
					lUser = pUserFactory.CreateInstance();
					lUser.Id = lReader.GetGuid(lReader.GetOrdinal("USERID"));
					lUser.Name = lReader.GetString(lReader.GetOrdinal("NAME"));
					lUser.FirstName = lReader.GetString(lReader.GetOrdinal("FIRSTNAME"));
					lUser.Password = lReader.GetString(lReader.GetOrdinal("PASSWORD"));

					if(!lReader.IsDBNull(lReader.GetOrdinal("INDATE")))
					{
						lUser.InDate = lReader.GetDateTime(lReader.GetOrdinal("INDATE"));
					}

					if(!lReader.IsDBNull(lReader.GetOrdinal("OUTDATE")))
					{
						lUser.OutDate = lReader.GetDateTime(lReader.GetOrdinal("OUTDATE"));
					}

					lUsers.Add(lUser);
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while reading users!\n\rError: " + e.Message);
			}
			finally
			{
				if(lReader != null)
				{
					lReader.Close();
					lReader = null;
				}
			}

			return lUsers;
		}

		/// <summary>
		/// Loads only the first row matching surname and first name, then checks the password in
		/// memory with CheckPassword against the stored PASSWORD.
		/// </summary>
		public IUser Authorize(string pName, string pFirstName, string pPassword, IUserFactory pUserFactory)
		{
			IDataReader lReader = null;

			string lSql = "select * from TELROMEX_USER u where u.NAME = @NAME and u.FIRSTNAME = @FIRSTNAME";

			IUser lUser = null;

			try
			{
				mSqlCommand = new SqlCeCommand(lSql);
				mSqlCommand.Connection = mSqlConnection;
				mSqlCommand.Transaction = mSqlTransaction;
				mSqlCommand.Parameters.Add(new SqlCeParameter("@NAME",pName));
				mSqlCommand.Parameters.Add(new SqlCeParameter("@FIRSTNAME",pFirstName));

				lReader = mSqlCommand.ExecuteReader();

				if(lReader.Read())
				{
					lUser = pUserFactory.CreateInstance();
					lUser.Id = lReader.GetGuid(lReader.GetOrdinal("USERID"));
					lUser.Name = lReader.GetString(lReader.GetOrdinal("NAME"));
					lUser.FirstName = lReader.GetString(lReader.GetOrdinal("FIRSTNAME"));
					lUser.Password = lReader.GetString(lReader.GetOrdinal("PASSWORD"));

					if(!lReader.IsDBNull(lReader.GetOrdinal("INDATE")))
					{
						lUser.InDate = lReader.GetDateTime(lReader.GetOrdinal("INDATE"));
					}

					if(!lReader.IsDBNull(lReader.GetOrdinal("OUTDATE")))
					{
						lUser.OutDate = lReader.GetDateTime(lReader.GetOrdinal("OUTDATE"));
					}

					// Both LoginExceptions are thrown inside the try, so the catch below wraps
					// them, and callers receive a DbException whose message contains the login
					// text; a rejected login therefore also triggers Rollback and Close.
					if(!lUser.CheckPassword(pPassword))
					{
						throw new LoginException("Invalid password!");
					}
				}
				else
				{
					throw new LoginException("User " + pFirstName + " " + pName + "not found in database!");
				}
			}
			catch(Exception e)
			{
				Rollback();
				Close();
				throw new DbException("Error while reading users!\n\rError: " + e.Message);
			}
			finally
			{
				if(lReader != null)
				{
					lReader.Close();
					lReader = null;
				}
			}

			return lUser;
		}

		#endregion Select

		/// <summary>
		/// Does nothing when pServerSync is false. When it is true and the local database file is
		/// missing, it first adds a subscription that creates the database, then synchronizes using
		/// the settings made by Connect.
		/// </summary>
		public void Synchronize(bool pServerSync)
		{
			try
			{
				if(pServerSync)
				{
					if(!File.Exists(LOCAL_DB_FILENAME))
					{
						mSqlReplication.AddSubscription(AddOption.CreateDatabase);
					}
					mSqlReplication.Synchronize();
				}
			}
			catch(SqlCeException e)
			{
				// Joins the message of every SqlCeError, each followed by a space; e.g. errors "A"
				// and "B" give "A B ". The variable starts as null, and string concatenation
				// treats null as empty.
				string lErrorMessage = null;

				foreach(SqlCeError lError in e.Errors)
				{
					lErrorMessage += lError.Message;
					lErrorMessage += " ";
				}

				// Unlike the data methods, this handler catches only SqlCeException, skips
				// Rollback and Close, and passes e along with the message.
				throw new DbException(lErrorMessage,e);
			}
		}

		/// <summary>
		/// Only sets replication properties and stores the server name; nothing is sent until
		/// Synchronize runs.
		/// </summary>
		public void Connect(string pServerName,string pServerUrl)
		{
			mServerName = pServerName;

			mSqlReplication.InternetUrl = pServerUrl + INTERNET_SQLCE_AGENT;
			mSqlReplication.InternetLogin = "telromex";
			mSqlReplication.InternetPassword= "<internet-password>";
			mSqlReplication.Publication = "SYNOREL_SQL";
			mSqlReplication.Publisher = pServerName;
			mSqlReplication.PublisherDatabase = "SYNOREL_SQL";
			mSqlReplication.PublisherLogin = "telromex";
			mSqlReplication.PublisherPassword = "<publisher-password>";
			mSqlReplication.Subscriber = LOCAL_DB_NAME;
			mSqlReplication.SubscriberConnectionString = LOCAL_DB_CONNECTION;
			// BiDirectional makes each synchronization both upload local changes and download
			// server changes.
			mSqlReplication.ExchangeType = ExchangeType.BiDirectional;
		}

		/// <summary>
		/// Synchronizes first, so with pServerSync true local changes are exchanged before the
		/// connection closes; if synchronization throws, the close below is skipped.
		/// </summary>
		public void Disconnect(bool pServerSync)
		{
			Synchronize(pServerSync);

			// Close is skipped when there is no connection or it is not open.
			if(mSqlConnection != null && mSqlConnection.State == ConnectionState.Open)
			{
				Close();
			}
		}
	}
}
