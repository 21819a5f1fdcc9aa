namespace BELLERIO.Definitions
{
    public partial class Brands
    {
        protected global::System.Web.UI.WebControls.TextBox txtBrandID;
        protected global::System.Web.UI.WebControls.TextBox txtBrandName;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.TextBox search_textbox;
        protected global::System.Web.UI.WebControls.GridView grdBrand;
    }
}
