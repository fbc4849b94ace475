<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Import Namespace="Welririx.Resources" %>
<%@ Import Namespace="Welririx.UI.Web" %>
<script runat="server">
	/// <summary>
	/// The host's start: opens the credit history viewer for the first of the contacts given.
	/// </summary>
	protected void Page_Load(object sender, EventArgs e)
	{
		string[] keys = (Request.QueryString["contacts"] ?? "").Split(',');
		CreditHistoryInfoviewerApplet viewer = (CreditHistoryInfoviewerApplet)VisualApplet.Create(typeof(CreditHistoryInfoviewerApplet).FullName, this);
		viewer.Keys = keys;
		ShowResult(keys.Length > 1 ? viewer.InitView(keys[0]) : viewer.InitView(keys[0], true));
	}
</script>
<html>
<head runat="server"><title>Credit history</title></head>
<body>
	<form runat="server">
		<p>Opening the credit history of contacts <%= Server.HtmlEncode(Request.QueryString["contacts"]) %>.</p>
	</form>
</body>
</html>
