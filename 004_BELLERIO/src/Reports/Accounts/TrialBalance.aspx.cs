/*
 * Collects trial balance filters and hands the loaded data to the shared report viewer. Page_Load
 * checks the login and the "Trial Balance" view right, then fills the COA level list once.
 * Choosing a level refills the COA code list. The view button stores the report data and a caption
 * of the chosen filters in the session before redirecting.
 */
using BLL;
using System;
using System.Threading;

namespace BELLERIO.Reports.Accounts
{
    public partial class TrialBalance : System.Web.UI.Page
    {
        /// <summary>
        /// Sends a user with no session to login with the current path and query URL-encoded so
        /// they come back here; a session with no UserRights goes there too.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }

            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Trial Balance", Common.Permission.CanView))
                    {
                        // Postbacks skip the setup below, so the chosen level and the code list
                        // loaded for it are kept.
                        if (IsPostBack) return;

                        BllCommon.LoadCOALevel(txtCOALevel);
                       
                        // Makes the button cause a full postback even inside an asynchronous
                        // update region, so its Response.Redirect works as a normal page request.
                        System.Web.UI.ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnViewReport);
                    }
                    else
                    {
                        //redirect to page read only right not assigned page for the  ID user
                        Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                    }
                }
                catch (Exception exc) when (!(exc is ThreadAbortException))
                {
                    BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "TrialBalance" ,  "PageLoad" });
                   
                }
            }
            else
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
            }
        }
        protected void btnViewReport_Click(Object sender, EventArgs e)
        {

           
            // All six filters are passed as their raw text, including empty strings for filters
            // left unset.
            Session["TrialBalance"] = bllAccountsReports.LoadTrileBalance(txtFromDate.Text, txtToDate.Text, txtCOALevel.Text, txtCOACode.Text, txtStatus.Text, txtType.Text);

            // Only filters that are set add a line to the caption. For example, choosing only COA
            // level 2 gives "\nCOA Level:\t2", which starts with a newline.
            string sparam = "";

            if (txtFromDate.Text != "")
                sparam = sparam + "From Date:\t" + txtFromDate.Text;
            if (txtToDate.Text != "")
                sparam = sparam + "\nTo Date:     \t" + txtToDate.Text;
            if (txtCOALevel.Text != "")
                sparam = sparam + "\nCOA Level:\t" + txtCOALevel.Text;
            if (txtCOACode.Text != "")
                sparam = sparam + "\nCOA Code: \t" + txtCOACode.Text;
            // Choosing a code adds two lines: the code value, then the selected item's display
            // text as the name.
            if (txtCOACode.Text != "")
                sparam = sparam + "\nCOA Name: \t" + txtCOACode.SelectedItem;
            if (txtStatus.Text != "")
                sparam = sparam + "\nStatus:     \t" + txtStatus.Text;
            if (txtType.Text != "")
                sparam = sparam + "\nType:          \t" + txtType.Text;

            Session["ReportParameters"] = sparam;

            Response.Redirect("~/Reports/Viewer.aspx?GetReport=TrialBalance");
        }

        protected void txtCOALevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BllCommon.BindCOACode(txtCOACode, txtCOALevel.SelectedValue);
            }
            catch (Exception exc)
            {
                // On failure the code list keeps its earlier items, and the error is logged under
                // the label shown.
                BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "AccountsLedger", "txtCOALevel_SelectedIndexChanged" });
            }
        }
    }
}
