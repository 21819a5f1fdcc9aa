/*
 * Lists records from BllFourthLevelCOA in a grid and lets a signed-in user add or edit them; each
 * record has an ID, a name and a category picked from a drop-down list. Page_Load redirects
 * requests that lack a session user or rights and checks view permission. On the first load it
 * takes one DataSet: the first table feeds the grid and the second fills the category list.
 * ViewState["FormMode"] holds Add or Edit. Selecting a grid row loads its values and switches to
 * Edit, and btnAdd_Click reads the mode to choose the permission and the insert or update flag.
 * Errors in each handler are logged rather than shown.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BELLERIO.Accounts
{
    public class FourthLevelCOA : System.Web.UI.Page
    {
        /// <summary>
        /// These values are stored in ViewState["FormMode"] to carry the mode between postbacks; a
        /// stored value that matches neither reaches the default case, and the click saves nothing.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";

        protected TextBox txtFourthLeveCOAID;
        protected TextBox txtFourthLeveCOAName;
        protected DropDownList txtCOACategory;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdFourthLevelCOA;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session checks sit outside the try, so the ThreadAbortException that
            // Response.Redirect raises to end the request is never logged; the filter on the catch
            // below does the same for the permission redirect.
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
                // The rights check runs on postbacks as well, because the IsPostBack return comes
                // after it.
                if (Common.CheckUserRights("FourthLevelCOA", Common.Permission.CanView))
                {
                    if (IsPostBack)
                        return;

                    // GetMaxId supplies the text shown in the disabled ID box, and the next add
                    // sends that text as the record's ID.
                    txtFourthLeveCOAID.Text = BLL.BllCommon.GetMaxId("M_FourthLevelCOA", "FourthLevelCOAID");

                    // One call feeds both controls: table 0 is bound to the grid, and table 1,
                    // read through its Name and ID columns, is bound to the category list.
                    var ds = BLL.BllFourthLevelCOA.LoadGridData();
                    grdFourthLevelCOA.DataSource = ds.Tables[0];
                    grdFourthLevelCOA.DataBind();

                    txtCOACategory.DataSource = ds.Tables[1];
                    txtCOACategory.DataTextField = "Name";
                    txtCOACategory.DataValueField = "ID";
                    txtCOACategory.DataBind();
                    // The inserted blank item has empty text and value, so while nothing is chosen
                    // SelectedValue is an empty string, and that is what a save passes as the
                    // category.
                    txtCOACategory.Items.Insert(0, string.Empty);

                    // The browser does not post a disabled box, so the ID keeps its Text through
                    // view state and the user cannot change it.
                    txtFourthLeveCOAID.Enabled = false;
                    txtFourthLeveCOAName.Focus();
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // The session user ID is known to be non-null here because of the checks above.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FourthLevelCOA","PageLoad"
                        });
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // The button is disabled while the handler runs and re-enabled after the try/catch, so
            // a logged exception still leaves the button usable.
            btnAdd.Enabled = false;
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
                // Example: picking a grid row sets the mode to Edit, so pressing the button checks
                // CanEdit and calls SaveUpdateFourthLevelCOA with the row's ID, the edited name,
                // the selected category value and false.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("FourthLevelCOA", Common.Permission.CanAdd))
                        {
                            // True inserts and false updates.
                            if (BLL.BllFourthLevelCOA.SaveUpdateFourthLevelCOA(txtFourthLeveCOAID.Text,
                                    txtFourthLeveCOAName.Text, txtCOACategory.SelectedValue, true))
                            {
                                txtFourthLeveCOAName.Text = string.Empty;
                                // Setting SelectedIndex to -1 clears the selection, so the blank
                                // first item shows again.
                                txtCOACategory.SelectedIndex = -1;
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success,
                                    this);
                                txtFourthLeveCOAID.Text = BLL.BllCommon.GetMaxId("M_FourthLevelCOA", "FourthLevelCOAID");
                                // With no DataMember set, binding the whole DataSet uses its first
                                // table, the same table Page_Load binds explicitly. The category
                                // list is not rebound and keeps its items through view state.
                                grdFourthLevelCOA.DataSource = BLL.BllFourthLevelCOA.LoadGridData();
                                grdFourthLevelCOA.DataBind();
                                ViewState["FormMode"] = AddMode;
                            }
                            else
                            {
                                // On failure the inputs and the mode are left as they were, so the
                                // user can retry.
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
                        if (Common.CheckUserRights("FourthLevelCOA", Common.Permission.CanEdit))
                        {
                            if (BLL.BllFourthLevelCOA.SaveUpdateFourthLevelCOA(txtFourthLeveCOAID.Text,
                                txtFourthLeveCOAName.Text,
                                txtCOACategory.SelectedValue, false))
                            {
                                txtFourthLeveCOAName.Text = string.Empty;
                                txtCOACategory.SelectedIndex = -1;
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success,
                                    this);
                                txtFourthLeveCOAID.Text = BLL.BllCommon.GetMaxId("M_FourthLevelCOA", "FourthLevelCOAID");
                                grdFourthLevelCOA.DataSource = BLL.BllFourthLevelCOA.LoadGridData();
                                grdFourthLevelCOA.DataBind();
                                // After a successful update the form returns to Add mode and the
                                // label to Save, matching the state that cancel sets.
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
                // The last entry is the current mode, so the log shows whether an add or an edit
                // failed.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FourthLevelCOA",ViewState["FormMode"].ToString()
                        });
            }
            btnAdd.Enabled = true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel drops any selected row: the name and category are cleared, the ID and
                // grid are reloaded, and the form is back in Add mode, so the next click inserts.
                txtFourthLeveCOAName.Text = string.Empty;
                txtCOACategory.SelectedIndex = -1;

                txtFourthLeveCOAID.Text = BLL.BllCommon.GetMaxId("M_FourthLevelCOA", "FourthLevelCOAID");
                grdFourthLevelCOA.DataSource = BLL.BllFourthLevelCOA.LoadGridData();
                grdFourthLevelCOA.DataBind();
                txtFourthLeveCOAID.Enabled = false;
                txtFourthLeveCOAName.Focus();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FourthLevelCOA","btnCancel_Click"
                        });
            }
        }

        protected void grdFourthLevelCOA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Values are read by cell position: cell 1 holds the ID, cell 2 the name and cell
                // 3 the category's display text, so these indexes must stay in step with the
                // grid's column order. The text cells are HTML-decoded, so "Rent &amp; Rates"
                // becomes "Rent & Rates" before it is used.
                this.txtFourthLeveCOAID.Text = grdFourthLevelCOA.Rows[grdFourthLevelCOA.SelectedIndex].Cells[1].Text;
                txtFourthLeveCOAName.Text = Server.HtmlDecode(grdFourthLevelCOA.Rows[grdFourthLevelCOA.SelectedIndex].Cells[2].Text);

                // The list is rebuilt from table 1 before an item is selected; rebinding replaces
                // the old items, which drops any earlier selection, so only one item ends up
                // selected.
                var ds = BLL.BllFourthLevelCOA.LoadGridData();
                txtCOACategory.DataSource = ds.Tables[1];
                txtCOACategory.DataTextField = "Name";
                txtCOACategory.DataValueField = "ID";
                txtCOACategory.DataBind();
                txtCOACategory.Items.Insert(0, string.Empty);
                // The category is matched by its display text, not its ID. If no item has that
                // text, FindByText returns null and this line throws. The catch then logs the
                // error, and because the mode lines come later, the form stays in its earlier mode
                // while the ID and name boxes already hold the row's values.
                txtCOACategory.Items.FindByText(Server.HtmlDecode(grdFourthLevelCOA.Rows[grdFourthLevelCOA.SelectedIndex].Cells[3].Text)).Selected = true;

                txtFourthLeveCOAID.Enabled = false;
                // Edit mode makes the next btnAdd_Click pass false, which updates the record whose
                // ID is in the disabled box.
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"FourthLevelCOA","GridView1_OnSelectedIndexChanged"
                        });
            }
        }

        protected void grdFourthLevelCOA_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void grdFourthLevelCOA_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void grdFourthLevelCOA_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }
    }
}
