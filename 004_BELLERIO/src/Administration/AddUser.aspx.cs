/*
 * Manages user accounts: a signed-in user with the right permissions adds, updates and deletes
 * users through one form and a grid. Page_Load fills the user-category list, the designation list
 * and the grid from the three tables of BllUser.LoadUserDetails, and fills the country list
 * through BllCommon.BindCountry. ViewState["FormMode"] holds "Add" or "Edit". Selecting a grid row
 * copies its cells into the form, hides the password fields and switches to Edit. btnSignup_Click
 * builds an mdlUser through SetValues and calls BllUser.AddUser with true for an insert or false
 * for an update. A successful save or the cancel button clears the form and returns to Add mode.
 */
using System;
using System.Threading;
using System.Data;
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
    public class AddUser : System.Web.UI.Page
    {
        /// <summary>
        /// These are the values stored in ViewState["FormMode"]. SetValues also reads the mode to
        /// decide whether a password goes into the model.
        /// </summary>
        const string AddMode = "Add";
        const string EditMode = "Edit";

        /// <summary>
        /// Despite their txt prefix, txtUserCategory, txtDesignation and txtCountry are drop-down
        /// lists. SetValues reads their selected values.
        /// </summary>
        protected DropDownList txtUserCategory;
        protected DropDownList txtDesignation;
        protected TextBox txtUsername;
        protected TextBox txtFirstName;
        protected TextBox txtLastName;
        /// <summary>
        /// The password and confirmation labels and boxes are hidden together in Edit mode and
        /// shown again when the form returns to Add.
        /// </summary>
        protected HtmlGenericControl lblpassword;
        protected TextBox txtPassword;
        protected HtmlGenericControl lblConfirmpassword;
        protected TextBox txtConfirmPassword;
        protected TextBox txtEmail;
        protected TextBox txtMobile;
        protected DropDownList txtCountry;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdUsers;

        #region Page Load Event
        protected void Page_Load(object sender, EventArgs e)
        {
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
                if (Common.CheckUserRights("AddUser", Common.Permission.CanView)==true)
                {
                    // Binding happens on the first request only. On postbacks the lists and grid
                    // stay as the event handlers last set them.
                    if (!IsPostBack)
                    {
                        // One call returns three tables: table 0 fills the user-category list,
                        // table 2 the designation list and table 1 the grid. Each list gets a
                        // blank first item, so no real entry starts selected.
                        DataSet ds = BLL.BllUser.LoadUserDetails();
                        txtUserCategory.DataSource = ds.Tables[0];
                        txtUserCategory.DataTextField = "Name";
                        txtUserCategory.DataValueField = "Code";
                        txtUserCategory.DataBind();
                        txtUserCategory.Items.Insert(0, string.Empty);

                        txtDesignation.DataSource = ds.Tables[2];
                        txtDesignation.DataTextField = "Name";
                        txtDesignation.DataValueField = "Code";
                        txtDesignation.DataBind();
                        txtDesignation.Items.Insert(0, string.Empty);
                        grdUsers.DataSource = ds.Tables[1];
                        grdUsers.DataBind();
                        // BllCommon.BindCountry is given the list control itself and fills it.
                        BllCommon.BindCountry(txtCountry);
                        ViewState["FormMode"] = AddMode;
                        txtUsername.Focus();
                    }
                }
                else
                {
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // The filter lets the ThreadAbortException from the not-found redirect pass, so
                // that redirect is not logged.
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddUser", "PageLoad" });
            }
        }
        #endregion

        #region "Save Button Click Event"
        /// <summary>
        /// The form mode picks insert or update, and in both cases the model comes from SetValues.
        /// A blank category or designation makes SetValues throw. The exception lands in this
        /// handler's catch, which logs it and shows no message.
        /// </summary>
        protected void btnSignup_Click(object sender, System.EventArgs e)
        {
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
               
                    switch (ViewState["FormMode"].ToString())
                    {
                        case AddMode:
               
                        if (Common.CheckUserRights("AddUser", Common.Permission.CanAdd)==true)
                        {
                            // true marks an insert. The grid is then rebound from table 1 of
                            // LoadUserDetails so the new user appears.
                            if (BllUser.AddUser(SetValues(),true))
                            {
                                ClearForm();
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                DataSet ds = BLL.BllUser.LoadUserDetails();
                                grdUsers.DataSource = ds.Tables[1];
                                grdUsers.DataBind();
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
 
                        if (Common.CheckUserRights("AddUser", Common.Permission.CanEdit)==true)
                        {
                            // false marks an update. SetValues does not assign Password in Edit
                            // mode, so this model carries no new password.
                            if (BllUser.AddUser(SetValues(), false))
                            {
 
                                    ClearForm();
                                    Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                    DataSet ds = BLL.BllUser.LoadUserDetails();
                                    grdUsers.DataSource = ds.Tables[1];
                                    grdUsers.DataBind();
                                    // Back in Add mode a password is asked for again, so the
                                    // hidden password boxes and labels are shown.
                                    txtPassword.Visible = true;
                                    txtConfirmPassword.Visible = true;
                                    lblpassword.Visible = true;
                                    lblConfirmpassword.Visible = true;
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
                }
            }
            catch (Exception ex)
            {
                // The mode string, "Add" or "Edit", names the failing step in the log entry.
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), 
                    "AddUser",  ViewState["FormMode"].ToString()});
            }
            btnAdd.Enabled = true;
        }
        #endregion
        #region Functions
        /// <summary>
        /// Binds table 2 of BllPOS.LoadGridData to the users grid. Any failure is logged instead of
        /// thrown.
        /// </summary>
        private void LoadGridData()
        {
            try
            {
                grdUsers.DataSource = BllPOS.LoadGridData().Tables[2];
                grdUsers.DataBind();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddUser", "LoadGridData" });
            }
        }

        /// <summary>
        /// Empties the text boxes and resets the lists. The country list is reset by an empty
        /// value; the category and designation lists are reset by index -1, which removes their
        /// selection.
        /// </summary>
        private void ClearForm()
        {
            txtUsername.Text = string.Empty;
            txtPassword.Text = string.Empty;
            txtMobile.Text = string.Empty;
            txtEmail.Text = string.Empty;
            txtLastName.Text = string.Empty;
            txtFirstName.Text = string.Empty;
            txtCountry.Text = string.Empty;
            txtUserCategory.SelectedIndex = -1;
            txtDesignation.SelectedIndex = -1;
        }
        /// <summary>
        /// Copies the form into a new mdlUser. The password is encrypted with Common.Encrypt and
        /// set only in Add mode, and AddUser takes the signed-in user's ID from session. Both IDs
        /// go through Convert.ToInt16, so a blank selection "" throws FormatException and a value
        /// such as "40000" exceeds 32767 and throws OverflowException. Either exception is logged
        /// and rethrown.
        /// </summary>
        private mdlUser SetValues()
        {
            mdlUser objMdlUser = new mdlUser();
            try
            {
                objMdlUser.Username = txtUsername.Text;
                if (ViewState["FormMode"].ToString() == AddMode)
                {
                    objMdlUser.Password = Common.Encrypt(txtPassword.Text);
                }

                objMdlUser.Mobile = txtMobile.Text;
                objMdlUser.Email = txtEmail.Text;
                objMdlUser.LastName = txtLastName.Text;
                objMdlUser.FirstName = txtFirstName.Text;
                objMdlUser.Country = txtCountry.Text;
                objMdlUser.AddUser = Session["UserID"].ToString();
                
                 objMdlUser.UserCategoryID = Convert.ToInt16(txtUserCategory.SelectedValue);
                 objMdlUser.DesignationID = Convert.ToInt16(txtDesignation.SelectedValue);
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddUser", "SetValues" });
                // A user without a category or designation is not saved.
                throw;
            }
            return objMdlUser;
        }

        #endregion
        #region GV Events
        /// <summary>
        /// Fills the form from the selected row. Cells 2, 3, 4, 5 and 7 give the username, first
        /// name, last name, email and mobile. Cells 8, 6 and 9 are matched against the country,
        /// category and designation lists by Common.CheckWhiteSpaceCharacter.
        /// </summary>
        protected void grdUsers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {

                // Cell text is HTML: decoded, and an empty cell's "&nbsp;" read as empty.
                txtUsername.Text = HttpUtility.HtmlDecode(grdUsers.Rows[grdUsers.SelectedIndex].Cells[2].Text);
                txtFirstName.Text = HttpUtility.HtmlDecode(grdUsers.Rows[grdUsers.SelectedIndex].Cells[3].Text.Replace("&nbsp;", ""));
                txtLastName.Text = HttpUtility.HtmlDecode(grdUsers.Rows[grdUsers.SelectedIndex].Cells[4].Text.Replace("&nbsp;", ""));
                // The country and category lists are emptied and rebound, so the row's values are
                // matched against newly bound items.
                txtCountry.Items.Clear();
                txtUserCategory.Items.Clear();
                BllCommon.BindCountry(txtCountry);
                Common.CheckWhiteSpaceCharacter(grdUsers, 8, txtCountry);
                DataSet ds = BLL.BllUser.LoadUserDetails();
                txtUserCategory.DataSource = ds.Tables[0];
                txtUserCategory.DataTextField = "Name";
                txtUserCategory.DataValueField = "Code";
                txtUserCategory.DataBind();
                txtUserCategory.Items.Insert(0, string.Empty);

                txtDesignation.DataSource = ds.Tables[2];
                txtDesignation.DataTextField = "Name";
                txtDesignation.DataValueField = "Code";
                txtDesignation.DataBind();
                txtDesignation.Items.Insert(0, string.Empty);
                Common.CheckWhiteSpaceCharacter(grdUsers, 6, txtUserCategory);
                // The designation list depends on the category. BindDesignation gets the category
                // just taken from cell 6, so it must run after that match and before cell 9 is
                // matched.
                BllCommon.BindDesignation(txtDesignation, txtUserCategory.SelectedValue);
                Common.CheckWhiteSpaceCharacter(grdUsers, 9, txtDesignation);

                txtEmail.Text = HttpUtility.HtmlDecode(grdUsers.Rows[grdUsers.SelectedIndex].Cells[5].Text.Replace("&nbsp;", ""));
                txtMobile.Text = HttpUtility.HtmlDecode(grdUsers.Rows[grdUsers.SelectedIndex].Cells[7].Text.Replace("&nbsp;", ""));
                // Edit mode sends no password, so the password boxes and labels stay hidden until
                // the form returns to Add.
                txtPassword.Visible = false;
                txtConfirmPassword.Visible = false;
                lblpassword.Visible = false;
                lblConfirmpassword.Visible = false;
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";

            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] {ex.Message,Session[SessionManager.UserID].ToString(), 
                    "AddUsers","grdUsers_OnSelectedIndexChanged"});
            }
        }

        /// <summary>
        /// Acts only on the Delete command and only for a user with the delete right.
        /// CommandArgument is the row index: for example "3" reads Rows[3], and its decoded cell 2
        /// is the username passed to BllUser.DeleteUser. The returned data becomes the grid's
        /// source.
        /// </summary>
        protected void grdUsers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Delete")
                {
                    if (Common.CheckUserRights("AddUser", Common.Permission.CanDelete) == true)
                    {
                        grdUsers.DataSource = BllUser.DeleteUser(HttpUtility.HtmlDecode(grdUsers.Rows[(Convert.ToInt16(e.CommandArgument))].Cells[2].Text));
                    }
                    else
                    {
                        Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                        // RowDeleting binds the grid again: it shows the rows, none deleted.
                        grdUsers.DataSource = BLL.BllUser.LoadUserDetails().Tables[1];
                    }
                }
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "GridView1_OnRowCommand" });
            }
        }
        protected void grdUsers_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Rebound here, after RowCommand: Mono's GridView reads the deleted row by its index once RowCommand returns.
            grdUsers.DataBind();
        }
        protected void grdUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }

        #endregion
        /// <summary>
        /// Resets to a blank Add form. It clears the fields, rebinds both lists and the grid from
        /// one LoadUserDetails call, refills the country list and shows the password fields again.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                ClearForm();
                DataSet ds = BLL.BllUser.LoadUserDetails();
                txtUserCategory.DataSource = ds.Tables[0];
                txtUserCategory.DataTextField = "Name";
                txtUserCategory.DataValueField = "Code";
                txtUserCategory.DataBind();
                txtUserCategory.Items.Insert(0, string.Empty);

                txtDesignation.DataSource = ds.Tables[2];
                txtDesignation.DataTextField = "Name";
                txtDesignation.DataValueField = "Code";
                txtDesignation.DataBind();
                txtDesignation.Items.Insert(0, string.Empty);
                grdUsers.DataSource = ds.Tables[1];
                grdUsers.DataBind();
                BllCommon.BindCountry(txtCountry);
                ViewState["FormMode"] = AddMode;
                txtUsername.Focus();
                btnAdd.Text = "Save";
                txtPassword.Visible = true;
                txtConfirmPassword.Visible = true;
                lblpassword.Visible = true;
                lblConfirmpassword.Visible = true;
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddUser", "btnCancel_Click" });
            }
            btnCancel.Enabled = true;
        }
        /// <summary>
        /// Refills txtDesignation through BllCommon.BindDesignation for the value now selected in
        /// txtUserCategory, so the designation choices follow the chosen category. Errors are
        /// logged.
        /// </summary>
        protected void txtDepartment_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                BllCommon.BindDesignation(txtDesignation, txtUserCategory.SelectedValue);
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), 
                    "WareHouse", "txtWHCountry_OnSelectedIndexChanged" });
            }

        }
    }
}
