/*
 * Maintains chart-of-accounts records on one page: a form adds a new account or edits one picked
 * from the grid. The form has four cascading dropdowns (category, sub-category, third and fourth
 * level), and each list is bound from the value chosen in the level above. Page_Load checks the
 * session and view rights, and on first load binds the grid and the category list and sets
 * ViewState["FormMode"] to Add. Selecting a grid row fills the form, locks the ID box and switches
 * the mode to Edit. btnAdd_Click reads that mode to choose between an insert and an update, and
 * both it and Cancel return the form to Add. Most handlers wrap their work in try/catch and log
 * failures through BllCommon.LogException instead of rethrowing.
 */
namespace BELLERIO.Accounts
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using MDL;
    using BLL;
    using BELLERIO.AppSettings;

    public class COA : System.Web.UI.Page
    {
        #region Member Variables
        /// <summary>
        /// Values kept in ViewState["FormMode"]. btnAdd_Click switches on them, and SetValues
        /// copies the current one into mdlCOA.Operation.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        #endregion

        #region Controls
        protected UpdatePanel upanel;
        protected TextBox txtCOAID;
        protected TextBox txtCOAName;
        protected TextBox txtCOAOpening;
        /// <summary>
        /// Despite the txt prefix these are dropdowns. The four COA level lists cascade, and each
        /// is bound from the SelectedValue of the list above it.
        /// </summary>
        protected DropDownList txtCreditDebit;
        protected DropDownList txtCoaCategory;
        protected DropDownList txtCoaSubCategory;
        protected DropDownList txtThirdLevelCOA;
        protected DropDownList txtFourthLevelCOA;
        protected TextBox txtRemarks;
        protected Button btnAdd;
        protected Button btnCancel;
        protected GridView GridView1;
        protected HiddenField hidTAB;
        #endregion

        #region Page Events
        /// <summary>
        /// Response.Redirect(url) ends the request by throwing ThreadAbortException. So when the
        /// session has no user ID, or has one but no rights, the method stops at the login
        /// redirect, and the rights check below only sees sessions holding both.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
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
            if (Session[SessionManager.UserRights] != null)
            {
                // Without view rights on the COA module the user is redirected to the not-found
                // URL. That redirect sits outside the try, so its ThreadAbortException never
                // reaches the catch.
                if (Common.CheckUserRights("COA", Common.Permission.CanView))
                {
                    try
                    {
                        //populate UI controls only at initial page load
                        if (!IsPostBack)
                        {

                            // The grid and the category list are bound only on the first request;
                            // on postbacks they are restored from ViewState. FormMode is set here
                            // so btnAdd_Click finds a mode on its first postback.
                            DataSet ds = BLL.bllCOA.LoadCOA();
                            GridView1.DataSource = ds.Tables[0];
                            GridView1.DataBind();

                            BLL.BllCommon.BindCOACategory(txtCoaCategory);
                            this.ViewState["FormMode"] = AddMode;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each log entry is four strings in this order: exception message, user
                        // ID, page name, and a label for the step (the handler name, or the form
                        // mode in btnAdd_Click).
                        List<string> Parameter = new List<string>();
                        Parameter.Add(ex.Message);
                        Parameter.Add(Session[SessionManager.UserID].ToString());
                        Parameter.Add("COA");
                        Parameter.Add("PageLoad");
                        BLL.BllCommon.LogException(Parameter);
                    }
                }
                else
                {
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
        }
        #endregion

        #region Class Methods
        private MDL.mdlCOA SetValues()
        {
            MDL.mdlCOA objCOA = new MDL.mdlCOA();
            try
            {
                objCOA.PK_COAID = txtCOAID.Text;
                objCOA.AddUser = Session["UserID"].ToString();
                objCOA.COAName = txtCOAName.Text;
                objCOA.Category = Common.ToInt(txtCoaCategory.SelectedValue);
                objCOA.SubCategory =  Common.ToInt(txtCoaSubCategory.SelectedValue);
                objCOA.ThirdLevelCOA =Common.ToInt(txtThirdLevelCOA.SelectedValue);
                objCOA.FourthLevelCOA = Common.ToInt(txtFourthLevelCOA.SelectedValue);
                
                
                // ListControl.Text returns the selected value. After row selection rebuilds this
                // list, each item's value equals its text, so this yields "Credit", "Debit" or a
                // single space.
                objCOA.CreditDebit = txtCreditDebit.Text;
                objCOA.COAOpening = Common.ToDouble(txtCOAOpening.Text);
                objCOA.Remarks = txtRemarks.Text;
                objCOA.Operation = this.ViewState["FormMode"].ToString();
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("SetValues");
                BLL.BllCommon.LogException(Parameter);
            }
            return objCOA;
        }

        /// <summary>
        /// Setting SelectedIndex to -1 clears each dropdown's selection but keeps its items, so the
        /// level lists still hold whatever was last bound into them.
        /// </summary>
        private void ClearForm()
        {
            txtCOAID.Text = string.Empty;
            txtCOAName.Text = string.Empty;
            txtCOAOpening.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtCreditDebit.SelectedIndex = -1;
            txtCoaCategory.SelectedIndex = -1;
            txtCoaSubCategory.SelectedIndex = -1;
            txtThirdLevelCOA.SelectedIndex = -1;
            txtFourthLevelCOA.SelectedIndex = -1;
            
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Saves the form as an insert or an update, depending on ViewState["FormMode"], and each
        /// branch has its own rights check (CanAdd or CanEdit). The button is disabled while the
        /// handler runs and enabled again at its end, also after a logged failure.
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
                // Only Add and Edit have branches; any other stored mode passes through the switch
                // without saving or showing a message.
                switch (this.ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("COA", Common.Permission.CanAdd))
                        {
                            // The second argument marks a new record; the Edit branch passes false
                            // to request an update of the existing one.
                            if (BLL.bllCOA.SaveCOA(SetValues(), true))
                            {
                                // After a successful insert, the form is cleared and the grid is
                                // reloaded from the database so the new row shows. The mode stays
                                // Add for the next entry.
                                ClearForm();
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                DataSet ds = BLL.bllCOA.LoadCOA();
                                GridView1.DataSource = ds.Tables[0];
                                GridView1.DataBind();
                                this.ViewState["FormMode"] = AddMode;
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Error, this);
                        }
                        break;

                    case EditMode:
                        if (Common.CheckUserRights("COA", Common.Permission.CanEdit))
                        {
                            if (BLL.bllCOA.SaveCOA(SetValues(), false))
                            {
                                ClearForm();
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                Common.CancelButton(this.btnAdd);
                                DataSet ds = BLL.bllCOA.LoadCOA();
                                GridView1.DataSource = ds.Tables[0];
                                GridView1.DataBind();
                                // Row selection locked the ID box so the key being updated matched
                                // the selected row. A successful update unlocks it and returns the
                                // button and mode to Add.
                                this.txtCOAID.Enabled = true;
                                this.ViewState["FormMode"] = AddMode;
                                this.btnAdd.Text = "Save";
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Error, this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add(this.ViewState["FormMode"].ToString());
                BLL.BllCommon.LogException(Parameter);
            }
            this.btnAdd.Enabled = true; 
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.ClearForm();
                DataSet ds = BLL.bllCOA.LoadCOA();
                GridView1.DataSource = ds.Tables[0];
                GridView1.DataBind();
                this.txtCOAID.Enabled = true;
                this.ViewState["FormMode"] = AddMode;
                this.btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("btnCancel_Click");
                BLL.BllCommon.LogException(Parameter);
            }
        }
        #endregion

        #region Grid Events
        /// <summary>
        /// Fills the form from the selected grid row and switches to Edit mode. Column positions
        /// are fixed: 1 ID, 2 name, 4 to 7 the four COA levels, 8 credit/debit, 9 opening balance,
        /// 11 remarks. Changing the grid's columns means changing these indexes.
        /// </summary>
        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A level the row lacks must not keep the one picked before.
                this.ClearForm();
                this.txtCOAID.Text = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[1].Text);
                this.txtCOAName.Text = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[2].Text);
                //========CoA Category==========
                if (!string.IsNullOrEmpty(GridView1.Rows[GridView1.SelectedIndex].Cells[4].Text) && GridView1.Rows[GridView1.SelectedIndex].Cells[4].Text != "&nbsp;")
                {
                    BLL.BllCommon.BindCOACategory(txtCoaCategory);
                    string myValue = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[4].Text);
                    // FindByText returns null when the cell text is not an item of the list. The
                    // resulting exception is caught below, which leaves the form partly filled and
                    // the mode unchanged.
                    this.txtCoaCategory.Items.FindByText(myValue).Selected = true;
                }
                //========CoA Sub Category==========
                if (!string.IsNullOrEmpty(GridView1.Rows[GridView1.SelectedIndex].Cells[5].Text) && GridView1.Rows[GridView1.SelectedIndex].Cells[5].Text != "&nbsp;")
                {
                    BLL.BllCommon.BindCOASubCategory(txtCoaSubCategory, txtCoaCategory.SelectedValue);
                    string myValue = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[5].Text);
                    this.txtCoaSubCategory.Items.FindByText(myValue).Selected = true;
                }
                //========Third Level CoA==========
                if (!string.IsNullOrEmpty(GridView1.Rows[GridView1.SelectedIndex].Cells[6].Text) && GridView1.Rows[GridView1.SelectedIndex].Cells[6].Text != "&nbsp;")
                {
                    BLL.BllCommon.BindThirdLevelCOA(txtThirdLevelCOA, txtCoaSubCategory.SelectedValue);
                    string myValue = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[6].Text);
                    this.txtThirdLevelCOA.Items.FindByText(myValue).Selected = true;
                }
                //========Fourth Level CoA==========
                if (!string.IsNullOrEmpty(GridView1.Rows[GridView1.SelectedIndex].Cells[7].Text) && GridView1.Rows[GridView1.SelectedIndex].Cells[7].Text != "&nbsp;")
                {
                  
                    BLL.BllCommon.BindFourthLevelCOA(txtFourthLevelCOA, txtThirdLevelCOA.SelectedValue);
                    string myValue = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[7].Text);
                    this.txtFourthLevelCOA.Items.FindByText(myValue).Selected = true;
                }

                // The list is rebuilt on every selection so it holds exactly a blank item, Credit
                // and Debit. Common.CheckWhiteSpaceCharacter then receives the grid, column 8 and
                // this list.
                this.txtCreditDebit.Items.Clear();
                txtCreditDebit.Items.Add(" ");
                txtCreditDebit.Items.Add("Credit");
                txtCreditDebit.Items.Add("Debit");
                Common.CheckWhiteSpaceCharacter(GridView1, 8, txtCreditDebit);

                this.txtCOAOpening.Text = GridView1.Rows[GridView1.SelectedIndex].Cells[9].Text;
                // Cell text is HTML: an empty cell reads "&nbsp;", which must not become the remarks.
                this.txtRemarks.Text = HttpUtility.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[11].Text).Trim();

                DataSet ds = BLL.bllCOA.LoadCOA();
                // Locking the ID box keeps the key sent with the update equal to the selected
                // row's. Cancel and a successful update unlock it.
                this.txtCOAID.Enabled = false;

                this.ViewState["FormMode"] = EditMode;
                this.btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("GridView1_OnSelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        /// <summary>
        /// For the Delete command, GridView raises RowCommand before RowDeleting, so this handler
        /// only sets the data source and RowDeleting binds it. CommandArgument is used as the row's
        /// index within the current page, to read the account ID from column 1.
        /// </summary>
        protected void GridView1_RowCommand(Object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Delete")
                {
                    if (Common.CheckUserRights("COA", Common.Permission.CanDelete))
                    {
                        // The value DeleteCOA returns becomes the grid's new contents once
                        // RowDeleting binds.
                        GridView1.DataSource = BLL.bllCOA.DeleteCOA(HttpUtility.HtmlDecode(GridView1.Rows[Convert.ToInt16(e.CommandArgument)].Cells[1].Text));
                    }
                    else
                    {
                        Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                        // RowDeleting binds the grid again: it shows the rows, none deleted.
                        GridView1.DataSource = BLL.bllCOA.LoadCOA().Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("GridView1_OnRowCommand");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        protected void GridView1_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            // Rebound here, after RowCommand: Mono's GridView reads the deleted row by its index once RowCommand returns.
            GridView1.DataBind();
        }

        /// <summary>
        /// The grid's rows are not kept server-side, so each page change reloads every COA row from
        /// the database and then applies the new page index before binding.
        /// </summary>
        protected void GridView1_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            try
            {
                DataSet ds = BLL.bllCOA.LoadCOA();
                GridView1.DataSource = ds.Tables[0];
                GridView1.PageIndex = e.NewPageIndex;
                GridView1.DataBind();
                hidTAB.Value = "tab_addCOA";
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("GridView1_PageIndexChanging");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        #endregion

        /// <summary>
        /// Changing the category rebinds the sub-category list for the new category and empties the
        /// third and fourth level lists, so no lower selection survives from the previous branch.
        /// </summary>
        protected void txtCoaCategory_SelectedIndexChanged1(object sender, EventArgs e)
        {
            try
            {
                BLL.BllCommon.BindCOASubCategory(txtCoaSubCategory, txtCoaCategory.SelectedValue);
                txtThirdLevelCOA.Items.Clear();
                txtFourthLevelCOA.Items.Clear();
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("txtCOACategory_OnSelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        /// <summary>
        /// Same cascade one level down: the third level list is rebound from the new sub-category,
        /// and the fourth level list stays empty until a third level is chosen.
        /// </summary>
        protected void txtCoaSubCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BLL.BllCommon.BindThirdLevelCOA(txtThirdLevelCOA, txtCoaSubCategory.SelectedValue);
                txtFourthLevelCOA.Items.Clear();
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("txtCoaSubCategory_SelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }

        /// <summary>
        /// Last link of the cascade: only the fourth level list depends on the third, so nothing
        /// else needs clearing.
        /// </summary>
        protected void txtThirdLevelCOA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BLL.BllCommon.BindFourthLevelCOA(txtFourthLevelCOA, txtThirdLevelCOA.SelectedValue);
            }
            catch (Exception ex)
            {
                List<string> Parameter = new List<string>();
                Parameter.Add(ex.Message);
                Parameter.Add(Session[SessionManager.UserID].ToString());
                Parameter.Add("COA");
                Parameter.Add("txtThirdLevelCOA_SelectedIndexChanged");
                BLL.BllCommon.LogException(Parameter);
            }
        }
    }
}
