/*
 * Code-behind for a web form that lists third-level chart-of-accounts rows in a grid and adds or
 * edits one record at a time. Page_Load checks the session and the view right, then fills the
 * grid, the second-level dropdown and the next ID, on the first request only.
 * ViewState["FormMode"] carries Add or Edit between postbacks. Selecting a grid row switches to
 * Edit, and btnAdd_Click saves in the current mode and then resets the form to Add.
 */
using System;
using System.Threading;
using System.Data;
using System.Web.UI.WebControls;
using BLL;
using BELLERIO.AppSettings;

namespace BELLERIO.Accounts
{
    public partial class ThirdLevelCOA : System.Web.UI.Page
    {
        /// <summary>
        /// These values are kept in ViewState["FormMode"] and matched by the switch in
        /// btnAdd_Click. The row-selection handler writes EditMode, and every other path writes
        /// AddMode.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both the user ID and the rights entry must be in session. If either is missing, the
            // request goes to the login address with this page's URL-encoded path and query
            // appended, and the return stops the rest of the handler.
            if (Session[SessionManager.UserID] == null)
            {
                string directUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + directUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string directUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + directUrl);
                return;
            }

            try
            {
                if (Common.CheckUserRights("ThirdLevelCOA", Common.Permission.CanView))
                {
                    // Everything below runs only on the first request. On postbacks the controls
                    // keep their values through view state, so rebinding here would wipe the
                    // user's input and grid selection before the button handlers read them.
                    if (IsPostBack) return;
                    // The ID box is filled from BllCommon.GetMaxId over
                    // m_ThirdLevelCOA.ThirdLevelCOAID and disabled below. This text is the ID that
                    // the Add branch sends to the save call.
                    txtThirdLevelCOAID.Text = BllCommon.GetMaxId("m_ThirdLevelCOA","ThirdLevelCOAID");
                    // LoadGridData returns two tables: table 0 feeds the grid, and table 1
                    // supplies the second-level choices with Name and ID columns.
                    DataSet dsGrid = BllThirdLevelCOA.LoadGridData();
                    grdThirdLevelCOA.DataSource = dsGrid.Tables[0];
                    grdThirdLevelCOA.DataBind();

                    // FORM COMBO DATA
                    txtSecondLevelCOA.DataSource = dsGrid.Tables[1];
                    txtSecondLevelCOA.DataTextField = "Name";
                    txtSecondLevelCOA.DataValueField = "ID";
                    txtSecondLevelCOA.DataBind();
                    // The blank item is inserted after DataBind so it sits at index 0 and is the
                    // default choice. An unselected dropdown then posts an empty SelectedValue.
                    txtSecondLevelCOA.Items.Insert(0, string.Empty);

                    txtThirdLevelCOAID.Enabled = false;
                    txtThirdLevelCOAName.Focus();
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    // Ends the request, so no event handler runs for a user without the right.
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
            catch (Exception expPageLoad) when (!(expPageLoad is ThreadAbortException))
            {
                // The filter on this catch lets through, unlogged, the ThreadAbortException that
                // Response.Redirect raises to end the request. Other errors are logged with the
                // user ID, a screen tag and the step name.
                BllCommon.LogException(new[]
                                           {
                                               expPageLoad.Message,
                                               Session[SessionManager.UserID].ToString(), "COAThirdLevelCOA",
                                               "PageLoad"
                                           });
            }
        }

        #endregion

        #region Buttons Events

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // The button is disabled while the save runs and re-enabled after the try/catch, so a
            // normal response renders it enabled again.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                string directUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + directUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string directUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + directUrl);
                return;
            }
            try
            {
                // FormMode comes from Page_Load or the grid selection, and the switch has no
                // default, so any other value saves nothing. The last argument to
                // SaveUpdateThirdLevelCOA is true for an insert and false for an update of the ID
                // shown in the box.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("ThirdLevelCOA", Common.Permission.CanAdd))
                        {
                            if (BllThirdLevelCOA.SaveUpdateThirdLevelCOA(txtThirdLevelCOAID.Text, txtThirdLevelCOAName.Text, txtSecondLevelCOA.SelectedValue, true))
                            {
                                txtThirdLevelCOAName.Text = string.Empty;
                                // SelectedIndex -1 clears the selection, so the dropdown falls
                                // back to showing the blank first item.
                                txtSecondLevelCOA.SelectedIndex = -1;
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                txtThirdLevelCOAID.Text = BllCommon.GetMaxId("m_ThirdLevelCOA", "ThirdLevelCOAID");
                                // Binding the whole DataSet with no DataMember shows its first
                                // table, the same rows that Page_Load bound from Tables[0]. The
                                // dropdown is left as built earlier.
                                grdThirdLevelCOA.DataSource = BllThirdLevelCOA.LoadGridData();
                                grdThirdLevelCOA.DataBind();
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
                    
                    case EditMode:
                        if (Common.CheckUserRights("ThirdLevelCOA", Common.Permission.CanEdit))
                        {
                            if (BllThirdLevelCOA.SaveUpdateThirdLevelCOA(txtThirdLevelCOAID.Text, txtThirdLevelCOAName.Text,txtSecondLevelCOA.SelectedValue, false))
                            {
                                txtThirdLevelCOAName.Text = string.Empty;
                                txtSecondLevelCOA.SelectedIndex = -1;
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                txtThirdLevelCOAID.Text = BllCommon.GetMaxId("m_ThirdLevelCOA", "ThirdLevelCOAID");
                                grdThirdLevelCOA.DataSource = BllThirdLevelCOA.LoadGridData();
                                grdThirdLevelCOA.DataBind();
                                ViewState["FormMode"] = AddMode;
                                // Restores the caption that the grid selection changed to
                                // "Update".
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
                }
            }
            catch (Exception expAddNew)
            {
                // The current form mode is logged as the step name.
                BllCommon.LogException(new[] { expAddNew.Message,Session[SessionManager.UserID].ToString(), "COAThirdLevelCOA",ViewState["FormMode"].ToString()});
            }
            btnAdd.Enabled = true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                txtThirdLevelCOAName.Text = string.Empty;
                txtSecondLevelCOA.SelectedIndex = -1;
                // Resets the form to a fresh Add state with the next ID and a reloaded grid,
                // mirroring the first-load setup.
                txtThirdLevelCOAID.Text = BllCommon.GetMaxId("m_ThirdLevelCOA", "ThirdLevelCOAID");
                grdThirdLevelCOA.DataSource = BllThirdLevelCOA.LoadGridData();
                grdThirdLevelCOA.DataBind();
                txtThirdLevelCOAID.Enabled = false;
                txtThirdLevelCOAName.Focus();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception expCancel)
            {
                BllCommon.LogException(new[] { expCancel.Message, Session[SessionManager.UserID].ToString(), "COAThirdLevelCOA", "btnCancel_Click"});
            }
        }
        #endregion

        #region Grid Events

        protected void grdThirdLevelCOA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected row is read by cell position: cell 1 holds the ID, cell 2 the name
                // and cell 3 the second-level name. The grid may HTML-encode cell text, so
                // HtmlDecode is applied and a name such as "A & B" matches its stored form.
                txtThirdLevelCOAID.Text = grdThirdLevelCOA.Rows[grdThirdLevelCOA.SelectedIndex].Cells[1].Text;
                txtThirdLevelCOAName.Text = Server.HtmlDecode(grdThirdLevelCOA.Rows[grdThirdLevelCOA.SelectedIndex].Cells[2].Text);
                DataSet dsGrid = BllThirdLevelCOA.LoadGridData();
                // FORM COMBO DATA
                txtSecondLevelCOA.DataSource = dsGrid.Tables[1];
                txtSecondLevelCOA.DataTextField = "Name";
                txtSecondLevelCOA.DataValueField = "ID";
                txtSecondLevelCOA.DataBind();
                txtSecondLevelCOA.Items.Insert(0, string.Empty);
                // The dropdown is rebuilt and matched by visible text rather than by value,
                // because the grid row holds only the second-level name. If no item has that text,
                // FindByText returns null and the assignment throws. The catch then logs it, with
                // the form already partly filled and the mode unchanged.
                txtSecondLevelCOA.Items.FindByText(Server.HtmlDecode(grdThirdLevelCOA.Rows[grdThirdLevelCOA.SelectedIndex].Cells[3].Text)).Selected = true;
                txtThirdLevelCOAID.Enabled = false;
                // Switches btnAdd_Click to its update branch and relabels the button; a save or a
                // cancel switches back.
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception expGridViewCell)
            {
                BllCommon.LogException(new[] { expGridViewCell.Message, Session[SessionManager.UserID].ToString(), "COAThirdLevelCOA", "GridView1_OnSelectedIndexChanged"});
            }
        }

        protected void grdThirdLevelCOA_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void grdThirdLevelCOA_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void grdThirdLevelCOA_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }

        #endregion
    }
}
