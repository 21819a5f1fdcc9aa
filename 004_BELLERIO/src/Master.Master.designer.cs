namespace BELLERIO
{
    public partial class Master
    {
        protected global::System.Web.UI.HtmlControls.HtmlLink style_components;

        protected global::System.Web.UI.HtmlControls.HtmlLink style_components1;

        protected global::System.Web.UI.HtmlControls.HtmlLink style_color;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblLoggedInUser;

        protected global::System.Web.UI.UpdatePanel updatepanel;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder footerContent;
    }
}
