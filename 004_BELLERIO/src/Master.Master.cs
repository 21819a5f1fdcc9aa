/*
 * Master page that shows the signed-in user, handles logout and forwards its toolbar clicks to the
 * content page. Each navigation handler passes the click on only when the current page implements
 * IModes, so pages without that interface ignore the buttons.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BELLERIO
{
    public partial class Master : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] != null)
            {
                lblLoggedInUser.Text = Session[SessionManager.UserID].ToString();
            }
        }

        protected void lblLogout_Click(object sender, EventArgs e)
        {

            // Ends the session and empties its items so no user data stays available for the rest
            // of this request.
            Session.Abandon();
            Session.Clear();
            Session.RemoveAll();

            // Overwrites the session cookie with an empty value so the browser stops sending the
            // old session id.
            Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", ""));
            Response.Redirect(@"\Login.aspx");
        }

        protected void lblEdit_OnClick(object sender, EventArgs e)
        {
            // Same pattern in every toolbar handler below: cast the content page and do nothing if
            // it lacks IModes.
            IModes page = Page as IModes;
            if (page != null)
                page.Edit();
        }

        protected void lblFind_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.Find();
        }

        protected void lblAdd_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.Add();
        }

        protected void lblFirst_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.First();
        }

        protected void lblPrevious_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.Previous();
        }

        protected void lblNext_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.Next();
        }

        protected void lblLast_OnClick(object sender, EventArgs e)
        {
            IModes page = Page as IModes;
            if (page != null)
                page.Last();
        }



    }
}
