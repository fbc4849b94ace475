<%@ Page Language="C#" Inherits="Welririx.Resources.CreditHistoryInfoviewerPage" %>
<%@ Register TagPrefix="w" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<head runat="server"><title>Credit History</title></head>
<body>
	<form id="Form1" runat="server">
		<w:NavigationBar ID="NBInformationViewerSearch" runat="server">
			<w:Button ID="btnPrevious" runat="server" Text="Previous" />
			<w:Button ID="btnNext" runat="server" Text="Next" />
			<w:Button ID="btnAdd" runat="server" Text="Add" Method="OnAddCreditHistoryInfo" />
			<w:Button ID="btnPrint" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
			<w:Button ID="btnClose" runat="server" Text="Close" />
		</w:NavigationBar>
		<w:GroupArea ID="GBInformation" runat="server" GroupingText="Information">
			<w:Label ID="lblCreditInformation" runat="server" />
		</w:GroupArea>
		<w:GroupArea ID="gaCreditHistory" runat="server" GroupingText="Credit History">
			<w:Grid ID="gdCreditHistory" runat="server" ComponentID="CreditHistoryCollection" AutoGenerateColumns="false">
				<Columns>
					<w:GridColumn DataField="CreditHistoryKey" HeaderText="Key" />
					<w:GridColumn DataField="Points" HeaderText="Points" />
					<w:GridColumn DataField="CreditRatingPointsCode.Code" HeaderText="Code" />
					<w:GridColumn DataField="AppliedDate" HeaderText="Applied Date" DataFormatString="{0:yyyy-MM-dd}" />
					<w:GridColumn DataField="Source" HeaderText="Source" />
					<w:GridColumn DataField="AddBy" HeaderText="Added By" />
					<w:GridColumn DataField="Comments" HeaderText="Comments" />
				</Columns>
			</w:Grid>
		</w:GroupArea>
	</form>
</body>
</html>
