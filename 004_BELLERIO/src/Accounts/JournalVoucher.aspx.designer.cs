namespace BELLERIO.Accounts
{
    public partial class JournalVoucher
    {
        protected global::System.Web.UI.WebControls.LinkButton lblAdd;

        protected global::System.Web.UI.WebControls.LinkButton lblFind;

        protected global::System.Web.UI.WebControls.LinkButton lblEdit;

        protected global::System.Web.UI.WebControls.LinkButton lblFirst;

        protected global::System.Web.UI.WebControls.LinkButton lblNext;

        protected global::System.Web.UI.WebControls.LinkButton lblPrevious;

        protected global::System.Web.UI.WebControls.LinkButton lblLast;

        protected global::System.Web.UI.WebControls.TextBox txtJVID;

        protected global::System.Web.UI.WebControls.TextBox txtJVDate;

        protected global::System.Web.UI.WebControls.TextBox txtNarrataion;

        protected global::System.Web.UI.WebControls.DropDownList txtJVType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;

        protected global::System.Web.UI.WebControls.GridView grdJV;

        protected global::System.Web.UI.WebControls.TextBox txtTotalDebit;

        protected global::System.Web.UI.WebControls.TextBox txtTotalCredit;

        protected global::System.Web.UI.WebControls.Button btnAdd;
    }
}
