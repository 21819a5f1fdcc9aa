/*
 * Edits the per-module rights of one user. On first load a dropdown is filled with users, with a
 * blank first item. Choosing a user loads that user's rights table, binds it to the grid and keeps
 * it in ViewState["DtUserSecurity"]. That stored copy is what row edits, paging and saving all
 * work on. Row commands put a row into edit mode, copy its five checkboxes back into the table, or
 * cancel. Nothing is written to the database until btnAdd_Click sends the whole table, the chosen
 * user's code and the current user's ID to BllUser.SaveUserRights.
 */
namespace BELLERIO.Administration
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using MDL;
    using BLL;
    using BELLERIO.AppSettings;

    public class UserSecurity : System.Web.UI.Page
    {
        #region Member Variables
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        /// <summary>
        /// A new Page instance serves each request, so this field starts empty every time. The
        /// rights table survives postbacks only through ViewState.
        /// </summary>
        private DataTable dt = new DataTable();
        #endregion

        #region Controls
        /// <summary>
        /// Dropdown of users; its SelectedValue is the user code passed to the BLL calls.
        /// </summary>
        protected DropDownList txtUser;
        protected GridView grdUserRights;
        protected Button btnAdd;
        #endregion

        #region Page Events
        /// <summary>
        /// Without a user ID the request is redirected to login, and a session with a user ID but
        /// no rights is redirected by the final else. The when filter on the catch keeps the
        /// ThreadAbortException from the not-found redirect out of the log.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string path = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + path);
            }
            else if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    
                    if (Common.CheckUserRights("UserSecurity", Common.Permission.CanView))
                    {
                        //populate UI controls only at initial page load
                        if (!IsPostBack)
                        {
                            // With an empty argument, table 0 of the result supplies the user
                            // list, with Name shown and Code as value. The blank item inserted at
                            // index 0 starts out selected, so picking any user raises
                            // SelectedIndexChanged.
                            DataSet ds = BLL.BllUser.LoadUserRightsData("");
                            this.txtUser.DataSource = ds.Tables[0];
                            this.txtUser.DataTextField = "Name";
                            this.txtUser.DataValueField = "Code";
                            this.txtUser.DataBind();
                            this.txtUser.Items.Insert(0,string.Empty);
                        }
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    List<string> Parameter = new List<string>();
                    Parameter.Add(ex.Message);
                    Parameter.Add(Session[SessionManager.UserID].ToString());
                    Parameter.Add("UserSecurity");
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
        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the grid's three custom row commands, and each rebinds from the table in
        /// ViewState. The clicked row is found through the LinkButton's NamingContainer, which is
        /// the GridViewRow holding it.
        /// </summary>
        protected void GridView1_RowCommand(Object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            bool isView, isAdd, isEdit, isRemove, isStatus;
            string str;
            int rowIndex;

            str = e.CommandName;
            try
            {
                switch (str)
                {
                    case "UpdateRow":
                        rowIndex = ((GridViewRow)((LinkButton)e.CommandSource).NamingContainer).RowIndex;
                        string strModuleName = this.grdUserRights.Rows[rowIndex].Cells[1].Text.Trim();
                        // In the row being edited, each rights cell holds a CheckBox as its first
                        // control. Grid columns 2 to 6 map to table columns 2 to 6 in the same
                        // order: view, add, edit, remove, status.
                        isView = ((CheckBox)this.grdUserRights.Rows[rowIndex].Cells[2].Controls[0]).Checked;
                        isAdd = ((CheckBox)this.grdUserRights.Rows[rowIndex].Cells[3].Controls[0]).Checked;
                        isEdit = ((CheckBox)this.grdUserRights.Rows[rowIndex].Cells[4].Controls[0]).Checked;
                        isRemove = ((CheckBox)this.grdUserRights.Rows[rowIndex].Cells[5].Controls[0]).Checked;
                        isStatus = ((CheckBox)this.grdUserRights.Rows[rowIndex].Cells[6].Controls[0]).Checked;
                        
                        DataTable dtSecurity = (DataTable)this.ViewState["DtUserSecurity"];
                        DataRow dr;
                        // The grid's row index counts from the top of its page; the table's from its first row.
                        dr = dtSecurity.Rows[this.grdUserRights.PageIndex * this.grdUserRights.PageSize + rowIndex];
                        // Worked example for the row found above: with PageSize 10 and PageIndex
                        // 2, grid row 3 is table row 23. The table is the object held in
                        // ViewState, so these writes persist to the next postback.
                        dr[2] = isView;
                        dr[3] = isAdd;
                        dr[4] = isEdit;
                        dr[5] = isRemove;
                        dr[6] = isStatus;
                        // AcceptChanges only marks the edits as committed inside the DataTable; it
                        // does not touch the database.
                        dtSecurity.AcceptChanges();
                        //load data
                        this.grdUserRights.EditIndex = -1;
                        this.grdUserRights.DataSource = (DataTable)this.ViewState["DtUserSecurity"];
                        this.grdUserRights.DataBind();
                        break;

                    case "EditRow":
                        rowIndex = ((GridViewRow)((LinkButton)e.CommandSource).NamingContainer).RowIndex;
                        // EditIndex is a row index within the current page, which is exactly what
                        // RowIndex gives.
                        this.grdUserRights.EditIndex = rowIndex;
                        this.grdUserRights.DataSource = (DataTable)this.ViewState["DtUserSecurity"];
                        this.grdUserRights.DataBind();
                        break;

                    case "CancelRow":
                        this.grdUserRights.EditIndex = -1;
                        this.grdUserRights.DataSource = (DataTable)this.ViewState["DtUserSecurity"];
                        this.grdUserRights.DataBind();
                        break;
                }
			}
			catch(Exception ex)
			{
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserSecurity");
                Parameter.Add("GridView1_RowCommand");
                BLL.BllCommon.LogException(Parameter);
			}
        }

        protected void GridView1_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
        }
        
        /// <summary>
        /// Paging rebinds from the ViewState table, so rights already applied with UpdateRow stay
        /// visible when moving between pages.
        /// </summary>
        protected void GridView1_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            this.grdUserRights.DataSource = (DataTable)this.ViewState["DtUserSecurity"];
            this.grdUserRights.PageIndex = e.NewPageIndex;
            this.grdUserRights.DataBind();
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Saving needs the CanAdd right on UserSecurity. The table passed is the ViewState copy
        /// with every applied row edit, so a row left in edit mode without UpdateRow is saved with
        /// its earlier values.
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
                if (Common.CheckUserRights("UserSecurity", Common.Permission.CanAdd))
                {
                    if (BLL.BllUser.SaveUserRights((DataTable)ViewState["DtUserSecurity"], txtUser.SelectedValue, Session[SessionManager.UserID].ToString()) == true)
                    {
                        Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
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
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserSecurity");
                Parameter.Add("btnAdd_Click");
                BLL.BllCommon.LogException(Parameter);
            }
            this.btnAdd.Enabled = true;
        }
        #endregion

        #region Form Methods
        /// <summary>
        /// Table 1 of LoadUserRightsData holds the chosen user's rights. It is bound and then
        /// stored in ViewState so later postbacks can rebind, page and edit it without reloading.
        /// Choosing another user replaces the stored table, which drops any unsaved edits.
        /// </summary>
        protected void txtUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DataSet ds = BLL.BllUser.LoadUserRightsData(txtUser.SelectedValue);
                this.grdUserRights.DataSource = ds.Tables[1];
                this.grdUserRights.DataBind();
                dt = (DataTable)grdUserRights.DataSource;
                this.ViewState["DtUserSecurity"] = dt;
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("UserSecurity");
                Parameter.Add("txtUser_SelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        protected void lblCancel_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
