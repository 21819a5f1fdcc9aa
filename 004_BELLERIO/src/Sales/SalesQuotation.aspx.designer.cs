namespace BELLERIO.Sales
{
    public partial class SalesQuotation
    {
        protected global::System.Web.UI.WebControls.LinkButton lblFind;
        protected global::System.Web.UI.WebControls.LinkButton lblEdit;
        protected global::System.Web.UI.WebControls.LinkButton lblAdd;
        protected global::System.Web.UI.WebControls.LinkButton lblNext;
        protected global::System.Web.UI.WebControls.LinkButton lblPrevious;
        protected global::System.Web.UI.WebControls.LinkButton lblFirst;
        protected global::System.Web.UI.WebControls.LinkButton lblLast;
        protected global::System.Web.UI.WebControls.TextBox txtQuotationID;
        protected global::System.Web.UI.WebControls.TextBox txtQuotationDate;
        protected global::System.Web.UI.WebControls.DropDownList txtPOS;
        protected global::System.Web.UI.WebControls.TextBox txtRefNo;
        protected global::System.Web.UI.WebControls.TextBox txtRefDate;
        protected global::System.Web.UI.WebControls.TextBox txtCustomer;
        protected global::System.Web.UI.WebControls.TextBox txtRemarks;
        protected global::System.Web.UI.WebControls.GridView grdSalesQuotation;
        protected global::System.Web.UI.WebControls.TextBox txtRunningBalance;
        protected global::System.Web.UI.WebControls.TextBox txtTax;
        protected global::System.Web.UI.WebControls.TextBox txtDiscount;
        protected global::System.Web.UI.WebControls.TextBox txtGrandTotal;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.TextBox txtTaxPercent;
        protected global::System.Web.UI.WebControls.TextBox txtDiscountPercent;
        protected global::System.Web.UI.WebControls.TextBox txtTotalQty;
    }
}
