/*
 * Runs the purchase analysis filter page behind the "Purchase Analysis" view right. On the first
 * request it binds the full product list and the supplier list. The button builds a report name
 * from the report type and the document grouping. It stores the loader's result under that name in
 * session with a filter summary under "ReportParameters", then redirects to the viewer with the
 * same name. This keeps each type and grouping pair under its own session key and report request.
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
    public class PurchaseAnalysis : System.Web.UI.Page
    {
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtProductID;
        protected DropDownList txtSupplierID;
        protected TextBox txtBatchNo;
        protected DropDownList txtReportType;
        protected DropDownList txtDocument;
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
                    if (Common.CheckUserRights("Purchase Analysis", Common.Permission.CanView))
                    {
                        // Items and selections persist across postbacks, so the lists are bound
                        // only on the first request.
                        if (IsPostBack)
                        {
		                    return;   
                        }
                        // Products are loaded with the argument "1=1", then shown by Name with
                        // Code as the value that Text returns.
                        txtProductID.DataSource = BllCommon.LoadProducts("1=1");
                        txtProductID.DataTextField = "Name";
                        txtProductID.DataValueField = "Code";
                        txtProductID.DataBind();
                         // The blank first item leaves the product filter empty unless one is
                         // chosen.
                         txtProductID.Items.Insert(0, string.Empty);
                         BllCommon.LoadSupplier(txtSupplierID);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "PurchaseAnalysis", "PageLoad" });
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
            // The name starts as "PA" and gains the report type only when it is one of the four
            // listed values.
            StringBuilder reportName = new StringBuilder("PA");
              
            switch (txtReportType.Text)
            {
                case "Monthly":
                    reportName.Append(txtReportType.Text);
                                break;
                case "Default":
                    reportName.Append(txtReportType.Text);
                                break;
                case "Quarterly":
                            reportName.Append(txtReportType.Text);
                                break;
                case "Annually":
                            reportName.Append(txtReportType.Text);
                                break;
                default:
                            break;
            }

            // Then "Product Wise" adds "Product" and "Supplier Wise" adds "Supplier". Monthly with
            // Supplier Wise gives "PAMonthlySupplier". An unlisted type with Product Wise gives
            // "PAProduct", and neither matching leaves just "PA".
            switch (txtDocument.Text)
            {
                case "Product Wise":
                    reportName.Append("Product");
                            break;
                case "Supplier Wise":
                    reportName.Append("Supplier");
                            break;
                default:
                            break;
            }

          // The loader gets the raw report type and document text as well, not the built name. The
          // batch number is a free-text box, so its Text is exactly what was typed.
          Session[reportName.ToString()] = bllPurchaseReports.LoadPurchaseAnalysis(txtFromDate.Text,txtToDate.Text,txtProductID.Text,txtSupplierID.Text,txtBatchNo.Text,txtReportType.Text,txtDocument.Text);
            // Only filters with a value add a line, each after the first starting with "\n ".
            // Report type and document are written as their raw text.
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
                 // The selected ListItem turns into its display text, putting the product name
                 // after its code.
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
                parameters +="\n BatchNo: \t" + txtBatchNo.Text;
            }
            if (txtReportType.Text != "")
            {
                parameters += "\n Report Type: \t" + txtReportType.Text;
            }
            if (txtDocument.Text != "")
            {
                parameters += "\n Document: \t" + txtDocument.Text;
            }
            Session["ReportParameters"] = parameters;
            // GetReport uses the same built name as the session key above, for example
            // "PAQuarterlyProduct".
            Response.Redirect(string.Format("~/Reports/Viewer.aspx?GetReport={0}",reportName.ToString()));
        }
    }
}
