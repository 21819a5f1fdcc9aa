/*
 * Code-behind for the sign-in form. It checks the credentials through the business layer and
 * records the login. It then fills the session with the user id, menu and rights table that other
 * pages read, and redirects. The session entries must be set before the redirect because
 * Response.Redirect ends the request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using MDL;
using BLL;
using System.Net;
using System.Linq;

namespace BELLERIO
{
    public partial class Login : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnLogin_OnClick(object sender, EventArgs e)
        {
            if (BllUser.LoginUser(txtUsername.Text, txtPassword.Text))
            {
                // The user id goes in first because the rights load below reads it back from
                // session.
                Session[SessionManager.UserID] = txtUsername.Text;
                BllUser.LogUser(LogUser(txtUsername.Text));
                Session[SessionManager.SystemMenu] = BllUser.LoadSystemMenu(txtUsername.Text);
                // Follows ReturnURL only when it passes IsLocalUrl; otherwise the user lands on
                // Default.aspx.
                if (Request.QueryString["ReturnURL"] != null && IsLocalUrl(Request.QueryString["ReturnURL"].ToString()))
                {
                    LoadUserRights(Session[SessionManager.UserID].ToString());
                    Response.Redirect(Request.QueryString["ReturnURL"].ToString());
                }
                else
                {
                    LoadUserRights(Session[SessionManager.UserID].ToString());

                    Response.Redirect("Default.aspx");
                }
            }
            else
            {
                Common.ShowMessage("Wrong username and password", Common.MessageType.Error, this);

            }
        }

        private static bool IsLocalUrl(string url)
        {
            // Rejects empty values and any control character, which could change how the path is
            // read.
            if (string.IsNullOrEmpty(url) || url.Any(char.IsControl))
                return false;
            // A leading backslash, // or /\ would be read as a host name, as in //host/page, so
            // these are refused.
            if (url.StartsWith("\\") || (url.StartsWith("/") && url.Length > 1 && (url[1] == '/' || url[1] == '\\')))
                return false;
            Uri uri;
            // Only text that parses as a relative URI passes, so any absolute address with a
            // scheme fails.
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

        public void LoadUserRights(string UserID)
        {
            // Stores the rights table that Common.ReturnRights and ReturnCategory read.
            Session[SessionManager.UserRights] = BllUser.LoadRights(UserID);

        }

        protected MdlLogUser LogUser(string userid)
        {
            string strIpAddress = "";
            string strHostName = "";
            try
            {
                strIpAddress = Request.ServerVariables["REMOTE_ADDR"];
                // Reverse DNS lookup of the client address; a failure is swallowed, so the log
                // keeps the IP with an empty host name.
                strHostName = Dns.GetHostEntry(strIpAddress).HostName;
            }
            catch (Exception ex)
            {

            }
            return new MdlLogUser()
            {
                UserId = userid,
                ComputerName = strHostName,
                Description = "Logged In",
                IpAddress = strIpAddress,
                LoggedInStatus = true,
                Sessionid = Session.SessionID
            };
        }



    }
}
