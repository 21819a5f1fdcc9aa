namespace BELLERIO.Inventory
{
    public partial class ExternalTransfer
    {
        protected global::System.Web.UI.WebControls.LinkButton lblAdd;

        protected global::System.Web.UI.WebControls.LinkButton lblFind;

        protected global::System.Web.UI.WebControls.LinkButton lblFirst;

        protected global::System.Web.UI.WebControls.LinkButton lblNext;

        protected global::System.Web.UI.WebControls.LinkButton lblPrevious;

        protected global::System.Web.UI.WebControls.LinkButton lblLast;

        protected global::System.Web.UI.WebControls.TextBox txtTransferID;

        protected global::System.Web.UI.WebControls.TextBox txtTransferDate;

        protected global::System.Web.UI.WebControls.DropDownList txtWHLocation;

        protected global::System.Web.UI.WebControls.TextBox txtRefNo;

        protected global::System.Web.UI.WebControls.TextBox txtRemarks;

        protected global::System.Web.UI.WebControls.GridView grdTransferExternal;

        protected global::System.Web.UI.WebControls.TextBox txtTotalQty;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnPrint;
    }
}
