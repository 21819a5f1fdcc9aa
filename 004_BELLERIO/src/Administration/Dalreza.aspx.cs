/*
 * Shows the entries returned by BllDalreza.LoadException in a grid to any signed-in user and
 * deletes one entry per row command. On the first request the bound DataTable is also stored in
 * session under "DtDalreza".
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL;
using MDL;
using System.Data.SqlClient;
using BELLERIO.AppSettings;

namespace BELLERIO.Administration
{
    public class Dalreza : System.Web.UI.Page
    {
        protected GridView grdLogException;

        DataTable dt = new DataTable();
        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserID"] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            
            if (!IsPostBack)
            {
                grdLogException.DataSource = BllDalreza.LoadException();
                grdLogException.DataBind();
                dt = (DataTable)grdLogException.DataSource;
                Session["DtDalreza"] = dt;
            }
        }
        #endregion
        protected void grdLogException_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command argument is passed as a string to DeleteException. The grid is then
            // reloaded from LoadException, so the delete call's result is replaced before binding.
            grdLogException.DataSource  =BllDalreza.DeleteException(e.CommandArgument.ToString());
            grdLogException.DataSource = BllDalreza.LoadException();
            grdLogException.DataBind();


        }
        protected void grdLogException_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
    }
}
