/*
 * Lists category records in a grid and lets a signed-in user add a new one or rename an existing
 * one through a single ID box and name box. Page_Load turns away requests that lack a session user
 * or rights and checks view permission. On the first load it fills the grid and the ID box.
 * ViewState["FormMode"] carries the form mode between postbacks: the first load, a successful save
 * and a cancel set it to Add, and choosing a grid row sets it to Edit. btnAdd_Click reads the mode
 * to pick the permission to check and whether to insert or update. Each handler logs its failures
 * through BllCommon.LogException instead of showing them.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BELLERIO.Accounts
{
    public class FirstLevelCOA : System.Web.UI.Page
    {
        /// <summary>
        /// These values are stored in ViewState["FormMode"] so the mode survives postbacks; any
        /// other stored value reaches the default case of the switch in btnAdd_Click, and nothing
        /// is saved.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";

        protected TextBox txtCategoryID;
        protected TextBox txtCategoryName;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdCategory;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session checks run on every request, postbacks included, and Page_Load runs
            // before control event handlers, so these checks also apply to the grid and button
            // handlers. The current path and query are URL-encoded before being appended to the
            // login address.
            if (Session[SessionManager.UserID] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            if(Session[SessionManager.UserRights] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }

            try
            {
                // The view-permission check comes before the IsPostBack test, so a user without
                // view rights is redirected on postbacks too, not only on the first load.
                if (Common.CheckUserRights("FirstLevelCOA", Common.Permission.CanView))
                {
                    // On a postback this return leaves the whole method, so the disable and focus
                    // lines after the try block do not run; the grid and the ID box keep their
                    // content through view state.
                    if (IsPostBack)
                        return;

                    // The ID box shows whatever GetMaxId returns for CategoryID in M_CoaCategory,
                    // and an add later sends that same text as the new record's ID.
                    txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_CoaCategory", "CategoryID");
                    grdCategory.DataSource = BLL.BllCoaCategory.LoadGridData();
                    grdCategory.DataBind();
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    // The redirect ends the request, so nothing below this try block runs.
                    Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Session[SessionManager.UserID] cannot be null here because the checks at the top
                // returned earlier in that case; the list order is message, user ID, page name,
                // action.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FirstLevelCOA","PageLoad"
                        });
            }

            // These lines run on the first load and also after a logged exception, because the
            // catch falls through to them. The browser does not post a disabled box, so the ID box
            // gets its Text back from view state instead.
            txtCategoryID.Enabled = false;
            txtCategoryName.Focus();
        }

        protected void grdCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The form is filled from the selected row by cell position: cell 1 must hold the
                // ID and cell 2 the name, so reordering the grid's columns changes what lands in
                // the form. Only the name is HTML-decoded, so an encoded cell such as "Cash &amp;
                // Bank" fills the box as "Cash & Bank".
                this.txtCategoryID.Text = grdCategory.Rows[grdCategory.SelectedIndex].Cells[1].Text;
                txtCategoryName.Text = Server.HtmlDecode(grdCategory.Rows[grdCategory.SelectedIndex].Cells[2].Text);
                txtCategoryID.Enabled = false;

                // Edit mode makes the next btnAdd_Click call SaveUpdateCategory with false for the
                // ID shown. The ID box stays disabled, so the key being updated cannot be typed
                // over.
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FirstLevelCOA","GridView1_OnSelectedIndexChanged"
                        });
            }
        }


        protected void grdCategory_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void grdCategory_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void grdCategory_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // The button is disabled at the start and re-enabled after the try/catch, so it is
            // enabled again in the response even when an exception was logged.
            btnAdd.Enabled = false;
            // These redirects sit outside the try, so the ThreadAbortException that
            // Response.Redirect raises to end the request is not caught and logged.
            if (Session[SessionManager.UserID] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }

            if (Session[SessionManager.UserRights] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            try
            {
                // Example: after row ID 5 is selected the mode is Edit, so this click checks
                // CanEdit and sends ("5", edited name, false). In Add mode it checks CanAdd and
                // sends true with the ID that GetMaxId supplied.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("FirstLevelCOA", Common.Permission.CanAdd))
                        {
                            if (BLL.BllCoaCategory.SaveUpdateCategory(txtCategoryID.Text,
                                    txtCategoryName.Text, true))
                            {
                                // After a successful add, the name is cleared, the ID box is
                                // refilled from GetMaxId and the grid is reloaded so the new row
                                // appears; the mode stays Add.
                                txtCategoryName.Text = string.Empty;

                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success,
                                    this);
                                txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_CoaCategory", "CategoryID");
                                grdCategory.DataSource = BLL.BllCoaCategory.LoadGridData();
                                grdCategory.DataBind();
                                ViewState["FormMode"] = AddMode;
                            }
                            else
                            {
                                // On failure the boxes and the mode are left unchanged, so the
                                // user can correct the entry and press again.
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error,
                                    this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation",
                                    Common.MessageType.Warning, this);
                        }
                        break;
                    case EditMode:
                        if (Common.CheckUserRights("FirstLevelCOA", Common.Permission.CanEdit))
                        {
                            if (BLL.BllCoaCategory.SaveUpdateCategory(txtCategoryID.Text,
                                    txtCategoryName.Text, false))
                            {
                                txtCategoryName.Text = string.Empty;

                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success,
                                    this);
                                txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_CoaCategory", "CategoryID");
                                grdCategory.DataSource = BLL.BllCoaCategory.LoadGridData();
                                grdCategory.DataBind();
                                // A successful update returns the form to Add mode and the label
                                // to Save, the same state that cancel leaves.
                                ViewState["FormMode"] = AddMode;
                                btnAdd.Text = "Save";
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error,
                                    this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation",
                                    Common.MessageType.Warning, this);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The fourth entry is the form mode, which records whether the failed attempt was
                // an add or an edit.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FirstLevelCOA",ViewState["FormMode"].ToString()
                        });
            }
            btnAdd.Enabled = true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel drops any selected row: it clears the name, reloads the ID and the grid, and
            // resets the mode and button label, so the next click inserts instead of updating.
            btnCancel.Enabled = false;
            try
            {
                txtCategoryName.Text = string.Empty;

                txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_CoaCategory", "CategoryID");
                grdCategory.DataSource = BLL.BllCoaCategory.LoadGridData();
                grdCategory.DataBind();
                txtCategoryID.Enabled = false;
                txtCategoryName.Focus();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FirstLevelCOA","btnCancel_Click"
                        });
            }
            btnCancel.Enabled = true;
        }
    }
}
