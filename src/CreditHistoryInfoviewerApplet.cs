using System;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.Resources
{
	/// <summary>
	///Represents the custom infoviewer applet for Credit History
	/// </summary>
	public class CreditHistoryInfoviewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region Constants
		/// <summary>
		/// This string contains the ACL Access keys
		/// </summary>
		private const int accessId_CreditHistory_View = 35596;
		/// <summary>
		/// Component IDs
		/// </summary>
		private const string CONTACT_IDENTITY = "ContactIdentity";
		private const string CREDIT_HISTORY_COLLECTION = "CreditHistoryCollection";

		/// <summary>
		/// Component monikers
		/// </summary>
		private const string CONTACT_IDENTITY_MONIKER = "Welririx.Resources.ContactIdentity";
		private const string CREDIT_HISTORY_COLLECTION_MONIKER = "Welririx.Resources.CreditHistoryCollection";
		private const string CREDIT_HISTORY_MONIKER = "Welririx.Resources.CreditHistory";

		/// <summary>
		/// This string contains the string description of the Page/View that is associated with this Infoviewer Applet
		/// </summary>
		private const string CREDIT_HISTORY_INFOVIEWER_PAGE = "CreditHistoryInfoviewerPage.aspx";

		private const string MessageId_NoViewAccess		 	= "NoViewAccessRight";	
		private const string resourceId_Title				= "Title";

		/// <summary>
		/// The communication URL of CreditHistoryInfoViewerPage.aspx page
		/// </summary>
		protected override string PageUrl
		{
			get 
			{
				return this.PagePath +"/"+ CREDIT_HISTORY_INFOVIEWER_PAGE;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Clean up the state object
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("contactIdentityKey");
			ClearStateValue("DisabledPrevNextButton");
		}
		
		/// <summary>
		/// Sets the default values
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		protected override Result SetDefaultValues()
		{
			
			Result result = Result.Success;
			result += base.SetDefaultValues();

			if(result.IsSuccess)
			{
				// Create ContactIdentity Component from Compound Moniker:
				IContactIdentity contactIdentity 
					= (IContactIdentity)NewComponent(CONTACT_IDENTITY_MONIKER, CurrentUser);
				if (contactIdentity != null)
				{
					CompList.Add(contactIdentity, CONTACT_IDENTITY);
				}

				// Register CreditHistoriesCollection:
				ICreditHistoryCollection creditHistories 
					= (ICreditHistoryCollection) NewComponent(CREDIT_HISTORY_COLLECTION_MONIKER, CurrentUser);

				if (creditHistories != null)
				{
					CompList.Add(creditHistories, CREDIT_HISTORY_COLLECTION);
				}
			}
			return result;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Inits the view.
		/// </summary>
		/// <param name="contactIdentityKey">The contact identity key.</param>
		/// <returns>the result of the operation</returns>
		public override Result InitView(object contactIdentityKey)
		{
			
			Result result= Result.Success;

			// Without view access the window never opens and no state is saved; only the localized
			// message is shown.
			if (this.CurrentUser.HasAccess(accessId_CreditHistory_View))
			{

				// State is saved and the window opened only if the contact loads, so a bad key
				// leaves no stale state behind.
				result += InitInfoViewer(contactIdentityKey,CONTACT_IDENTITY);

				if (result.IsSuccess)
				{
					//Make a persistant state
					SaveStateValue("contactIdentityKey", contactIdentityKey);

					string title = Welririx.Core.Business.NullDefault.StringDefault;

					result += Welririx.Core.ServerApplication.Strings.LoadLocalString(ref title,this, resourceId_Title);
					result += OpenModalWindow(PageUrl,600,586,title);

				}
			}
			else
			{
				result += DisplayMessage(MessageId_NoViewAccess);
			}
			return result;

		}
		
		/// <summary>
		/// Inits the view.
		/// </summary>
		/// <param name="contactIdentityKey">The contact identity key.</param>
		/// <param name="isPreviousNextButtonDisable">if set to <c>true</c> [is previous next button disable].</param>
		/// <returns>the result of the operation</returns>
		public Result InitView(object contactIdentityKey, bool isPreviousNextButtonDisable)
		{
			
			Result result= Result.Success;
			if (this.CurrentUser.HasAccess(accessId_CreditHistory_View))
			{
				
				result += InitInfoViewer(contactIdentityKey,CONTACT_IDENTITY);
				
				if (result.IsSuccess)
				{
					//Make a persistant state
					SaveStateValue("contactIdentityKey", contactIdentityKey);
					// Stored as text and parsed back in InitialLoad; a null state value there
					// means the buttons keep their default state.
					SaveStateValue("DisabledPrevNextButton", isPreviousNextButtonDisable.ToString());
					
					string title = Welririx.Core.Business.NullDefault.StringDefault;
					
					result += Welririx.Core.ServerApplication.Strings.LoadLocalString(ref title,this, resourceId_Title);
					result += OpenModalWindow(PageUrl,600,586,title);
					
				}
			}
			else
			{
				result += DisplayMessage(MessageId_NoViewAccess);
			}

			return result;
		}

		/// <summary>
		/// Initial Load 
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		protected override Result InitialLoad()
		{
			
			Result result = Result.Success;
			result += base.InitialLoad();
			if (result.IsSuccess)
			{
				if (GetStateValue("DisabledPrevNextButton") != null)
				{
					bool isPreviousNextButtonDisable = Converter.StringToBoolean(GetStateValue("DisabledPrevNextButton").ToString());
					
					result += DisableNavigationButton("btnPrevious", isPreviousNextButtonDisable);
					result += DisableNavigationButton("btnNext", isPreviousNextButtonDisable);
				}

				result += LoadNDisplayCreditInformation();
			}
			return result;
 		}
	
		/// <summary>
		/// Called when [info next button clicked].
		/// </summary>
		/// <param name="contactIdentityKey">key parameter.</param>
		/// <param name="isWindowClosed">if set to <c>true</c> [is window closed].</param>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public override Result InfoNextButtonClicked(object contactIdentityKey, bool isWindowClosed)
		{
			
			Result result = Result.Success;
			result += base.InfoNextButtonClicked(contactIdentityKey ,isWindowClosed);
			
			// A missing or non-positive key keeps the current contact and skips the reload, so the
			// screen stays on the last valid contact.
			if (result.IsSuccess && contactIdentityKey != null && Converter.CastToInt( contactIdentityKey) > 0)
			{
				SaveStateValue("contactIdentityKey", contactIdentityKey);
				result += LoadNDisplayCreditInformation();
			}
			return result;
		}

		/// <summary>
		/// Called when [info previous button clicked].
		/// </summary>
		/// <param name="contactIdentityKey">key parameter.</param>
		/// <param name="isWindowClosed">if set to <c>true</c> [is window closed].</param>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public override Result InfoPreviousButtonClicked(object contactIdentityKey,bool isWindowClosed)
		{
			
			Result result = Result.Success;
			result += base.InfoPreviousButtonClicked(contactIdentityKey,isWindowClosed);
			
			if (result.IsSuccess && contactIdentityKey != null && Converter.CastToInt(contactIdentityKey) > 0)
			{
				SaveStateValue("contactIdentityKey", contactIdentityKey);
				result += LoadNDisplayCreditInformation();
			}
			return result;
		}

		/// <summary>
		/// Called when [add credit history info].
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public Result OnAddCreditHistoryInfo()
		{
			
			Result result = Result.Success;
			// The key is passed as a string; the child applet converts it back to an int when
			// saving.
			result += CallChildApplet("Welririx.Resources.AddCreditHistoryRecordApplet", new EventDelegate(OnAddCreditHistoryInfoClose),
				Converter.CastToString(GetStateValue("contactIdentityKey")));	
			
			return result;
		}

		/// <summary>
		/// Called AddCreditHistoryInfoClose
		/// </summary>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		public Result OnAddCreditHistoryInfoClose(params object[] p_Keys)
		{
			
			Result result = Result.Success;
			// The labels and collection are reloaded first so the grid refresh reads the new
			// record.
			result += LoadNDisplayCreditInformation();
			if (result.IsSuccess)
			{
				GridState grdState = (GridState) GetControlValueContaining("gdCreditHistory");
				if (grdState != null)
				{
					grdState.Refresh(true);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Grid state could not be retrived in OnAddCreditHistoryInfoClose.");
				}

			}
			return result;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Used for displaying all the credit information
		/// </summary>
		/// <param name="identityCreditRatingInformation"></param>
		/// <returns></returns>
		private Result DisplayCreditInformation(IdentityCreditScoreInformation identityCreditRatingInformation)
		{
			
			Result result = Result.Success;
			if (result.IsSuccess)
			{
				string strCreditInformation;
				// Example: name "A", rating "B", score 12 gives "A - B - Credit Rating, Score 12".
				strCreditInformation = identityCreditRatingInformation.IdentityFullName + " - " + 
					identityCreditRatingInformation.IdentityCreditRating + " - Credit Rating, Score " + Converter.CastToString(identityCreditRatingInformation.IdentityCreditScore);
				
				// Falls back to setting the value by partial name when the decorated name finds no
				// label.
				Label lblCreditInformation = (Label)FindControl(GetDecoratedName("lblCreditInformation"));
				
				if (lblCreditInformation != null)
				{
					lblCreditInformation.Text = strCreditInformation;
				}
				else
				{
					SetControlValueContaining("lblCreditInformation", strCreditInformation);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Used for loading the credit information. It call related to component and retrive
		/// data from db
		/// </summary>
		/// <returns></returns>
		private Result LoadNDisplayCreditInformation()
		{
			Result result = Result.Success;

			int iIdentityKey = NullDefault.IntDefault;
			IContactIdentity contactIdentity = 
				CompList.GetByID(CONTACT_IDENTITY) as IContactIdentity;

			if (contactIdentity != null)
			{
				// The key always comes from state, so callers must save it before calling this
				// method.
				iIdentityKey = Converter.CastToInt(GetStateValue("contactIdentityKey"));
				contactIdentity.IdentityKey = iIdentityKey;
			
				IdentityCreditScoreInformation identityCreditRatingInformation = new IdentityCreditScoreInformation();

				// The result is replaced, not added; a failure here skips loading the history and
				// updating the label.
				result = contactIdentity.GetIdentityCreditRatingInformation(iIdentityKey, out identityCreditRatingInformation);
			
				if (result.IsSuccess)
				{
					ICreditHistoryCollection creditHistories = 
						CompList.GetByID(CREDIT_HISTORY_COLLECTION) as ICreditHistoryCollection;

					if (creditHistories != null)
					{
						// Newest entries first.
						result +=  creditHistories.LoadCreditHistory(contactIdentity.IdentityKey, OrderByDirection.Descending);
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULL_COMPONENT, ResultSeverity.Error, "LoadNDisplayCreditInformation(): Failed to retrieved the CreditHistoryCollection object from complist.");
					}
				
					if (result.IsSuccess)
					{
						result += DisplayCreditInformation(identityCreditRatingInformation);
					}
				}				

			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULL_COMPONENT, ResultSeverity.Error, "LoadNDisplayCreditInformation(): Failed to retrieve ContactIdentity object from complist.");
			}
			return result;

		}

		/// <summary>
		/// Disables the navigation button.
		/// </summary>
		/// <param name="p_BtnName">Name of the p_ BTN.</param>
		/// <param name="p_Disable">if set to <c>true</c> [p_ disable].</param>
		/// <returns>A <see cref="Result"/> object containing the status of the method call.</returns>
		private Result DisableNavigationButton(string p_BtnName, bool p_Disable)
		{
			Result result = Result.Success;

			// The command is queued on the page and applied on the client; it does not change the
			// server-side button.
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(p_BtnName, p_Disable));
			return result;
		}

		/// <summary>
		/// Displays the message.
		/// </summary>
		/// <param name="sMsgID">The s MSG ID.</param>
		/// <returns>the string result for the message id.</returns>
		private Result DisplayMessage(string sMsgID)
		{
			Result result	= Result.Success;
			string sMessage = null;

			if (ServerApplication.Strings != null)
			{
				result = ServerApplication.Strings.LoadLocalString(ref sMessage, this, sMsgID);
			}
			
			// An empty or missing localized string shows no message box but still returns success.
			if (result.IsSuccess && sMessage != null && sMessage.Length > 0)
			{
				OpenMessageBox(sMessage);
			}

			return result;
		}
        #endregion

        #region Result Codes
        /// <summary>
        /// This struct holds ResultCodes for project's ResultCodes
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Welririx number for a null component.
            /// </summary>
            public const long NULL_COMPONENT = 0;

            /// <summary>
            /// Welririx number for a FAILOperationException
            /// </summary>
            public const long FAILOperation = 1;
        }
        #endregion
    }
}
