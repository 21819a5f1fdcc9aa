/*
 * Page_Load always redirects to the not-found address before anything renders, so the filter
 * controls are never shown and the empty click handler is never reached.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using BELLERIO.AppSettings;

namespace BELLERIO.Reports.Inventory
{
    public class StockAging : System.Web.UI.Page
    {
        protected TextBox txtTillDate;
        protected DropDownList txtProductID;
        protected DropDownList txtSupplierID;
        protected DropDownList txtBatchNo;
        protected DropDownList txtWHID;
        protected Button btnViewReport;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect(AppKeys.UrlNotFound);
           
        }

        protected void btnViewReport_Click(object sender, EventArgs e)
        {

        }
    }
}
