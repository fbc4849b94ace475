using System;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;
using Label = Welririx.UI.Web.Controls.Label;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.Resources.Tests
{
	/// <summary>
	/// The jobs, through the applets, the components and the host stand-in, on a new database made from schema.sql.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// Climbs four directories from the test output folder to reach src, where schema.sql and
		/// Web.config are read.
		/// </summary>
		private static readonly string Source = AppDomain.CurrentDomain.BaseDirectory + "/../../../../src/";
		private readonly Page viewerPage = new Page();
		private readonly Page addPage = new Page();
		private readonly Label label = new Label { ID = "lblCreditInformation" };

		public JobTests()
		{
			// xUnit builds a new instance for each test, so each test gets its own temporary
			// database file in the static connection string.
			Database.ConnectionString = "Data Source=" + Path.GetTempFileName();
			Execute(File.ReadAllText(Source + "App_Data/schema.sql")
				+ "INSERT INTO ContactIdentity VALUES (1, 'Ann Smith', 'Good'), (2, 'Bob Jones', 'Fair');"
				+ "INSERT INTO CreditRatingPointsCode VALUES ('LATE', -10), ('ONTIME', 5);"
				+ "INSERT INTO CreditHistory (IdentityKey, Code, Points, AppliedDate, Source, AddBy)"
				+ " VALUES (1, 'ONTIME', 5, '2026-01-10', 'Entry', 'Seed'), (1, 'LATE', -10, '2026-03-02', 'Entry', 'Seed');");
			// The access list is replaced in NoViewAccessShowsTheMessageOnly to take away the
			// right to view.
			ServerApplication.CurrentUser = new User("Tester", "35596");
			viewerPage.Controls.Add(label);
			viewerPage.Controls.Add(new Grid { ID = "gdCreditHistory", ComponentID = "CreditHistoryCollection" });
		}

		private static object Execute(string sql)
		{
			using (SqliteConnection connection = Database.Open())
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				// ExecuteScalar gives the first column of the first row. SQLite returns COUNT(*)
				// as a long, which is why 2L is compared.
				return command.ExecuteScalar();
			}
		}

		private static T Window<T>(string page) where T : VisualApplet
		{
			// Outside a request GetWindow reads the static table. PagePath is empty there, so the
			// key is "/" plus the page name.
			return (T)VisualApplet.GetWindow("/" + page);
		}

		private static string Scripts(Page page)
		{
			return string.Join("\n", page.Commands.Select(c => c.Script));
		}

		private CreditHistoryInfoviewerApplet NewViewer()
		{
			// Create assigns the current user and runs SetDefaultValues. Keys are set afterwards,
			// so Next and Previous step between "1" and "2".
			CreditHistoryInfoviewerApplet viewer = (CreditHistoryInfoviewerApplet)VisualApplet.Create(typeof(CreditHistoryInfoviewerApplet).FullName, viewerPage);
			viewer.Keys = new object[] { "1", "2" };
			viewerPage.Applet = viewer;
			return viewer;
		}

		/// <summary>
		/// Starts the viewer on contact 1 as the start page does, and loads its window.
		/// </summary>
		private CreditHistoryInfoviewerApplet OpenViewer(bool disablePreviousNext = false)
		{
			CreditHistoryInfoviewerApplet viewer = NewViewer();
			Assert.True((disablePreviousNext ? viewer.InitView("1", true) : viewer.InitView("1")).IsSuccess);
			// The window is loaded the way Page.OnLoad does on a first request. That is the applet
			// that OpenWindow registered under the viewer page's URL.
			Assert.True(Window<VisualApplet>("CreditHistoryInfoviewerPage.aspx").InitialLoad().IsSuccess);
			return viewer;
		}

		private AddCreditHistoryRecordApplet OpenAddWindow(CreditHistoryInfoviewerApplet viewer)
		{
			Assert.True(viewer.OnAddCreditHistoryInfo().IsSuccess);
			AddCreditHistoryRecordApplet add = Window<AddCreditHistoryRecordApplet>("AddCreditHistoryPage.aspx");
			// Pointing the add applet at its own page keeps its scripts apart from the viewer's,
			// as Page.OnLoad does by setting Applet.Page.
			add.Page = addPage;
			return add;
		}

		private static CreditHistory Record(AddCreditHistoryRecordApplet add)
		{
			return (CreditHistory)add.CompList.GetByID("CreditHistory");
		}

		[Fact]
		public void ViewShowsNameRatingScoreAndRecordsNewestFirst()
		{
			CreditHistoryInfoviewerApplet viewer = OpenViewer();

			Assert.Contains("window.open('/CreditHistoryInfoviewerPage.aspx'", Scripts(viewerPage));
			Assert.Equal("Credit History", viewer.WindowTitle);
			// The score is the sum of contact 1's points: 5 + (-10) = -5. LATE is listed first
			// because it is the later record.
			Assert.Equal("Ann Smith - Good - Credit Rating, Score -5", label.Text);
			Assert.Equal(new[] { "LATE", "ONTIME" }, ((CreditHistoryCollection)viewer.CompList.GetByID("CreditHistoryCollection"))
				.Cast<CreditHistory>().Select(h => h.CreditRatingPointsCode.Code));
		}

		[Fact]
		public void ViewWithPreviousNextDisabledDisablesBothButtons()
		{
			OpenViewer(true);

			Assert.Contains("getElementById('btnPrevious'); if (b) b.disabled = true;", Scripts(viewerPage));
			Assert.Contains("getElementById('btnNext'); if (b) b.disabled = true;", Scripts(viewerPage));
		}

		[Fact]
		public void NextAndPreviousStepThroughTheContactsAndKeepTheContactPastTheEnds()
		{
			CreditHistoryInfoviewerApplet viewer = OpenViewer();

			// At the first key PreviousKey is null, and LoadMain does nothing for a null key and
			// succeeds. Next then moves to "2", and a second Next gets a null key and stays there.
			// "0" fails in ContactIdentity.Load, so the position and the label stay on Bob, whose
			// empty history sums to 0 through COALESCE.
			Assert.True(viewer.InfoPreviousButtonClicked(viewer.PreviousKey, false).IsSuccess);
			Assert.True(viewer.InfoNextButtonClicked(viewer.NextKey, false).IsSuccess);
			Assert.True(viewer.InfoNextButtonClicked(viewer.NextKey, false).IsSuccess);
			Assert.False(viewer.InfoNextButtonClicked("0", false).IsSuccess);
			Assert.Equal("Bob Jones - Fair - Credit Rating, Score 0", label.Text);
			Assert.Equal("2", viewer.GetStateValue("contactIdentityKey"));
			Assert.True(viewer.InfoPreviousButtonClicked(viewer.PreviousKey, false).IsSuccess);
			Assert.Equal("Ann Smith - Good - Credit Rating, Score -5", label.Text);
		}

		[Fact]
		public void NoViewAccessShowsTheMessageOnly()
		{
			// With access "1" only, the test expects just the alert and no state.
			ServerApplication.CurrentUser = new User("Tester", "1");
			CreditHistoryInfoviewerApplet viewer = NewViewer();

			Assert.True(viewer.InitView("1").IsSuccess);
			Assert.Equal("alert(\"You do not have the right to view the credit history.\");", Scripts(viewerPage));
			Assert.Null(viewer.GetStateValue("contactIdentityKey"));
		}

		[Fact]
		public void UnknownContactIsAnErrorWithNoWindowAndNoState()
		{
			CreditHistoryInfoviewerApplet viewer = NewViewer();

			// Key 99 has no row, so GetIdentityCreditRatingInformation returns an error, and the
			// test expects no script and no state.
			Assert.False(viewer.InitView("99", true).IsSuccess);
			Assert.Empty(viewerPage.Commands);
			Assert.Null(viewer.GetStateValue("contactIdentityKey"));
		}

		[Fact]
		public void AddStoresTheRecordClosesTheWindowAndReloadsTheViewer()
		{
			CreditHistoryInfoviewerApplet viewer = OpenViewer();
			AddCreditHistoryRecordApplet add = OpenAddWindow(viewer);
			Record(add).CreditRatingPointsCode.Code = "ONTIME";
			Record(add).Points = 20;

			// The stored AddBy is expected to be the name of the signed-in user.
			Assert.True(add.OnSaveCreditHistory().IsSuccess);
			Assert.Contains("window.close();", Scripts(addPage));
			Assert.Null(Window<VisualApplet>("AddCreditHistoryPage.aspx"));
			Assert.Equal("Tester", Execute("SELECT AddBy FROM CreditHistory WHERE IdentityKey = 1 AND Points = 20"));
			// CloseView queued the viewer's onClose. Running it is what reloads the viewer: -5 +
			// 20 = 15.
			Assert.True(viewer.RunCallbacks().IsSuccess);
			Assert.Equal("Ann Smith - Good - Credit Rating, Score 15", label.Text);
		}

		[Fact]
		public void FailedValidationSavesNothingAndKeepsTheWindowOpen()
		{
			AddCreditHistoryRecordApplet add = OpenAddWindow(OpenViewer());
			RequiredFieldValidator codeRequired = new RequiredFieldValidator { ControlToValidate = "ebCode" };
			addPage.Controls.Add(new EditBox { ID = "ebCode" });
			addPage.Controls.Add(codeRequired);
			addPage.Validators.Add(codeRequired);

			// The empty ebCode fails its validator. The test expects a success result, but the
			// count stays at the two seeded rows and no script is queued.
			Assert.True(add.OnSaveCreditHistory().IsSuccess);
			Assert.Equal(2L, Execute("SELECT COUNT(*) FROM CreditHistory"));
			Assert.Empty(addPage.Commands);
		}

		[Fact]
		public void PickingAPointsCodeFillsCodeAndPointsAndClosingWithNoRowChangesNothing()
		{
			AddCreditHistoryRecordApplet add = OpenAddWindow(OpenViewer());
			Assert.True(add.OnClickCreditPointPopup().IsSuccess);
			GenericSearchApplet search = Window<GenericSearchApplet>("GenericSearch.aspx");
			// The search SQL is read straight from Web.config under the key that
			// OpenGenericSearchWindow builds from the applet's class name.
			search.Sql = XDocument.Load(Source + "Web.config").Descendants("add")
				.Single(a => (string)a.Attribute("key") == "AddCreditHistoryRecordApplet.GenericSearch").Attribute("value").Value;
			Assert.True(search.InitialLoad().IsSuccess);

			// Closing without a chosen row passes no arguments to onClose, and the code is
			// expected to stay null. Choose(0) then passes row 0, expected to be LATE with -10
			// points.
			Assert.True(search.CloseView().IsSuccess);
			Assert.True(add.RunCallbacks().IsSuccess);
			Assert.Null(Record(add).CreditRatingPointsCode.Code);
			Assert.True(search.CloseView(search.Choose(0)).IsSuccess);
			Assert.True(add.RunCallbacks().IsSuccess);
			Assert.Equal("LATE", Record(add).CreditRatingPointsCode.Code);
			Assert.Equal(-10, Record(add).Points);
		}

		[Fact]
		public void CloseClearsTheStateAndClosesTheWindow()
		{
			CreditHistoryInfoviewerApplet viewer = OpenViewer();

			// CloseView runs CleanUpStateSettings and removes the window's registration before
			// queueing window.close().
			Assert.True(viewer.CloseView().IsSuccess);
			Assert.Null(viewer.GetStateValue("contactIdentityKey"));
			Assert.Null(Window<VisualApplet>("CreditHistoryInfoviewerPage.aspx"));
			Assert.Contains("window.close();", Scripts(viewerPage));
		}
	}
}
