/*
 * Runs the product stock ledger filter page behind the "Product Stock Ledger" view right,
 * filtering by one till date instead of a range. On the first request it fills the brand,
 * warehouse, supplier and batch lists, and a brand change rebinds the products. The button passes
 * the till date and the selected product, supplier, batch and warehouse values to the stock ledger
 * loader. It stores the result in session under "ProductStockLedger" and a filter summary under
 * "ReportParameters", then redirects to the viewer with GetReport set to that same name.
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
    public class ProductStockLedger : System.Web.UI.Page
    {
        protected UpdatePanel updatepanel;
        protected TextBox txtTillDate;
        protected DropDownList txtBrand;
        protected DropDownList txtProductID;
        protected DropDownList txtSupplierID;
        protected DropDownList txtBatchNo;
        protected DropDownList txtWHID;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a user id in session, the user goes to the login address with this page's
            // encoded path and query appended to it.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("Product Stock Ledger", Common.Permission.CanView))
                    {
                        // Postbacks keep the bound items and chosen values, so the lists are
                        // filled only once; binding again would reset the selections the click
                        // handler reads.
                        if (IsPostBack)
                        {
                            return;
                        }
                        BllCommon.FillBrandCombo(txtBrand);
                        // Warehouse and supplier lists are filled by one call, passed in that
                        // order.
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
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "ProductStockLedger", "PageLoad" });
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
            // List filters are read through Text, which is the selected value; a blank selection
            // sends an empty string.
            Session["ProductStockLedger"] = bllInventoryReports.LoadProductStockLedger(txtTillDate.Text,txtProductID.Text,txtSupplierID.Text,txtBatchNo.Text,txtWHID.Text);
            // Only filters that have a value add a line. A till date alone gives a single "Till
            // Date: \t" line. Each later line starts with "\n " so it sits under the one before.
            string parameters = "";
            if (txtTillDate.Text != "")
            {
                parameters += "Till Date: \t" + txtTillDate.Text;
            }

            if (txtProductID.Text != "")
            {
                parameters += "\n Product ID: \t" + txtProductID.Text;
            }
            if (txtProductID.Text != "")
            {
                // Adding the selected ListItem to the string uses its display text, so the product
                // name follows its code.
                parameters += "\n Product Name: \t" + txtProductID.SelectedItem;
            }
            if (txtSupplierID.Text != "")
            {
                parameters += "\n Supplier ID: \t" + txtSupplierID.Text;
            }
            if (txtSupplierID.Text != "")
            {
                parameters += "\n Supplier Name: \t" + txtSupplierID.SelectedItem;
            }
            if (txtBatchNo.Text != "")
            {
                parameters += "\n Batch No: \t" + txtBatchNo.Text;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\n WH ID: \t" + txtWHID.Text;
            }
            if (txtWHID.Text != "")
            {
                parameters += "\n WH Name: \t" + txtWHID.SelectedItem;
            }

            Session["ReportParameters"] = parameters;
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=ProductStockLedger");
        }

        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Old items are removed first, then only the chosen brand's products are bound, looked
            // up by the brand's display text.
            txtProductID.Items.Clear();
            txtProductID.DataSource = BllCommon.LoadProductsBrandWise(txtBrand.SelectedItem.ToString());
            txtProductID.DataTextField = "Name";
            // The product Code becomes the item value, so Text and the ledger filter carry the
            // code while Name is shown.
            txtProductID.DataValueField = "Code";
            txtProductID.DataBind();
            // The blank first item lets "no product" be chosen, which makes Text empty so the
            // product lines are left out of the summary.
            txtProductID.Items.Insert(0, string.Empty);
        }
    }
}
