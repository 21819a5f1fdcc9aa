/*
 * Runs the sales analysis filter page behind the "Sales Analysis" view right. On the first request
 * it fills the POS, salesman and full product lists; the brand is a free-text box. The button adds
 * the report type to an "SA" prefix to form a report name. It stores the loader's result in
 * session under that name with a filter summary under "ReportParameters", then redirects to the
 * viewer with the same name, so each report type has its own session key and report request.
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

namespace BELLERIO.Reports.Sales
{
    public class SalesAnalysis : System.Web.UI.Page
    {
        protected TextBox txtFromDate;
        protected TextBox txtToDate;
        protected DropDownList txtProductID;
        protected TextBox txtBrand;
        protected DropDownList txtPOSID;
        protected DropDownList txtSaleManID;
        protected DropDownList txtReportType;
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
                    if (Common.CheckUserRights("Sales Analysis", Common.Permission.CanView))
                    {
                        // Bound lists keep their items and selections through postbacks, so they
                        // are filled only on the first request.
                        if (IsPostBack)
                        {
                            return;
                        }
                        BllCommon.LoadPOS(txtPOSID);
                        BllCommon.LoadSalemanID(txtSaleManID);
                        // Products are loaded with the argument "1=1", shown by Name with Code as
                        // the value.
                        txtProductID.DataSource = BllCommon.LoadProducts("1=1");
                        txtProductID.DataTextField = "Name";
                        txtProductID.DataValueField = "Code";
                        txtProductID.DataBind();
                        // A blank first item is the default, so no product filter is sent unless
                        // one is chosen.
                        txtProductID.Items.Insert(0, string.Empty);
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "Sales Analysis", "PageLoad" });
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
            // The name starts as "SA" and gains the report type only for the four listed values.
            // "Quarterly" gives "SAQuarterly", while an empty or other type leaves "SA".
            StringBuilder reportName = new StringBuilder("SA");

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

            // Arguments go in the order dates, POS, brand, product, salesman, report type. List
            // values come from Text, which is the selected value, and the brand is the typed text.
            Session[reportName.ToString()] = bllSalesReports.LoadSalesAnalysis(txtFromDate.Text,txtToDate.Text,txtPOSID.Text
                                                            , txtBrand.Text,txtProductID.Text,txtSaleManID.Text,txtReportType.Text);
            // Each non-empty filter adds a label, tab and value line, in the order below rather
            // than the loader's argument order. POS value 2 named Front Counter alone gives "\n
            // POS ID: \t2\n POS Name: \tFront Counter".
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

            if (txtPOSID.Text != "")
            {
                parameters += "\n POS ID: \t" + txtPOSID.Text;
            }
            if (txtPOSID.Text != "")
            {
                parameters += "\n POS Name: \t" + txtPOSID.SelectedItem;
            }
            if (txtBrand.Text != "")
            {
                parameters += "\n Brand/Model: \t" + txtBrand.Text;
            }
            if (txtReportType.Text != "")
            {
                parameters += "\n Report Type: \t" + txtReportType.Text;
            }

            if (txtSaleManID.Text != "")
            {
                parameters += "\n Saleman ID: \t" + txtSaleManID.Text;
            }
            if (txtSaleManID.Text != "")
            {
                // Concatenating the selected ListItem gives its display text, so the salesman's
                // name follows the ID.
                parameters += "\n Saleman Name: \t" + txtSaleManID.SelectedItem;
            }
            
            Session["ReportParameters"] = parameters;
            // GetReport carries the same built name used as the session key, for example
            // "SAMonthly".
            Response.Redirect(string.Format("~/Reports/Viewer.aspx?GetReport={0}", reportName.ToString()));
        }
    }
}
