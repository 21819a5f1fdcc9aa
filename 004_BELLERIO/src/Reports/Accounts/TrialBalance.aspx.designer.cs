namespace BELLERIO.Reports.Accounts
{
    public partial class TrialBalance
    {
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.DropDownList txtCOALevel;
        protected global::System.Web.UI.WebControls.DropDownList txtCOACode;
        protected global::System.Web.UI.WebControls.DropDownList txtStatus;
        protected global::System.Web.UI.WebControls.DropDownList txtType;
        protected global::System.Web.UI.WebControls.Button btnViewReport;
    }
}
