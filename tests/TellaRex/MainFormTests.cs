/*
 * Exercises MainForm's login, add, change, delete and day switch through its public calls, and
 * reads each result two ways: from the appointment ListView, taken by reflection, and from the
 * local SQL Server Compact file the login's sync writes. Each test gets a fresh server folder
 * holding a SQLite publisher database, built by the sqlite3 tool with the schema and two users.
 * The local database is deleted, so the login must create it. The user Guids are static, so every
 * test's server holds the same two users; Dispose closes the form and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TellaRex.Extension;
using TellaRex.Gui;
using TellaRex.Model;
using TellaRex.Service;
using TellaRex.Storage;
using Xunit;

/// <summary>
/// The window's jobs through MainForm's public calls, against a publisher made from
/// 003_TellaRex/sql/TellaRex.sql with two users. Every test starts without a local database, so
/// its login's sync creates one.
/// </summary>
[Collection("TellaRex database")]
public class MainFormTests : IDisposable
{
	static readonly Guid John = Guid.NewGuid(), Jane = Guid.NewGuid();
	readonly string mServer = Path.Combine(Path.GetTempPath(), "tellarex-test-" + Guid.NewGuid().ToString("N"));
	readonly MainForm mForm = new MainForm();

	public MainFormTests()
	{
		Directory.CreateDirectory(mServer);
		// Guids go in as X'..' blobs in the byte order of Guid.ToByteArray, which for the first
		// three groups differs from the printed form.
		Sqlite(Path.Combine(mServer, "SYNOREL_SQL.db"), ".read " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TellaRex.sql") + "\n" +
			"insert into TELROMEX_USER values (X'" + Hex(John) + "', 'Doe', 'John', 'secret', null, null);\n" +
			"insert into TELROMEX_USER values (X'" + Hex(Jane) + "', 'Roe', 'Jane', 'pw', null, null);\n");
		File.Delete(StorageTests.LocalDb.File);
	}

	public void Dispose()
	{
		mForm.Dispose();
		Directory.Delete(mServer, true);
	}

	[Fact]
	public void Login_ShowsTheUsersAppointmentsOfTheDay()
	{
		// Another machine stores three appointments and sends them to the server at logout.
		MainModel lOther = new MainModel();
		lOther.Login("Doe", "John", "secret", "127.0.0.1", mServer + "/", true);
		lOther.RefreshListUsers();
		lOther.AddAppointment(NewAppointment(lOther.AppointmentUsers, "Today", DateTime.Today.AddHours(9)));
		lOther.AddAppointment(NewAppointment(lOther.AppointmentUsers, "Tomorrow", DateTime.Today.AddDays(1)));
		lOther.AddAppointment(NewAppointment(lOther.AppointmentUsers, "Jane only", DateTime.Today.AddHours(10), Jane));
		lOther.Logout(true);
		// Deleting the local database makes the form's login below fetch the appointments from the
		// server instead of finding them locally.
		File.Delete(StorageTests.LocalDb.File);

		Login();

		// Only today's appointment without named participants is listed; tomorrow's is on another
		// day, and the one naming only the second user does not appear.
		Assert.Equal(new[] { "Today" }, Rows().Select(a => a.Subject));
		// The first column shows the start time in the current culture's short time format.
		Assert.Equal(DateTime.Today.AddHours(9).ToShortTimeString(), List().Items[0].Text);
	}

	[Theory]
	[InlineData("Doe", "John", "wrong", "Invalid password!")]
	[InlineData("Nobody", "John", "secret", "not found in database!")]
	public void Login_WrongUserOrPassword_FailsAndALaterLoginWorks(string pName, string pFirstName, string pPassword, string pMessage)
	{
		DbException lError = Assert.Throws<DbException>(() => mForm.Login(pName, pFirstName, pPassword, "127.0.0.1", mServer + "/", true));
		Assert.Contains(pMessage, lError.Message);

		// After a failed login has thrown DbException, the same form still logs in and enables its
		// list.
		Login();
		Assert.True(List().Enabled);
	}

	[Fact]
	public void Add_StoresAppointmentWithParticipantsAndShowsIt()
	{
		Login();
		IAppointment lAppointment = NewAppointment(mForm.GetAllAppointmentUsers(), "Review", DateTime.Today.AddHours(14), John, Jane);
		// The owner's participant row gets status 2, With Reservation; the other participant is
		// stored as 0, Confirmed.
		lAppointment.SetMyAppointmentStatus("With Reservation");

		mForm.AddAppointment(lAppointment);

		Assert.Equal("Review (Room 1)", List().Items[0].SubItems[1].Text);
		Assert.Equal(new[] { "Review|Room 1|90" }, Query("select SUBJECT || '|' || PLACE || '|' || DURATION from TELROMEX_APPOINTMENT"));
		Assert.Equal(new[] { "Jane 0", "John 2" }, Participants());
	}

	[Fact]
	public void Change_UpdatesAppointmentAndReplacesParticipants()
	{
		Login();
		mForm.AddAppointment(NewAppointment(mForm.GetAllAppointmentUsers(), "Review", DateTime.Today.AddHours(14), John, Jane));
		IAppointment lShown = Rows().Single();

		lShown.Subject = "Review 2";
		lShown.DateTime = DateTime.Today.AddHours(15);
		// Keeping only the owner must replace the stored participant rows, not add to them; status
		// text "1" parses as Cancelled.
		lShown.Participants = lShown.Participants.Where(p => p.Id == John).ToList();
		lShown.SetMyAppointmentStatus("1");
		mForm.ChangeAppointment(lShown);

		Assert.Equal(new[] { "Review 2" }, Rows().Select(a => a.Subject));
		Assert.True(Rows().Single().MyAppointmentStatus.IsCancelled);
		Assert.Equal(new[] { "John 1" }, Participants());
	}

	[Fact]
	public void Delete_RemovesAppointmentAndParticipants()
	{
		Login();
		mForm.AddAppointment(NewAppointment(mForm.GetAllAppointmentUsers(), "Review", DateTime.Today.AddHours(14), John, Jane));

		mForm.DeleteAppointment(Rows().Single());

		Assert.Empty(Rows());
		Assert.Empty(Query("select SUBJECT from TELROMEX_APPOINTMENT"));
		Assert.Empty(Participants());
	}

	[Fact]
	public void DayChange_ShowsThatDaysAppointments()
	{
		Login();
		mForm.AddAppointment(NewAppointment(mForm.GetAllAppointmentUsers(), "Today", DateTime.Today.AddHours(9)));
		mForm.AddAppointment(NewAppointment(mForm.GetAllAppointmentUsers(), "Late tomorrow", DateTime.Today.AddDays(1).AddHours(23)));

		// Any time of day selects that whole day, so tomorrow's 23:00 appointment shows.
		mForm.DoShowAppointments(DateTime.Today.AddDays(1).AddHours(12));

		Assert.Equal(new[] { "Late tomorrow" }, Rows().Select(a => a.Subject));
	}

	[Theory]
	[InlineData(0, "Confirmed")]
	[InlineData(1, "Cancelled")]
	[InlineData(2, "With Reservation")]
	public void StatusCodes_AreFixedAndParseBothWays(int pCode, string pText)
	{
		IAppointmentStatus lStatus = AppointmentStatus.FromInt(pCode);

		Assert.Equal(pCode, lStatus.ToInt());
		Assert.Equal(pText, lStatus.ToString());
		// Parsing by name or by number gives the very instance FromInt returns, so each code has
		// one shared status object.
		Assert.Same(lStatus, AppointmentStatus.Parse(pText));
		Assert.Same(lStatus, AppointmentStatus.Parse(pCode.ToString()));
		Assert.Equal(new[] { pCode == 0, pCode == 1, pCode == 2 }, new[] { lStatus.IsConfirmed, lStatus.IsCancelled, lStatus.IsWithReservation });
		Assert.Throws<ArgumentException>(() => AppointmentStatus.Parse("Maybe"));
	}

	[Theory]
	[InlineData("secret", true)]
	[InlineData("Secret", false)]
	[InlineData("", false)]
	public void CheckPassword_MatchesOnlyTheStoredPassword(string pPassword, bool pExpected)
	{
		// The comparison is case-sensitive, and an empty password fails.
		Assert.Equal(pExpected, new User { Password = "secret" }.CheckPassword(pPassword));
	}

	[Fact]
	public void ToolbarExit_ClosesTheWindow()
	{
		ToolBar lToolBar = (ToolBar)typeof(MainForm).GetField("tlBrMainForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mForm);
		// OnButtonClick is protected, so it is invoked by reflection on the private toolbar to act
		// as a click on its first button.
		typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lToolBar, new object[] { new ToolBarButtonClickEventArgs(lToolBar.Buttons[0]) });
		Assert.True(mForm.IsDisposed);
	}

	void Login()
	{
		mForm.Login("Doe", "John", "secret", "127.0.0.1", mServer + "/", true);
	}

	/// <summary>
	/// An appointment of John's (made as the appointment form does) with the given participants.
	/// </summary>
	static IAppointment NewAppointment(IList<IAppointmentUser> pUsers, string pSubject, DateTime pDateTime, params Guid[] pParticipants)
	{
		// The owner is always the first user, wrapped in a new AppointmentUser; participants are
		// set only when ids are given, otherwise the Appointment keeps its own default.
		IAppointment lAppointment = new Appointment(new AppointmentUser(pUsers.Single(u => u.Id == John)));
		lAppointment.Id = Guid.NewGuid();
		lAppointment.Subject = pSubject;
		lAppointment.Place = "Room 1";
		lAppointment.DateTime = pDateTime;
		lAppointment.Duration = 90;
		if(pParticipants.Length > 0)
		{
			lAppointment.Participants = pParticipants.Select(id => (IAppointmentUser)new AppointmentUser(pUsers.Single(u => u.Id == id))).ToList();
		}
		return lAppointment;
	}

	ListView List()
	{
		return (ListView)typeof(MainForm).GetField("lstVwAppointments", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mForm);
	}

	/// <summary>
	/// The appointments the day list shows, as the context menu gets them from the rows.
	/// </summary>
	List<IAppointment> Rows()
	{
		// Each row carries its appointment as the object of an ObjectListViewItem.
		return List().Items.Cast<ObjectListViewItem>().Select(i => (IAppointment)i.GetObject()).ToList();
	}

	List<string> Participants()
	{
		// Joins participant rows to user names as "FirstName Status", sorted by that text so the
		// order is fixed.
		return Query("select u.FIRSTNAME || ' ' || apu.STATUS from TELROMEX_APPOINTMENT_USER apu, TELROMEX_USER u where apu.USERID = u.USERID order by 1");
	}

	static List<string> Query(string pSql)
	{
		List<string> lValues = new List<string>();
		// Reads the local database the form's login created; the connection is closed in finally
		// even when the query fails.
		SqlCeConnection lConnection = new SqlCeConnection("Data Source=" + StorageTests.LocalDb.File);
		lConnection.Open();
		try
		{
			SqlCeCommand lCommand = new SqlCeCommand(pSql);
			lCommand.Connection = lConnection;
			using(IDataReader lReader = lCommand.ExecuteReader())
			{
				while(lReader.Read())
				{
					lValues.Add(lReader.GetValue(0).ToString());
				}
			}
		}
		finally
		{
			lConnection.Close();
		}
		return lValues;
	}

	static void Sqlite(string pFile, string pInput)
	{
		Process lProcess = Process.Start(new ProcessStartInfo("sqlite3", "\"" + pFile + "\"") { RedirectStandardInput = true, UseShellExecute = false });
		lProcess.StandardInput.Write(pInput);
		// Closing standard input gives sqlite3 end of input so it exits; a non-zero exit code
		// fails the test.
		lProcess.StandardInput.Close();
		lProcess.WaitForExit();
		Assert.Equal(0, lProcess.ExitCode);
	}

	static string Hex(Guid pId)
	{
		return BitConverter.ToString(pId.ToByteArray()).Replace("-", "");
	}
}
