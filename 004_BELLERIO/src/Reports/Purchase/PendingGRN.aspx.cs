/*
 * Runs the pending GRN filter page behind the "Pending GRN" view right, with a warehouse list
 * bound on the first request. The button builds a report name from the chosen GRN type and stores
 * the loader's result in session under that name, plus a filter summary under "ReportParameters".
 * It then redirects to the viewer with the same name as GetReport, so the session key and the
 * report requested stay paired whatever type is chosen.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using BELLERIO.AppSettings;
using System.Text;

namespace BELLERIO.Reports.Purchase
{
    public class PendingGRN : System.Web.UI.Page
    {
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtWHID;
        protected DropDownList txtGRNType;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing user id leads to the login address with this page's encoded path and query
            // appended.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Pending GRN", Common.Permission.CanView))
                    {
                        // The warehouse list keeps its items and selection through postbacks, so
                        // it is bound only once.
                        if (IsPostBack)
                        {
                            return;
                        }
                        txtWHID.DataSource = BllCommon.LoadWHID();
                        txtWHID.DataTextField = "Name";
                        txtWHID.DataValueField = "ID";
                        txtWHID.DataBind();
                        // The blank first item means no warehouse filter unless the user picks
                        // one.
                        txtWHID.Items.Insert(0, string.Empty);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "PendingGRN", "PageLoad" });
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
            // The name starts as "PendingGRN". Type "PO" makes it "PendingGRNPO" and "Inventory"
            // makes it "PendingGRNINV". Any other value, including an empty one, leaves it as
            // "PendingGRN".
            StringBuilder reportName = new StringBuilder("PendingGRN");

            switch (txtGRNType.Text)
            {
                case "PO":
                    reportName.Append("PO");
                    break;
                case "Inventory":
                    reportName.Append("INV");
                    break;
                default:
                    break;
            }

            // The GRN type is still passed to the loader as its raw text, apart from the suffix
            // chosen above.
            Session[reportName.ToString()] = bllPurchaseReports.LoadPendingGRN(txtFromDate.Text,txtToDate.Text,txtWHID.Text,txtGRNType.Text);
            string parameters = "";
            if (txtFromDate.Text != "")
            {
                parameters += "From Date: \t" + txtFromDate.Text;
            }
            if (txtToDate.Text != "")
            {
                parameters += "\n To Date: \t" + txtToDate.Text;
            }
            if (txtWHID.Text != "")
            {
                // This line writes the selected item's display text after the "WH ID" label.
                parameters +="\n WH ID: \t" + txtWHID.SelectedItem ;
	        }

            if (txtGRNType.Text != "")
            {
                parameters += "\n GRN Type: \t" + txtGRNType.SelectedItem;
            }

        
            Session["ReportParameters"] = parameters;
            // GetReport carries the same built name used as the session key, for example
            // "PendingGRNPO".
            Response.Redirect(string.Format("~/Reports/Viewer.aspx?GetReport={0}", reportName.ToString()));
        }
    }
}
