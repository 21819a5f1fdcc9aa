/*
 * Runs a page for keeping brand records: it shows the next brand ID, a grid of existing brands,
 * and one button that either saves a new brand or updates the selected one. Which of the two the
 * button does depends on the "FormMode" value kept in ViewState. Page_Load sets that value to Add
 * on the first request, selecting a grid row switches it to Edit, and a successful save or a
 * cancel puts it back to Add. Every path that leaves the form ready for a new entry reloads the
 * next ID and rebinds the grid from BllBrand.LoadGridData.
 */
using System.Web.Services;
using BELLERIO.AppSettings;
#region Import Namespaces
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
#endregion

namespace BELLERIO.Definitions
{
    public partial class Brands : Page
    {
        /// <summary>
        /// The two values stored in ViewState["FormMode"]; the switch in btnAdd_Click compares
        /// against these exact strings.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing user ID sends the browser to the login page, with the current path and
            // query URL-encoded and appended as the place to return to.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            // The filter keeps ThreadAbortException out of the log, because
            // Response.Redirect(string) ends the request by aborting the thread, so the redirect
            // to UrlNotFound would otherwise be logged as an error.
            try
            {
                if (!Common.CheckUserRights("Brands", Common.Permission.CanView))
                    Response.Redirect(AppKeys.UrlNotFound);
                else
                {
                    // Postbacks leave here so the ID, grid and mode carried in view state are not
                    // overwritten; this return also skips the two lines after the try block.
                    if (IsPostBack) return;

                    // The value returned for M_Brands.BrandId goes into the disabled ID box, and
                    // in Add mode btnAdd_Click sends that text to SaveUpdateBrand as the new
                    // record's ID.
                    txtBrandID.Text = BLL.BllCommon.GetMaxId("M_Brands", "BrandId");

                    grdBrand.DataSource = BLL.BllBrand.LoadGridData();
                    grdBrand.DataBind();

                    ViewState["FormMode"] = AddMode;
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Each log entry is the message, the user ID, the page label "AddBrand" and the
                // place where the error happened.
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "AddBrand", "PageLoad" });
            }

            // These run only on the first request or after a logged exception; the disabled state
            // then persists through the control's view state.
            txtBrandID.Enabled = false;
            txtBrandName.Focus();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            try
            {
                // The mode decides the branch: after a row is selected it reads "Edit" and the
                // update path runs; otherwise it reads "Add".
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("Brands", Common.Permission.CanAdd))
                        {
                            // The third argument is true for an insert and false for an update. On
                            // success the name is cleared, the ID and grid are refreshed, and the
                            // form stays in Add mode. On failure the typed values stay on screen
                            // so the user can try again.
                            if (BLL.BllBrand.SaveUpdateBrand(txtBrandID.Text, txtBrandName.Text, true))
                            {
                                txtBrandName.Text = string.Empty;

                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);

                                txtBrandID.Text = BLL.BllCommon.GetMaxId("M_Brands", "BrandId");

                                grdBrand.DataSource = BLL.BllBrand.LoadGridData();
                                grdBrand.DataBind();

                                ViewState["FormMode"] = AddMode;
                            }
                            else
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        break;
                    case EditMode:
                        if (Common.CheckUserRights("Brands", Common.Permission.CanEdit))
                        {
                            if (BLL.BllBrand.SaveUpdateBrand(txtBrandID.Text, txtBrandName.Text, false))
                            {
                                txtBrandName.Text = string.Empty;

                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);

                                txtBrandID.Text = BLL.BllCommon.GetMaxId("M_Brands", "BrandId");

                                grdBrand.DataSource = BLL.BllBrand.LoadGridData();
                                grdBrand.DataBind();

                                ViewState["FormMode"] = AddMode;
                                // Selecting a row set the caption to "Update", so it is put back
                                // here along with the mode.
                                btnAdd.Text = "Save";
                            }
                            else
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                        break;
                }

            }
            catch (Exception ex)
            {
                // For errors here the current mode is logged as the place of the error.
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "AddBrand", ViewState["FormMode"].ToString() });
            }

            btnAdd.Enabled = true;
        }

        /// <summary>
        /// Returns the form to Add mode whatever mode it was in; unlike the save button, it does
        /// not check the session or rights.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                txtBrandName.Text = string.Empty;

                txtBrandID.Text = BLL.BllCommon.GetMaxId("M_Brands", "BrandId");

                grdBrand.DataSource = BLL.BllBrand.LoadGridData();
                grdBrand.DataBind();

                txtBrandID.Enabled = false;
                txtBrandName.Focus();

                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "AddBrand", "btnCancel_Click" });
            }
            btnCancel.Enabled = true;
        }

        protected void grdBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Cell 1 holds the ID and cell 2 the name. Grid cell text is HTML-encoded and an
                // empty cell renders as "&nbsp;", so the name is decoded and trimmed: "&nbsp;"
                // decodes to a non-breaking space, which Trim removes, leaving "".
                txtBrandID.Text = grdBrand.Rows[grdBrand.SelectedIndex].Cells[1].Text;
                txtBrandName.Text = Server.HtmlDecode(grdBrand.Rows[grdBrand.SelectedIndex].Cells[2].Text).Trim();

                txtBrandID.Enabled = false;
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "AddBrand", "GridView1_OnSelectedIndexChanged" });
            }
        }

        protected void grdBrand_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void grdBrand_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void grdBrand_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }
    }
}
