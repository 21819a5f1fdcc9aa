/*
 * Lets a signed-in user with the right permissions add country records and rename existing ones
 * through one form and a grid. The page keeps its mode, "Add" or "Edit", in view state under
 * "FormMode". The first load sets Add, choosing a grid row sets Edit, and the save handler reads
 * the mode to call BllCountry.SaveUpdateCountry with true for an insert or false for an update. A
 * successful save or a cancel refills the ID box from BllCommon.GetMaxId, rebinds the grid from
 * BllCountry.LoadGridData and returns to Add mode. Failures are logged through
 * BllCommon.LogException with the user ID, the page name and the step.
 */
using System;
using System.Threading;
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
    public class AddCountry : System.Web.UI.Page

    {
        /// <summary>
        /// These are the values stored in ViewState["FormMode"]. The save handler's switch has no
        /// other case, so any other stored value saves nothing.
        /// </summary>
        const string AddMode = "Add";
        const string EditMode = "Edit";

        /// <summary>
        /// The ID sent with each save comes from this box. Its value is supplied by GetMaxId or by
        /// the selected grid row, so the box is disabled rather than typed into.
        /// </summary>
        protected TextBox txtCountryID;
        protected TextBox txtCountryName;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdCountry;

        #region Page Load Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing user ID sends the browser to the login address with the current path and
            // query URL-encoded as the return target. For example,
            // "/Administration/AddCountry.aspx?a=1" becomes
            // "%2fAdministration%2fAddCountry.aspx%3fa%3d1".
            if (Session[SessionManager.UserID] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            // A session that holds a user ID but no rights entry is sent to login the same way,
            // before any permission check runs.
            if (Session[SessionManager.UserRights] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            try
            {
                // A user without the view permission under the "AddCountry" key is redirected to
                // the not-found address instead of seeing the form.
                if (Common.CheckUserRights("AddCountry", Common.Permission.CanView) == true)
                {
                    // A postback returns here and skips the last two lines of the method. The form
                    // is filled, disabled and focused only on the first request; the button and
                    // grid handlers refill what they change.
                    if (IsPostBack)
                    {
                        return;
                    }
                    // The ID box shows what GetMaxId returns for the CountryId column of the
                    // Country table. In Add mode that text is the ID passed to SaveUpdateCountry.
                    txtCountryID.Text = BllCommon.GetMaxId("Country", "CountryId");
                    grdCountry.DataSource = BLL.BllCountry.LoadGridData();
                    grdCountry.DataBind();
                    // Add is the starting mode that btnAdd_Click switches on.
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // The filter lets the ThreadAbortException raised by Response.Redirect pass.
                // Because of it, the not-found redirect above is not logged as an error.
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddCountry", "PageLoad" });
            }
            // These lines are reached on the first request, and also after a failure that was
            // logged.
            txtCountryID.Enabled = false;
            txtCountryName.Focus();
        }
        #endregion

        #region ButtonEvents
        #region "Save Button Click Event"
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            // The button is disabled while the handler runs and re-enabled at its end. The page
            // therefore renders it enabled, unless a redirect ends the request first.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            try
            {
                // The stored mode decides the action: Add inserts and Edit updates. Each branch
                // checks its own permission first. A save that returns false only shows an error
                // message and leaves the form as typed.
                switch (ViewState["FormMode"].ToString())
                {
                    #region "Save Function"
                    case AddMode:

                        if (Common.CheckUserRights("AddCountry", Common.Permission.CanAdd) == true)
                        {

                            // The third argument is true here in Add mode and false in Edit mode.
                            // The boolean result decides between the success path and the error
                            // message.
                            if (BllCountry.SaveUpdateCountry(txtCountryID.Text, txtCountryName.Text, true))
                            {
                                txtCountryName.Text = string.Empty;
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);

                                // After an insert the ID box is refilled from GetMaxId, read after
                                // this save, and the grid is reloaded so the new row shows.
                                txtCountryID.Text = BllCommon.GetMaxId("Country", "CountryId");
                                grdCountry.DataSource = BLL.BllCountry.LoadGridData();
                                grdCountry.DataBind();
                                ViewState["FormMode"] = AddMode;
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);

                        }
                        break;
                    #endregion "Save function"
                    #region "Edit Function"
                    case EditMode:
                        if (Common.CheckUserRights("AddCountry", Common.Permission.CanEdit) == true)
                        {
                            // false selects the update path. The ID comes from the selected row
                            // and cannot be edited, so only the name changes.
                            if (BllCountry.SaveUpdateCountry(txtCountryID.Text, txtCountryName.Text, false))
                            {
                                txtCountryName.Text = string.Empty;
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);

                                txtCountryID.Text = BllCommon.GetMaxId("Country", "CountryId");
                                grdCountry.DataSource = BLL.BllCountry.LoadGridData();
                                grdCountry.DataBind();
                                // After an update the form returns to Add mode and the button
                                // caption returns to Save, the same state as the first load.
                                ViewState["FormMode"] = AddMode;
                                btnAdd.Text = "Save";

                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);

                        }
                        break;
                        #endregion "Edit Function"
                }
            }
            catch (Exception ex)
            {
                // The mode string, "Add" or "Edit", names the failing step in the log entry.
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddCountry",
 ViewState["FormMode"].ToString()});
            }
            btnAdd.Enabled = true;
        }
        #endregion
        #region "New Button Click Event"
        /// <summary>
        /// Resets the form to Add mode with an empty name, the ID from GetMaxId and a reloaded
        /// grid. This handler runs no session or permission check.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                txtCountryName.Text = string.Empty;
                txtCountryID.Text = BllCommon.GetMaxId("Country", "CountryId");
                grdCountry.DataSource = BLL.BllCountry.LoadGridData();
                grdCountry.DataBind();
                txtCountryID.Enabled = false;
                txtCountryName.Focus();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddCountry", "btnCancel_Click" });
            }
            btnCancel.Enabled = true;
        }

        #endregion

        #endregion

        #region GridView Events

        #region GridView SelectedIndexChanged Event
        protected void grdCountry_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Cell 1 of the selected row is read as the ID and cell 2 as the name, as the
                // cells' rendered text. The mode becomes Edit and the caption Update, so the next
                // save updates this ID.
                txtCountryID.Text = grdCountry.Rows[grdCountry.SelectedIndex].Cells[1].Text;
                txtCountryName.Text = grdCountry.Rows[grdCountry.SelectedIndex].Cells[2].Text;
                txtCountryID.Enabled = false;
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, 
                    Session[SessionManager.UserID].ToString(), "AddCountry", "GridView1_OnSelectedIndexChanged" });
            }
        }
        #endregion
        #region GridView RowCommand Event
        protected void grdCountry_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
        }

        #endregion

        #region GridView RowDeleting Event
        protected void grdCountry_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
        }

        #endregion

        #region GridView RowPaging Event
        protected void grdCountry_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }

        #endregion

        #endregion


    }
}
