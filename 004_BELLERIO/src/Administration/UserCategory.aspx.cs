/*
 * Manages user categories on a single form. The category ID comes from BllCommon.GetMaxId and its
 * box stays disabled, so only the name is typed. Page_Load checks the session and view rights, and
 * on first load fills the next ID, binds the grid and sets ViewState["FormMode"] to Add. Picking a
 * grid row loads its ID and name and switches to Edit. btnAdd_Click then calls
 * BllUser.AddUserCategory with a flag for insert or update, and after either success, like Cancel,
 * it refreshes the ID and grid and returns to Add. Deletes run through RowCommand and then
 * RowDeleting.
 */
namespace BELLERIO.Administration
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using MDL;
    using BLL;
    using BELLERIO.AppSettings;

    public class UserCategory : System.Web.UI.Page
    {
        #region Member Variables
        /// <summary>
        /// Form modes stored in ViewState["FormMode"] and switched on by btnAdd_Click.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        #endregion

        #region Controls
        protected TextBox txtCategoryID;
        protected TextBox txtCategoryName;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdCategory;
        #endregion

        #region Page Events
        /// <summary>
        /// Response.Redirect(url) ends the request by throwing ThreadAbortException, so a missing
        /// user ID stops here. A session that has a user ID but no rights is sent to login by the
        /// final else.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string path = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + path);
            }
            
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("UserCategory", Common.Permission.CanView))
                    {
                        //populate UI controls only at initial page load
                        if (!IsPostBack)
                        {
                            // The next category ID is what BllCommon.GetMaxId returns for the
                            // CategoryID column of M_UserCategory. Because the ID box is disabled,
                            // this value is what gets saved with the new name.
                            this.txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_UserCategory", "[CategoryID]");
                            grdCategory.DataSource = BLL.BllUser.LoadGridData();
                            grdCategory.DataBind();
                            txtCategoryID.Enabled = false;
                            this.txtCategoryName.Focus();
                            this.ViewState["FormMode"] = AddMode;
                        }
                    }
                    else
                    {
                        // This redirect is inside the try; the when filter on the catch lets its
                        // ThreadAbortException pass instead of logging it.
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    List<string> Parameter = new List<string>();
                    Parameter.Add(ex.Message);
                    Parameter.Add(Session[SessionManager.UserID].ToString());
                    Parameter.Add("UserCategory");
                    Parameter.Add("PageLoad");
                    BLL.BllCommon.LogException(Parameter);
                }
            }
            else
            {
                string path = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + path);
            }
        }
        #endregion

        #region Grid Events
        /// <summary>
        /// Loads the selected row's ID (column 1) and name (column 2) into the form and switches to
        /// Edit. The ID box stays disabled, so the update targets the selected category.
        /// </summary>
        protected void grdCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                //fill the form - get selected row's data
                this.txtCategoryID.Text = grdCategory.Rows[grdCategory.SelectedIndex].Cells[1].Text;
                this.txtCategoryName.Text = grdCategory.Rows[grdCategory.SelectedIndex].Cells[2].Text;
                this.txtCategoryID.Enabled = false;

                this.ViewState["FormMode"] = EditMode;
                this.btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserCategory");
                Parameter.Add("GridView1_OnSelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        /// <summary>
        /// For Delete, RowCommand runs before RowDeleting, so this handler only sets the data
        /// source and RowDeleting binds it. CommandArgument is used as the row's index within the
        /// current page, to read the category ID from column 1.
        /// </summary>
        protected void grdCategory_RowCommand(Object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {            
            try
            {
                if (e.CommandName == "Delete")
                {
                    if (Common.CheckUserRights("UserCategory", Common.Permission.CanDelete))
                    {
                        // DeleteCategory's return value becomes the grid's new contents once
                        // RowDeleting binds.
                        grdCategory.DataSource = BLL.BllUser.DeleteCategory(grdCategory.Rows[Convert.ToInt16(e.CommandArgument)].Cells[1].Text);
                    }
                    else
                    {
                        Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                        // RowDeleting binds the grid again: it shows the rows, none deleted.
                        grdCategory.DataSource = BLL.BllUser.LoadGridData();
                    }
                }
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserCategory");
                Parameter.Add("GridView1_OnRowCommand");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        protected void grdCategory_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            // Rebound here, after RowCommand: Mono's GridView reads the deleted row by its index once RowCommand returns.
            grdCategory.DataBind();
        }

        protected void grdCategory_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Inserts or updates through the same BllUser.AddUserCategory: the third argument is true
        /// in Add mode and false in Edit mode, and each branch needs its own right (CanAdd or
        /// CanEdit). The button is disabled while the handler runs and enabled again at its end.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            this.btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                string path = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + path);
            }

            else if (Session[SessionManager.UserRights] == null)
            {
                string path = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + path);
            }
            try
            {
                switch (this.ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("UserCategory", Common.Permission.CanAdd))
                        {
                            if (BLL.BllUser.AddUserCategory(txtCategoryID.Text, txtCategoryName.Text, true) == true)
                            {
                                this.txtCategoryName.Text = string.Empty;
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                // The ID box is refilled from GetMaxId so the form is ready for
                                // another new category.
                                this.txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_UserCategory", "[CategoryID]");
                                grdCategory.DataSource = BLL.BllUser.LoadGridData();
                                grdCategory.DataBind();
                                this.ViewState["FormMode"] = AddMode;
                                this.btnAdd.Text = "Save";                            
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
                        if (Common.CheckUserRights("UserCategory",Common.Permission.CanEdit))
                        {
                            if (BLL.BllUser.AddUserCategory(txtCategoryID.Text, txtCategoryName.Text, false) == true)
                            {
                               
                                this.txtCategoryName.Text = string.Empty;
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                // An update also returns the form to Add with a freshly fetched
                                // ID, so the next Save inserts rather than updates.
                                this.txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_UserCategory", "[CategoryID]");
                                grdCategory.DataSource = BLL.BllUser.LoadGridData();
                                grdCategory.DataBind();
                                this.ViewState["FormMode"] = AddMode;
                                this.btnAdd.Text = "Save";     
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
                // The fourth log entry is the form mode, which shows whether the insert or the
                // update failed.
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserCategory");
                Parameter.Add(this.ViewState["FormMode"].ToString());
                BLL.BllCommon.LogException(Parameter);
            }
            this.btnAdd.Enabled = true;
        }

        /// <summary>
        /// Resets the form to Add mode: clears the name, refills the ID, rebinds the grid and puts
        /// the button text back to Save. The Cancel button is disabled during the handler and
        /// enabled again afterwards.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.btnCancel.Enabled = false;
            try
            {
                this.txtCategoryName.Text = string.Empty;
                this.txtCategoryID.Text = BLL.BllCommon.GetMaxId("M_UserCategory", "[CategoryID]");
                grdCategory.DataSource = BLL.BllUser.LoadGridData();
                grdCategory.DataBind();
                txtCategoryID.Enabled = false;
                this.txtCategoryName.Focus();
                this.ViewState["FormMode"] = AddMode;
                this.btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("AddCategory");
                Parameter.Add("btnCancel_Click");
                BLL.BllCommon.LogException(Parameter);
            }
            this.btnCancel.Enabled = true;
        }
        #endregion

        #region Form Methods
        #endregion
    }
}
