/*
 * Declares the controls of the credit history viewer page, and Page_Load stays empty. The viewer
 * applet fills the info label with the contact's name, rating and score, and it drives the grid
 * and the buttons.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	/// <summary>
	/// Represents the new InfoViewer class for the CreditHistoryInfoviewerApplet
	/// </summary>
	public class CreditHistoryInfoviewerPage : Welririx.UI.Web.Controls.InfoViewerPage
	{
		#region Fields
		protected HtmlForm Form1;
		protected NavigationBar NBInformationViewerSearch;
		/// <summary>
		/// Disabled together with btnNext when the applet's saved DisabledPrevNextButton flag is
		/// true.
		/// </summary>
		protected Button btnPrevious;
		protected Button btnNext;
		protected Button btnPrint;
		protected Button btnClose;
		protected GroupArea GBInformation;
		protected Label lblCreditInformation;
		protected GroupArea gaCreditHistory;
		/// <summary>
		/// Its grid state is refreshed after the add-record window closes.
		/// </summary>
		protected Grid gdCreditHistory;
		protected GridColumn gdCreditHistoryKey;
		protected GridColumn gdPoints;
		protected GridColumn gdCode;
		protected GridColumn gdAppliedDate;
		protected GridColumn gdCreditHistorySource;
		protected GridColumn gdAddBy;
		protected GridColumn gdComments;
		#endregion
		protected void Page_Load(object sender, EventArgs e)
		{
		}
		
	}
}
