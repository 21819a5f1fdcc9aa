namespace BELLERIO.Definitions
{
    public partial class Pos
    {
        protected global::System.Web.UI.WebControls.TextBox txtPosID;
        protected global::System.Web.UI.WebControls.TextBox txtPosName;
        protected global::System.Web.UI.WebControls.DropDownList txtPosCountry;
        protected global::System.Web.UI.WebControls.DropDownList txtPosCity;
        protected global::System.Web.UI.WebControls.TextBox txtAddress;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.TextBox search_textbox;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
