<%@ Page Language="C#" Inherits="Welririx.Resources.AddCreditHistoryPage" %>
<%@ Register TagPrefix="w" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head runat="server"><title>Add Credit History</title></head>
<body>
	<form id="Form1" runat="server">
		<w:GroupArea ID="gpCreditHistoryInformation" runat="server" GroupingText="Credit History">
			Code <w:EditBox ID="ebCode" runat="server" BoundTo="CreditHistory.CreditRatingPointsCode.Code" />
			<w:Button ID="btnCodePopup" runat="server" Text="..." CausesValidation="false" Method="OnClickCreditPointPopup" />
			<asp:RequiredFieldValidator runat="server" ControlToValidate="ebCode" EnableClientScript="false" Text="A code is required." /><br />
			Points <w:EditBox ID="ebPoints" runat="server" BoundTo="CreditHistory.Points" />
			<asp:CompareValidator runat="server" ControlToValidate="ebPoints" Operator="DataTypeCheck" Type="Integer" EnableClientScript="false" Text="Points must be a whole number." />
			<asp:RequiredFieldValidator runat="server" ControlToValidate="ebPoints" EnableClientScript="false" Text="Points are required." /><br />
			Applied Date <w:EditBox ID="ebAppliedDate" runat="server" BoundTo="CreditHistory.AppliedDate" />
			<asp:CompareValidator runat="server" ControlToValidate="ebAppliedDate" Operator="DataTypeCheck" Type="Date" EnableClientScript="false" Text="A valid date is required." />
			<asp:RequiredFieldValidator runat="server" ControlToValidate="ebAppliedDate" EnableClientScript="false" Text="A date is required." /><br />
			Source <w:DropDownBox ID="ddCreditPointSource" runat="server" BoundTo="CreditHistory.Source">
				<asp:ListItem>Entry</asp:ListItem>
			</w:DropDownBox>
		</w:GroupArea>
		<w:GroupArea ID="gpComments" runat="server" GroupingText="Comments">
			<w:HTMLComments ID="HTMLComments" runat="server" TextMode="MultiLine" BoundTo="CreditHistory.Comments" />
		</w:GroupArea>
		<w:NavigationBar ID="nbAddCreditHistory" runat="server">
			<w:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveCreditHistory" />
		</w:NavigationBar>
	</form>
</body>
</html>
