/*
 * Runs the purchase request analysis filter page behind the "Purchase Request Analysis" view
 * right. The first request fills the country and supplier lists. The warehouse list is filled only
 * when a country is chosen, from that country's warehouses. The button sends the date range and
 * the selected country, warehouse and supplier values to the analysis loader. It stores the result
 * in session under "PRAnalysis" and a filter summary under "ReportParameters", then redirects to
 * the viewer with that name.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using BELLERIO.AppSettings;

namespace BELLERIO.Reports.Purchase
{
    public class PurchaeRequestAnalysis : System.Web.UI.Page
    {
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtCountryID;
        protected DropDownList txtWHID;
        protected DropDownList txtSupplierID;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a user id in session, the user goes to the login address with this page's
            // encoded path and query appended.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Purchase Request Analysis", Common.Permission.CanView))
                    {
                        // Bound lists and selections persist across postbacks, so they are filled
                        // only on the first request.
                        if (IsPostBack)
                        {
                            return;
                        }
                        BllCommon.BindCountry(txtCountryID);
                        // The warehouse list is not bound here, so until a country is picked it
                        // holds no items and its Text is empty.
                        BllCommon.LoadSupplier(txtSupplierID);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "PurchaseRequestAnalysis", "PageLoad" });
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
            // Text on each list is its selected value, so country, warehouse and supplier codes go
            // to the loader, or empty strings when nothing is selected.
            Session["PRAnalysis"] = bllPurchaseReports.LoadPurchaseRequestAnalysis(txtFromDate.Text,txtToDate.Text,txtCountryID.Text,txtWHID.Text,txtSupplierID.Text);
            // Each non-empty filter adds a label, tab and value line. Country value PK with text
            // Pakistan alone gives "\n  Country ID: \tPK\n Country Name: \tPakistan".
            string parameters = "";
            if (txtFromDate.Text != "")
            {
                parameters += "From Date: \t" + txtFromDate.Text;
            }
            if (txtToDate.Text != "")
            {
                parameters += "\n To Date: \t" + txtToDate.Text;
            }
            if (txtCountryID.Text != "")
            {
                parameters += "\n  Country ID: \t" + txtCountryID.Text;
            }
            if (txtCountryID.Text != "")
            {
                // Concatenating the selected ListItem gives its display text, so the name follows
                // the code.
                parameters += "\n Country Name: \t" + txtCountryID.SelectedItem;
            }
            if (txtSupplierID.Text != "")
            {
                parameters += "\n Supplier ID: \t" + txtSupplierID.Text;
            }
            
            if (txtSupplierID.Text != "")
            {
                parameters += "\n Supplier Name: \t" + txtSupplierID.SelectedItem; 
            }
            if (txtWHID.Text != "")
            {
                parameters +="\n WH ID: \t" + txtWHID.Text;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\n WH Name: \t" + txtWHID.SelectedItem; 
            }
            Session["ReportParameters"] = parameters;
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=PRAnalysis");
        }

        protected void txtCountryID_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebinds the warehouse list from the selected country's value, so the warehouse
                // choices follow the country chosen.
                BllCommon.BindCountryWH(txtWHID, txtCountryID.SelectedValue);
            }
            catch (Exception ex)
            {
                // Any failure while rebinding is logged with the method name instead of breaking
                // the postback.
                BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "PurchaseRequestAnalysis", "txtCountryID_SelectedIndexChanged" });
            }
        }
    }
}
