namespace BELLERIO.Accounts
{
    public partial class ThirdLevelCOA
    {
        protected global::System.Web.UI.WebControls.TextBox txtThirdLevelCOAID;

        protected global::System.Web.UI.WebControls.TextBox txtThirdLevelCOAName;

        protected global::System.Web.UI.WebControls.DropDownList txtSecondLevelCOA;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.TextBox search_textbox;

        protected global::System.Web.UI.WebControls.GridView grdThirdLevelCOA;
    }
}
