<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" Title="BELLERIO" %>

<script runat="server">
    // The landing page: a visitor with no session goes to Login, which sends them back here.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session[BELLERIO.SessionManager.UserID] == null)
        {
            Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + Server.UrlEncode(Request.Url.PathAndQuery));
        }
    }
</script>

<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Welcome to BELLERIO</h2>
    <p>Choose a page from the menu.</p>
</asp:Content>
