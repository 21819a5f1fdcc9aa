/*
 * Code-behind for the module list page; its load handler is empty, so the page runs no server-side
 * logic here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL;
using MDL;
using System.Data.SqlClient;
using BELLERIO.AppSettings;
namespace BELLERIO.Administration
{
    public class ModulesList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
