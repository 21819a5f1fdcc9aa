/*
 * Runs the inventory movement filter page behind the "Inventory Movement" view right. The first
 * request fills the brand, warehouse, supplier and batch lists, and picking a brand refills the
 * product list. The button sends the date range and the selected product, supplier, batch and
 * warehouse values to the movement query. It stores the result in session under
 * "InventoryMovement" and a text summary of the filters under "ReportParameters". It then
 * redirects to the viewer using that same name. Page_Load binds no products, so product choices
 * appear only after a brand is picked.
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
    public class InventoryinWH : System.Web.UI.Page
    {
        protected UpdatePanel updatepanel;
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtBrand;
        protected DropDownList txtProductID;
        protected DropDownList txtSupplierID;
        protected DropDownList txtBatchNo;
        protected DropDownList txtWHID;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no user id in session, the user goes to the login address with this page's
            // URL-encoded path and query appended. A missing rights entry takes the same route
            // below.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Inventory Movement", Common.Permission.CanView))
                    {
                        // Items and selections survive postbacks, so binding happens only on the
                        // first request and the click handler still sees what the user picked.
                        if (IsPostBack)
                        {
                            return;
                        }

                        BllCommon.FillBrandCombo(txtBrand);

                        // One loader fills both lists, handed over in the order warehouse first,
                        // supplier second.
                        BllCommon.LoadSupplierAndWh(new DropDownList[]
													{
														txtWHID,
														txtSupplierID
													});

                        BllCommon.LoadBatchNo(txtBatchNo);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    // The log entry holds the message, the user id, a page label and the method
                    // name. Here the page label is "InventoryMovement".
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "InventoryMovement", "PageLoad" });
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
            // Each list filter is its Text, meaning the selected value. A list left on its blank
            // item contributes an empty string.
            Session["InventoryMovement"] = bllInventoryReports.LoadInventoryMovement(txtFromDate.Text, txtToDate.Text, txtProductID.Text, txtSupplierID.Text,
                                            txtBatchNo.Text, txtWHID.Text);
            // Each non-empty filter adds a labelled, tab-separated line. Product code P10 named
            // Blue Pen, with nothing else set, gives "\nProduct ID:  \tP10\nProduct Name:  \tBlue
            // Pen".
            string parameters = "";
            if (txtFromDate.Text != "")
            {
                parameters += "From Date:  \t" + txtFromDate.Text;
            }
            if (txtToDate.Text != "")
            {
                parameters += "\nTo Date:       \t" + txtToDate.Text;
            }
            if (txtProductID.Text != "")
            {
                parameters += "\nProduct ID:  \t" + txtProductID.Text;
            }
            if (txtProductID.Text != "")
            {
                // The selected ListItem turns into its display text when concatenated, which puts
                // the name after the code.
                parameters += "\nProduct Name:  \t" + txtProductID.SelectedItem;
            }
            if (txtSupplierID.Text != "")
            {
                parameters += "\nSupplier ID: \t" + txtSupplierID.Text;
            }
            if (txtSupplierID.Text != "")
            {
                parameters += "\nSupplier Name: \t" + txtSupplierID.SelectedItem;
            }
            if (txtBatchNo.Text != "")
            {
                parameters += "\nBatchNo:      \t" + txtBatchNo.Text;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\nWHID:      \t" + txtWHID.Text;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\nWH Name:      \t" + txtWHID.SelectedItem;
            }

            Session["ReportParameters"] = parameters;
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=InventoryMovement");

        }

        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing first stops products of the previous brand from staying in the list. The
            // brand's display text, not its value, is what selects the products.
            txtProductID.Items.Clear();
            txtProductID.DataSource = BllCommon.LoadProductsBrandWise(txtBrand.SelectedItem.ToString());
            txtProductID.DataTextField = "Name";
            // Name is shown, and Code becomes the value that Text returns to the click handler as
            // the product filter.
            txtProductID.DataValueField = "Code";
            txtProductID.DataBind();
            // A blank first item keeps "no product" selectable. With it chosen, Text is "" and the
            // product lines are left out of the summary.
            txtProductID.Items.Insert(0, string.Empty);
        }
}
}
