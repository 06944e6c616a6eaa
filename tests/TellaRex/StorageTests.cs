/*
 * Tests MainStorage end to end against two SQL Server Compact files: a publisher database built
 * for each test in a temp folder from TellaRex.sql and seeded with two users, and the local
 * database that synchronisation creates. The constructor builds the publisher and connects the
 * storage. Dispose disconnects and then removes both files. Tests share the fixed local file name,
 * so the collection runs them one after another. Each test logs in by synchronising and
 * authorizing, drives appointments through the storage, and checks rows directly in either file
 * with the Count helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using TellaRex.Extension;
using TellaRex.Model;
using TellaRex.Service;
using TellaRex.Storage;
using Xunit;

// Tests that use TellaRex's local database file run one after another.
[CollectionDefinition("TellaRex database", DisableParallelization = true)]
public class TellaRexDatabase
{
}

/// <summary>
/// MainStorage over MainStorageSql and the SQL Server Compact stand-in: a fresh publisher database
/// from sql/TellaRex.sql with two users, and no local database until the first synchronisation.
/// </summary>
[Collection("TellaRex database")]
public class StorageTests : IDisposable
{
	// SqlBase keeps the local file name to its subclasses.
	internal class LocalDb : MainStorageSql
	{
		/// <summary>
		/// Returns the inherited constant, so tests can delete and query the local file by name.
		/// </summary>
		public static string File { get { return LOCAL_DB_FILENAME; } }
	}

	/// <summary>
	/// Every appointment is placed relative to this fixed day, so day queries have known results.
	/// </summary>
	private static readonly DateTime DAY = new DateTime(2024, 3, 14);

	/// <summary>
	/// Each test instance gets its own directory, so publisher files from different tests never
	/// collide.
	/// </summary>
	private readonly string mDir = Path.Combine(Path.GetTempPath(), "tellarex-test-" + Guid.NewGuid().ToString("N"));
	private readonly string mPublisher;
	private readonly MainStorage mStorage = new MainStorage();

	public StorageTests()
	{
		Directory.CreateDirectory(mDir);
		// Removes a local database left by an earlier run.
		File.Delete(LocalDb.File);
		mPublisher = Path.Combine(mDir, "SYNOREL_SQL.db");
		// The schema statements below are run against this empty file.
		File.WriteAllBytes(mPublisher, new byte[0]);
		// The script is split on ';'. Pieces that are only whitespace, such as the one after the
		// last semicolon, are skipped.
		foreach(string lSql in File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TellaRex.sql")).Split(';'))
		{
			if(lSql.Trim().Length > 0)
			{
				Count(mPublisher, lSql);
			}
		}
		// Count is used here for a non-query, and its result is ignored. Each user gets a new
		// Guid.
		Count(mPublisher, "insert into TELROMEX_USER (USERID,NAME,FIRSTNAME,PASSWORD) values (@P0,'Doe','John','secret')", Guid.NewGuid());
		Count(mPublisher, "insert into TELROMEX_USER (USERID,NAME,FIRSTNAME,PASSWORD) values (@P0,'Roe','Jane','pw')", Guid.NewGuid());
		// The publisher directory is passed as a file URI ending in a slash.
		mStorage.Connect("127.0.0.1", new Uri(mDir + "/").AbsoluteUri);
	}

	public void Dispose()
	{
		mStorage.Disconnect(false);
		File.Delete(LocalDb.File);
		Directory.Delete(mDir, true);
	}

	[Fact]
	public void Appointment_WithParticipants_IsAddedReadChangedAndDeleted()
	{
		IUser lJohn = Login();
		// Single throws unless exactly one seeded user has the first name Jane.
		IAppointmentUser lJane = mStorage.GetAllUsers(new AppointmentUserFactory()).Single(u => u.FirstName == "Jane");
		IAppointment lNew = NewAppointment(lJohn, DAY.AddHours(9.5), lJane);
		lNew.MyAppointmentStatus = ASWithReservation.GetInstance();
		mStorage.AddApointment(lNew, lJohn);
		// Midnight belongs to the next day only.
		mStorage.AddApointment(NewAppointment(lJohn, DAY.AddDays(1)), lJohn);

		// Only the 9:30 appointment falls on DAY, because the midnight one belongs to DAY+1, so
		// Single succeeds.
		IAppointment lRead = Day(lJohn, DAY).Single();
		// All six fields are compared in one array, so a failure shows every value.
		Assert.Equal(new object[] { lNew.Id, "Meeting", lNew.DateTime, 45, "Work", "Room 1" }, new object[] { lRead.Id, lRead.Subject, lRead.DateTime, lRead.Duration, lRead.Category, lRead.Place });
		Assert.Equal(new[] { "Jane", "John" }, lRead.Participants.Select(p => p.FirstName).OrderBy(n => n));
		Assert.True(lRead.MyAppointmentStatus.IsWithReservation);

		lRead.Subject = "Moved";
		lRead.DateTime = DAY.AddDays(2);
		// Only John stays a participant, so after the change Jane's day is empty.
		lRead.Participants = lRead.Participants.Where(p => p.Id == lJohn.Id).ToList();
		mStorage.ChangeAppointment(lRead, lJohn);
		Assert.Empty(Day(lJohn, DAY));
		IAppointment lChanged = Day(lJohn, DAY.AddDays(2)).Single();
		Assert.Equal("Moved", lChanged.Subject);
		Assert.Empty(Day(lJane, DAY.AddDays(2)));

		mStorage.DeleteAppointment(lChanged, lJohn);
		Assert.Empty(Day(lJohn, DAY.AddDays(2)));
		// Deleting must also remove the participant rows, checked directly in the local file.
		Assert.Equal(0, Count(LocalDb.File, "select count(*) from TELROMEX_APPOINTMENT_USER where APPOINTMENTID = @P0", lNew.Id));
	}

	[Fact]
	public void Synchronize_CarriesLocalInsertAndDeleteUp_AndPublisherChangeDown()
	{
		IUser lJohn = Login();
		IAppointment lFirst = NewAppointment(lJohn, DAY);
		mStorage.AddApointment(lFirst, lJohn);
		// The first synchronisation pushes the local insert, so the publisher holds the creator's
		// participant row.
		mStorage.Synchronize(true);
		Assert.Equal(1, Count(mPublisher, "select count(*) from TELROMEX_APPOINTMENT_USER where APPOINTMENTID = @P0", lFirst.Id));

		mStorage.DeleteAppointment(Day(lJohn, DAY).Single(), lJohn);
		IAppointment lSecond = NewAppointment(lJohn, DAY.AddHours(2));
		mStorage.AddApointment(lSecond, lJohn);
		// The password changes only on the publisher. Authorizing with it at the end shows that
		// synchronisation carries it down.
		Count(mPublisher, "update TELROMEX_USER set PASSWORD = 'changed' where USERID = @P0", lJohn.Id);
		mStorage.Synchronize(true);

		Assert.Equal(0, Count(mPublisher, "select count(*) from TELROMEX_APPOINTMENT where APPOINTMENTID = @P0", lFirst.Id));
		Assert.Equal(0, Count(mPublisher, "select count(*) from TELROMEX_APPOINTMENT_USER where APPOINTMENTID = @P0", lFirst.Id));
		Assert.Equal(1, Count(mPublisher, "select count(*) from TELROMEX_APPOINTMENT_USER where APPOINTMENTID = @P0", lSecond.Id));
		// After the second synchronisation, only the second appointment remains on DAY.
		Assert.Equal(lSecond.Id, Day(lJohn, DAY).Single().Id);
		Assert.Equal(lJohn.Id, mStorage.Authorize("Doe", "John", "changed", new UserFactory()).Id);
	}

	[Fact]
	public void FailingStatement_IsDbException_RollsBackAndTheStorageWorksOn()
	{
		IUser lJohn = Login();
		mStorage.AddApointment(NewAppointment(lJohn, DAY), lJohn);
		// The creator twice: the second participant row breaks the key after the appointment row went in.
		IAppointment lBroken = NewAppointment(lJohn, DAY.AddHours(1), new AppointmentUser(lJohn));

		// After the throw, only the first appointment is on DAY, so the broken appointment's row
		// was rolled back too.
		Assert.Throws<DbException>(() => mStorage.AddApointment(lBroken, lJohn));
		Assert.Single(Day(lJohn, DAY));
	}

	[Theory]
	[InlineData("missing/")]
	[InlineData("http://127.0.0.1:1/")]
	public void Synchronize_WithoutPublisher_IsDbException_AndLeavesNoLocalDatabase(string pServerUrl)
	{
		// A relative value is joined to the test directory as a missing folder. The http value
		// points at port 1, where the test expects no publisher.
		mStorage.Connect("127.0.0.1", pServerUrl.StartsWith("http") ? pServerUrl : Path.Combine(mDir, pServerUrl));

		// The message must name the publisher, and no local file may be left behind.
		Assert.Contains("publisher", Assert.Throws<DbException>(() => mStorage.Synchronize(true)).Message);
		Assert.False(File.Exists(LocalDb.File));

		// Reconnecting to the real directory and logging in shows that the storage still works
		// after the failure.
		mStorage.Connect("127.0.0.1", mDir + "/");
		Login();
	}

	private IUser Login()
	{
		// Synchronises first, so the local database exists with the users before authorizing.
		mStorage.Synchronize(true);
		// Names compare without case.
		return mStorage.Authorize("doe", "JOHN", "secret", new UserFactory());
	}

	private IList<IAppointment> Day(IUser pUser, DateTime pDate)
	{
		return mStorage.GetAppointments(pDate, pUser, new AppointmentFactory(), new AppointmentUserFactory());
	}

	private static IAppointment NewAppointment(IUser pUser, DateTime pDateTime, params IAppointmentUser[] pOthers)
	{
		// The factory makes the creator the first participant, and pOthers are added after it.
		IAppointment lAppointment = new AppointmentFactory().CreateInstance(new AppointmentUser(pUser));

		lAppointment.Id = Guid.NewGuid();
		lAppointment.Subject = "Meeting";
		lAppointment.DateTime = pDateTime;
		lAppointment.Duration = 45;
		lAppointment.Category = "Work";
		lAppointment.Place = "Room 1";
		foreach(IAppointmentUser lOther in pOthers)
		{
			lAppointment.Participants.Add(lOther);
		}
		return lAppointment;
	}

	/// <summary>
	/// Runs pSql on a database file through the stand-in, values bound as @P0, @P1 ...; returns
	/// the first column of the first row, or 0.
	/// </summary>
	private static int Count(string pFile, string pSql, params object[] pValues)
	{
		// A new connection is opened for each call and closed in finally, even when the statement
		// throws.
		SqlCeConnection lConnection = new SqlCeConnection("Data Source=" + pFile);
		SqlCeCommand lCommand = new SqlCeCommand(pSql);

		lConnection.Open();
		try
		{
			lCommand.Connection = lConnection;
			for(int i = 0; i < pValues.Length; i++)
			{
				lCommand.Parameters.Add(new SqlCeParameter("@P" + i, pValues[i]));
			}
			using(IDataReader lReader = lCommand.ExecuteReader())
			{
				// For a non-query, Read returns false and the result is 0. A count(*) with no
				// matches also reads as 0.
				return lReader.Read() ? Convert.ToInt32(lReader.GetValue(0)) : 0;
			}
		}
		finally
		{
			lConnection.Close();
		}
	}
}
