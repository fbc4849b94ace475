using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.Resources
{
	///<summary>
	///Represents a AddCreditHistoryRecordApplet.
	///</summary>
	public class AddCreditHistoryRecordApplet :ChildVisualApplet
	{
		#region Constants

		/// <summary>
		/// Component IDs for CreditHistory
		/// </summary>
		private const string CREDIT_HISTORY = "CreditHistory";

		/// <summary>
		/// Component monikers for CreditHistory
		/// </summary>
		private const string CREDIT_HISTORY_MONIKER = "Welririx.Resources.CreditHistory";

		/// <summary>
		/// The applet page
		/// </summary>
		private const string ADD_CREDIT_HISTORY_PAGE = "AddCreditHistoryPage.aspx";

		/// <summary>
		/// Gets url value of an applet.
		/// </summary>
		/// <value>The URL value of an applet.</value>
		protected override string PageUrl
		{
			get
			{
				return this.PagePath+"/"+ADD_CREDIT_HISTORY_PAGE;
			}
		}

		/// <summary>
		/// Clean up the state object
		/// </summary>
		protected override void CleanUpStateSettings()
		{

			base.CleanUpStateSettings();
			// The contact key saved in InitView must be cleared here so a reused applet does not
			// add a record to the previous contact.
			ClearStateValue("contactIdentityKey");
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the default values for all components in the <see cref="CompList"/> for this instance.
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		protected override Result SetDefaultValues()
		{
			
			Result result = Result.Success;
			result += base.SetDefaultValues();
			
			// Create credit history component from compound moniker:
			if (result.IsSuccess)
			{
				// The component is only added when the cast succeeds; later lookups by
				// CREDIT_HISTORY then return null and report NULL_COMPONENT instead of throwing.
				ICreditHistory creditHistory = ServerApplication.NewComponent(CREDIT_HISTORY_MONIKER,  CurrentUser) as ICreditHistory;
				if (creditHistory != null)
					CompList.Add(creditHistory, CREDIT_HISTORY);
				
			}
			
			return result;
		}
		#endregion

		#region AddCreditHistoryRecordApplet_Initialization
		/// <summary>
		/// Inits the applet view.
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public override Result InitView(object contactIdentityKey)
		{
			Result result = Result.Success;
			
			//Make a persistant state
			SaveStateValue("contactIdentityKey", contactIdentityKey) ;
			
			// The key is saved before the window opens because the page load and save handlers
			// read it back from state, not from this argument.
			result += OpenWindow(PageUrl, 600, 586);
			
			return result;
		}

		/// <summary>
		/// Initial Load for an applet.
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		protected override Result InitialLoad()
		{
			
			Result result = Result.Success;
			
			result += base.InitialLoad();

			if (result.IsSuccess)
			{
				DropDownBox ddCreditPointSource = FindControl("ddCreditPointSource") as DropDownBox;
				if (ddCreditPointSource != null)
				{
					// A new record defaults its source to manual entry; staff may still change it
					// in the drop-down.
					ddCreditPointSource.DefaultValue = CreditHistorySource.Entry.ToString();
				}
			}
			
			return result;
		}

		#endregion

		#region OnSaveCreditHistory_Check
		/// <summary>
		/// Saves CreditHistory
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public Result OnSaveCreditHistory()
		{
			
			Result result = Result.Success;

			// Nothing is saved and the window stays open when page validation fails; the result
			// stays successful in that case.
			if  (ValidatePageControls())
			{
				ICreditHistory creditHistory = CompList.GetByID(CREDIT_HISTORY) as ICreditHistory;

				if (creditHistory != null)
				{
					// The contact key comes from state saved in InitView; it is written onto the
					// component just before Add so the record belongs to that contact.
					creditHistory.Identity.IdentityKey = Converter.CastToInt(GetStateValue("contactIdentityKey"));
					result += creditHistory.Add();

					if (result.IsSuccess)
					{
						// The window closes only after a successful add, so a failed add leaves
						// the entered values on screen.
						result += CloseView();
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULL_COMPONENT, ResultSeverity.Error, "Could not retrieve CreditHistory component from complist in OnSaveCreditHistory().");
				}
			}
			
			return result;
		}

		/// <summary>
		/// Called when the credit point popup button is clicked.
		/// </summary>
		public Result OnClickCreditPointPopup()
		{
			Result result = Result.Success;
			
			// OnCreditPointClose receives the popup grid state when the search window closes.
			result += OpenGenericSearchWindow(new EventDelegate(OnCreditPointClose), true, true);
			
			return result;
		}

		/// <summary>
		/// Called when the generic search window close is clicked
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public Result OnCreditPointClose(params object[] gridState)
		{
			
			Result result = Result.Success;
			
			// A closed popup with no selection leaves the code and points unchanged.
			if (gridState != null && gridState.Length > 0)
			{
				GridState grdState = gridState[0] as GridState;
				if (grdState != null && grdState.SelectedRows.Count > 0)
				{
					ICreditHistory creditHistory = CompList.GetByID(CREDIT_HISTORY) as ICreditHistory;

					if (creditHistory != null)
					{

						// Only the first selected row is used, even if several are selected.
						creditHistory.CreditRatingPointsCode.Code = Converter.CastToString(grdState.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value);
						creditHistory.Points = Converter.CastToInt(grdState.SelectedRows[0].Cells.GetByInternalColumnID("Points").Value);

						// The points are copied to the visible box too, so the screen matches the
						// component value.
						SetControlValueContaining("ebPoints", Converter.CastToInt(grdState.SelectedRows[0].Cells.GetByInternalColumnID("Points").Value));
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULL_COMPONENT, ResultSeverity.Error, "Null component CreditHistory in OnCreditPointClose().");
					}
				}
			}
			
			return result;
		}
		#endregion

		#region Result Codes for AddCreditHistoryRecordApplet
		/// <summary>
		/// Result Codes for AddCreditHistoryRecordApplet
		/// </summary>
		public struct ResultCodesApplet
		{
			/// <summary>
			/// The result code for null component
			/// </summary>
			public const long NULL_COMPONENT = 0;

			/// <summary>
			/// The result code for not found control
			/// </summary>
			public const long NOTFOUND_CONTROL = 1;

			/// <summary>
			/// The result code for failed load operation
			/// </summary>
			public const long FAILED_LOAD = 2;

			/// <summary>
			/// The result code for not found data
			/// </summary>
			public const long NOTFOUND_DATA = 3;

			/// <summary>
			/// The result code for operation failure
			/// </summary>
			public const long FAILED_OPERATION = 4;
		}
		#endregion
	}
}
