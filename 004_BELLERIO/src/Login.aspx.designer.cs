namespace BELLERIO
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm loginform;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.UpdateProgress dvProgressBar;

        protected global::System.Web.UI.WebControls.TextBox txtUsername;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnLogin;
    }
}
