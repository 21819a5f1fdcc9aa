/*
 * Maintains designation records: a signed-in user with the "UserDesignation" permissions adds and
 * updates them through a form and deletes them from a grid. The form sends an ID, name, tier value
 * and department value to BllUserDesignation.SaveUpdateDesignation, with true in Add mode and
 * false in Edit mode. The mode is kept in ViewState["FormMode"]. The department list is filled
 * from table 0 of BllUser.LoadUserDetails, the grid from BllUserDesignation.LoadGridData and the
 * ID box from BllCommon.GetMaxId on M_Designations. Selecting a row loads it into the form and
 * switches to Edit; a successful save or a cancel rebinds the form and returns to Add.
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
    public class UserDesignation : System.Web.UI.Page
    {
        /// <summary>
        /// These are the values stored in ViewState["FormMode"]. The save handler's switch has no
        /// other case, so any other stored value saves nothing.
        /// </summary>
        const string AddMode = "Add";
        const string EditMode = "Edit";

        protected TextBox txtDesignationID;
        protected DropDownList txtDepartment;
        protected TextBox txtDesignationName;
        /// <summary>
        /// The tier list is read by value on save and set by value from grid cell 4. Its items are
        /// not filled by this code-behind.
        /// </summary>
        protected DropDownList txtTierID;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdDesignation;

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
                return;
            }
            // The rights check wraps the whole body. A session with a user ID but no rights entry
            // falls to the final else branch and goes to login with the same encoded return
            // address.
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("UserDesignation", Common.Permission.CanView)==true)
                    {
                        if (!IsPostBack)
                        {

                            // The column name is passed with square brackets, as [DesignationID].
                            // The result fills the disabled ID box and is the ID sent on the next
                            // insert.
                            txtDesignationID.Text = BllCommon.GetMaxId("M_Designations", "[DesignationID]");
                            // Table 0 of LoadUserDetails supplies the department list, with a
                            // blank first item so no department starts selected.
                            DataSet ds = BLL.BllUser.LoadUserDetails();
                            txtDepartment.DataSource = ds.Tables[0];
                            txtDepartment.DataTextField = "Name";
                            txtDepartment.DataValueField = "Code";
                            txtDepartment.DataBind();
                            txtDepartment.Items.Insert(0, string.Empty);
                            grdDesignation.DataSource = BLL.BllUserDesignation.LoadGridData();
                            grdDesignation.DataBind();
                            txtDesignationID.Enabled = false;
                            txtDesignationName.Focus();
                            ViewState["FormMode"] = AddMode;
                        }
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    // The filter lets the ThreadAbortException from the not-found redirect pass,
                    // so that redirect is not logged.
                    BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "UserDesignation", "PageLoad" });
                }
            }
            else
            {
                string _returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + _returnUrl);
            }
        }
        #endregion

        #region GridView Events

        #region GridView SelectedIndexChanged Event
        /// <summary>
        /// Copies the selected row into the form: cell 1 is the ID, cell 3 the name and cell 4 the
        /// tier value. If the tier list holds items but none with that value, setting SelectedValue
        /// throws. The catch then logs it, and the mode stays as it was.
        /// </summary>
        protected void grdDesignation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                 txtDesignationID.Text = grdDesignation.Rows[grdDesignation.SelectedIndex].Cells[1].Text;
                 txtDesignationName.Text = grdDesignation.Rows[grdDesignation.SelectedIndex].Cells[3].Text;
                 txtTierID.SelectedValue = grdDesignation.Rows[grdDesignation.SelectedIndex].Cells[4].Text;
                 txtDesignationID.Enabled = false;
                  
                      // The department list is rebound first, and then cell 2 is matched against
                      // it by Common.CheckWhiteSpaceCharacter.
                      DataSet ds = BLL.BllUser.LoadUserDetails();
                      txtDepartment.DataSource = ds.Tables[0];
                      txtDepartment.DataTextField = "Name";
                      txtDepartment.DataValueField = "Code";
                      txtDepartment.DataBind();
                      txtDepartment.Items.Insert(0, string.Empty);
                      Common.CheckWhiteSpaceCharacter(grdDesignation, 2, txtDepartment);
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, 
                    Session[SessionManager.UserID].ToString(), "UserDesignation", "GridView1_OnSelectedIndexChanged" });
            }
        }
        #endregion

        #region GridView RowCommand Event
        /// <summary>
        /// Acts only on the Delete command and only for a user with the delete right.
        /// CommandArgument is the row index: for example "2" reads Rows[2], and that row's cell 1
        /// text is the designation ID given to DeleteDesignation. The returned data becomes the
        /// grid's source.
        /// </summary>
        protected void grdDesignation_RowCommand(object sender, GridViewCommandEventArgs e )
        {
            try
            {
                
                    if (e.CommandName == "Delete")
                    {
                        if (Common.CheckUserRights("UserDesignation", Common.Permission.CanDelete)==true)
                        {
                            grdDesignation.DataSource = BLL.BllUserDesignation.DeleteDesignation(
                                grdDesignation.Rows[(Convert.ToInt16(e.CommandArgument))].Cells[1].Text);
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                            // RowDeleting binds the grid again: it shows the rows, none deleted.
                            grdDesignation.DataSource = BLL.BllUserDesignation.LoadGridData();
                        }
                    }
            }

            catch (Exception ex)
            {
                BllCommon.LogException(new string[]{ex.Message, Session[SessionManager.UserID].ToString(), "UserDesignation", "GridView1_OnRowCommand"});
            }

        }

        #endregion

        #region GridView RowDeleting Event
        protected void grdDesignation_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Rebound here, after RowCommand: Mono's GridView reads the deleted row by its index once RowCommand returns.
            grdDesignation.DataBind();
        }

        #endregion

        #region GridView RowPaging Event
        protected void grdDesignation_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }

        #endregion
        
        #endregion

        #region ButtonEvents
        #region Save Button Click Event
        /// <summary>
        /// Runs the same session checks as Page_Load, then the stored mode chooses an insert (true)
        /// or an update (false). The tier and department are sent as the lists' selected values.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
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

                            if (Common.CheckUserRights("UserDesignation", Common.Permission.CanAdd)==true)
                            {
                                if (BllUserDesignation.SaveUpdateDesignation(txtDesignationID.Text,
                                    txtDesignationName.Text, txtTierID.SelectedValue, txtDepartment.SelectedValue, true))
                                {
                                    txtDesignationName.Text = string.Empty;
                                    Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);

                                    // After a successful insert the ID box is refilled from
                                    // GetMaxId and the department list is rebound with its blank
                                    // item, which clears the old choice. The grid is reloaded,
                                    // while the tier list keeps its selection.
                                    txtDesignationID.Text = BllCommon.GetMaxId("M_Designations", "[DesignationID]");
                                    DataSet ds = BLL.BllUser.LoadUserDetails();
                                    txtDepartment.DataSource = ds.Tables[0];
                                    txtDepartment.DataTextField = "Name";
                                    txtDepartment.DataValueField = "Code";
                                    txtDepartment.DataBind();
                                    txtDepartment.Items.Insert(0, string.Empty);

                                    grdDesignation.DataSource = BLL.BllUserDesignation.LoadGridData();
                                    grdDesignation.DataBind();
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
                                Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                            }
                            break;
                        case EditMode:
                            if (Common.CheckUserRights("UserDesignation", Common.Permission.CanEdit)==true)
                            {
                                if (BllUserDesignation.SaveUpdateDesignation(txtDesignationID.Text,
                                    txtDesignationName.Text, txtTierID.SelectedValue, txtDepartment.SelectedValue, false))
                                {

                                    txtDesignationName.Text = string.Empty;
                                    Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);

                                    // An update ends the same way as an insert, back in Add mode
                                    // with the ID from GetMaxId, so the next save inserts.
                                    txtDesignationID.Text = BllCommon.GetMaxId("M_Designations", "[DesignationID]");
                                    DataSet ds = BLL.BllUser.LoadUserDetails();
                                    txtDepartment.DataSource = ds.Tables[0];
                                    txtDepartment.DataTextField = "Name";
                                    txtDepartment.DataValueField = "Code";
                                    txtDepartment.DataBind();
                                    txtDepartment.Items.Insert(0, string.Empty);
                                  
                                    grdDesignation.DataSource = BLL.BllUserDesignation.LoadGridData();
                                    grdDesignation.DataBind();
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
                BllCommon.LogException(new string[] {ex.Message, Session[SessionManager.UserID].ToString(), 
                    "UserDesignation", ViewState["FormMode"].ToString()});
            }
            btnAdd.Enabled = true;
        }
        #endregion

        #region "New Button Click Event"
        /// <summary>
        /// Resets to a blank Add form with the ID from GetMaxId and a rebound department list and
        /// grid. This handler runs no session or permission check.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                  txtDesignationName.Text = string.Empty;
                  txtDesignationID.Text = BllCommon.GetMaxId("M_Designations", "[DesignationID]");
                  DataSet ds = BLL.BllUser.LoadUserDetails();
                  txtDepartment.DataSource = ds.Tables[0];
                  txtDepartment.DataTextField = "Name";
                  txtDepartment.DataValueField = "Code";
                  txtDepartment.DataBind();
                  txtDepartment.Items.Insert(0, string.Empty);
                    grdDesignation.DataSource = BLL.BllUserDesignation.LoadGridData();
                    grdDesignation.DataBind();
                    txtDesignationID.Enabled = false;
                    txtDesignationName.Focus();
                    ViewState["FormMode"] = AddMode;
                  btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new string[] { ex.Message, Session[SessionManager.UserID].ToString(), "AddDesignation", "btnCancel_Click" });
            }
            btnCancel.Enabled = true;
        }

        #endregion

        #endregion

    }
}
