/*
 * Runs the stock position filter page behind the "Stock Position" view right. On the first request
 * it fills the brand list and binds the warehouse list in place, with names shown and IDs as
 * values. A brand change refills the products. The button sends the date range and the selected
 * product and warehouse values to the stock position loader. It stores the result under
 * "StockPosition" and a filter summary under "ReportParameters" in session, then redirects to the
 * viewer with that name.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BELLERIO.AppSettings;
using BLL;

namespace BELLERIO.Reports.Inventory
{
    public class StockPosition : System.Web.UI.Page
    {
        protected UpdatePanel updatepanel;
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtBrand;
        protected DropDownList txtProductID;
        protected DropDownList txtWHID;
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
                    if (Common.CheckUserRights("Stock Position", Common.Permission.CanView))
                    {
                        // Bound items and selections survive postbacks, so binding only on the
                        // first request keeps the user's choices for the click handler.
                        if (IsPostBack)
                        {
                            return;
                        }
                        BllCommon.FillBrandCombo(txtBrand);
                        txtWHID.DataSource = BllCommon.LoadWHID();
                        txtWHID.DataTextField = "Name";
                        // Showing Name with ID as the value means Text, and so the warehouse
                        // filter, carries the ID.
                        txtWHID.DataValueField = "ID";
                        txtWHID.DataBind();
                        // The blank first item is the default selection, so no warehouse filter is
                        // sent unless the user picks one.
                        txtWHID.Items.Insert(0, string.Empty);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "StockPosition", "PageLoad" });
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
            // Dropdown Text is the selected value, so product code and warehouse ID go to the
            // loader, or empty strings when the blank items are left selected.
            Session["StockPosition"] = bllInventoryReports.LoadStockPosition(txtFromDate.Text,txtToDate.Text,txtProductID.Text,txtWHID.Text);
            // One labelled line per non-empty filter, each after the first starting with "\n ".
            // Warehouse ID 3 named Main alone gives "\n WH ID: \t3\n WH Name: \tMain".
            string parameters = "";
            if (txtFromDate.Text != "")
            {
	            parameters += "From Date: \t" + txtFromDate.Text;
            }
            if (txtToDate.Text != "")
            {
	            parameters += "\n To Date: \t" + txtToDate.Text;
            }
            if (txtProductID.Text != "")
            {
	            parameters += "\n Product ID: \t" + txtProductID.Text;
	        }
            if (txtProductID.Text != "")
            {
                parameters += "\n Product Name: \t" + txtProductID.SelectedItem;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\n WH ID: \t" + txtWHID.Text;
            }
            if (txtWHID.Text != "")
            {
                // The selected ListItem concatenates as its display text, giving the warehouse
                // name after its ID.
                parameters += "\n WH Name: \t" + txtWHID.SelectedItem;
            }
            Session["ReportParameters"] = parameters;
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=StockPosition");
        }

        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing first drops the products of the previous brand. The products are then
            // loaded by the brand's display text.
            txtProductID.Items.Clear();
            txtProductID.DataSource = BllCommon.LoadProductsBrandWise(txtBrand.SelectedItem.ToString());
            txtProductID.DataTextField = "Name";
            txtProductID.DataValueField = "Code";
            txtProductID.DataBind();
            // A blank first item keeps "no product" available, which leaves Text empty and the
            // product lines out of the summary.
            txtProductID.Items.Insert(0, string.Empty);
        }
    }
}
