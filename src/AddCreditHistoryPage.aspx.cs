/*
 * Declares the server controls of the page for adding a credit history record. Page_Load is empty,
 * so the applet that opens this page fills and reads these controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	public class AddCreditHistoryPage : Welririx.UI.Web.Controls.Page
	{
		protected HtmlForm Form1;
		protected GroupArea gpCreditHistoryInformation;
		protected EditBox ebCode;
		/// <summary>
		/// Set to the points of the row picked in the credit point search window.
		/// </summary>
		protected EditBox ebPoints;
		protected EditBox ebAppliedDate;
		/// <summary>
		/// Defaults to the Entry credit history source on the applet's first load.
		/// </summary>
		protected DropDownBox ddCreditPointSource;
		protected GroupArea gpComments;
		protected HTMLComments HTMLComments;
		protected NavigationBar nbAddCreditHistory;

		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
