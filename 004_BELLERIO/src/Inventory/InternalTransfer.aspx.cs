using System;
using System.Web;
using System.Web.UI;

namespace BELLERIO.Inventory
{
    /// <summary>
    /// Class contains the methods which are used for internal inventory transfers
    /// </summary>
    public partial class InternalTransfer : Page
    {
        #region Page Methods
        /// <summary>
        /// Nothing runs on load; the page renders only its markup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        { }
        #endregion
    }
}
