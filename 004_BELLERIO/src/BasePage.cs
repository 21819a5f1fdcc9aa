/*
 * Base class for the site's pages; its load override only runs the standard page load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BELLERIO
{
    public class BasePage : System.Web.UI.Page
    {

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
