namespace BELLERIO.Purchase
{
    public partial class GRN
    {
        protected global::System.Web.UI.WebControls.LinkButton lblAdd;
        protected global::System.Web.UI.WebControls.LinkButton lblFind;
        protected global::System.Web.UI.WebControls.LinkButton lblEdit;
        protected global::System.Web.UI.WebControls.LinkButton lblFirst;
        protected global::System.Web.UI.WebControls.LinkButton lblNext;
        protected global::System.Web.UI.WebControls.LinkButton lblPrevious;
        protected global::System.Web.UI.WebControls.LinkButton lblLast;
        protected global::System.Web.UI.WebControls.TextBox txtGRNID;
        protected global::System.Web.UI.WebControls.TextBox txtGRNDate;
        protected global::System.Web.UI.WebControls.DropDownList txtGRNType;
        protected global::System.Web.UI.WebControls.DropDownList txtPORefNo;
        protected global::System.Web.UI.WebControls.DropDownList txtWareHouse;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::System.Web.UI.WebControls.TextBox txtRemarks;
        protected global::System.Web.UI.WebControls.TextBox txtBaseDocDate;
        protected global::System.Web.UI.WebControls.GridView grd;
        protected global::System.Web.UI.WebControls.GridView grdINV;
        protected global::System.Web.UI.WebControls.TextBox txtTotalTax;
        protected global::System.Web.UI.WebControls.TextBox txtDiscount;
        protected global::System.Web.UI.WebControls.TextBox txtTotalAmount;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnPrint;
    }
}
