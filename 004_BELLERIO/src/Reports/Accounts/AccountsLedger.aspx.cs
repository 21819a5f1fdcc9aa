/*
 * Runs the accounts ledger filter page. On the first request it checks the session and the
 * "Accounts Ledger" view right, then fills the supplier and COA lists. The button passes the
 * chosen filters to the ledger loader and stores the result in session under "AccountsLedger",
 * with a readable summary of the filters under "ReportParameters". It then redirects to the viewer
 * with that same name. The click handler relies on Page_Load having bound the lists on the first
 * request, because postbacks return before any binding.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BELLERIO.AppSettings;
using BLL;

namespace BELLERIO.Reports.Accounts
{
    public class AccountsLedger : System.Web.UI.Page
    {
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtCOACODE;
        protected DropDownList txtSupplier;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no user id in session, the user goes to the login address with this page's
            // URL-encoded path and query appended to it. A missing rights entry takes the same
            // route in the last branch.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Accounts Ledger", Common.Permission.CanView))
                    {
                        // Lists keep their items and selections across postbacks, so they are
                        // bound only on the first request. Rebinding here would reset the choices
                        // the click handler reads.
                        if (IsPostBack)
                        {
                            return;
                        }
                        BllCommon.LoadSupplier(txtSupplier);
                        BllCommon.BindCOACode(txtCOACODE,string.Empty);
                        // Preselects the second COA entry (index 1), so the page opens with a COA
                        // code already chosen rather than the list's first item.
                        txtCOACODE.SelectedIndex = 1;
                        // Registers the button with the page's ScriptManager for a full postback
                        // instead of an asynchronous partial one.
                        ScriptManager.GetCurrent(this.Page).RegisterPostBackControl(btnViewReport);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "AccountsLedger", "PageLoad" });
                }
            }
            else
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
        }
        protected void btnViewReport_Click(object sender, EventArgs e)
        {
            // A DropDownList's Text is its selected value, so codes rather than display names
            // reach the loader. The session key matches the GetReport value in the redirect below.
            Session["AccountsLedger"] = bllAccountsReports.LoadAccountLedger(txtFromDate.Text,txtToDate.Text,txtCOACODE.Text,txtSupplier.Text);
            // Adds one label, tab and value line per non-empty filter, joined by "\n". For
            // supplier value S01 with text North Depot and no dates or COA, the result is "\n
            // Supplier ID:\tS01\n Supplier Name:\tNorth Depot".
            string parameters = "";
            if (txtFromDate.Text != "")
            {
                parameters += "From Date: \t" + txtFromDate.Text;
            }
            if (txtToDate.Text != "")
            {
                parameters += "\n To Date:    \t" + txtToDate.Text;
            }
            if (txtSupplier.Text != "")
            {
                parameters += "\n Supplier ID:\t" + txtSupplier.Text ;
    	    }
            if (txtSupplier.Text != "")
            {
                // Concatenating the selected ListItem calls its ToString, which returns the
                // display text, so this adds the name beside the id written above.
                parameters += "\n Supplier Name:\t" + txtSupplier.SelectedItem;
            }
            if (txtCOACODE.Text != "")
            {
                parameters +="\n COA Code: \t" + txtCOACODE.Text;
            }
            if (txtCOACODE.Text != "")
            {
                parameters += "\nCOA Name: \t" + txtCOACODE.SelectedItem;
            }
                
            Session["ReportParameters"] = parameters;
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=AccountsLedger");
        }

        protected void txtCOALevel_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void txtCOACODE_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
