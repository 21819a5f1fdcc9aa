/*
 * Maintains salesman records on one web page: an add/edit form above a grid of existing salesmen,
 * with a FormMode value in ViewState choosing between insert and update. On first load and after
 * each save or cancel, the ID box gets the next ID from BllCommon.GetMaxId, and the name list is
 * filled by BllCommon.BindUser. Selecting a grid row copies its cells into the form and switches
 * to edit mode. btnAdd_OnClick passes the model built by SetValues to
 * BllSalesman.SaveUpdateSalesman, with true for add and false for edit.
 */
using System;
using System.Threading;
using System.Web.UI.WebControls;
using BLL;

namespace BELLERIO.Definitions
{
    public class Saleman : System.Web.UI.Page
    {
        #region Variable Declaration and modes

        /// <summary>
        /// These values are stored in ViewState FormMode, and btnAdd_OnClick switches on them.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";

        #endregion Variable Declaration and modes

        #region Controls

        protected TextBox txtSalesmanID;
        /// <summary>
        /// Despite the txt prefix, the name is picked from a list that BllCommon.BindUser fills.
        /// </summary>
        protected DropDownList txtSalesmanName;
        protected TextBox txtFatherName;
        protected TextBox txtDOB;
        protected TextBox txtCNIC;
        protected TextBox txtContactNo;
        protected TextBox txtJoiningDate;
        protected TextBox txtLeavingDate;
        protected TextBox txtEmail;
        protected TextBox txtSuperVisor;
        protected TextBox txtAddress;
        protected TextBox txtBloodGroup;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView GridView1;

        #endregion Controls

        #region PageLoad

        /// <summary>
        /// The session and view-right checks run on every request, postbacks included; only the
        /// form setup after the IsPostBack test is limited to the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            try
            {
                if (Common.CheckUserRights("Saleman", Common.Permission.CanView))
                {
                    if (IsPostBack) return;
                    // The ID is generated, shown and locked, so the user never types it; SetValues
                    // later converts it with Convert.ToInt16.
                    txtSalesmanID.Text = BllCommon.GetMaxId("M_Salesman", "PK_SalemanID");
                    txtSalesmanID.Enabled = false;
                    txtSalesmanName.Focus();
                    BindGrid();
                    BllCommon.BindUser(txtSalesmanName);
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    // Without view rights the user is redirected; the catch filter lets the
                    // redirect's ThreadAbortException pass.
                    Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                }

            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Saleman", "PageLoad" });
            }
        }

        /// <summary>
        /// Binds table 1 of the salesman load data to the grid; any error is logged.
        /// </summary>
        private void BindGrid()
        {
            try
            {
                GridView1.DataSource = BllSalesman.LoadGridData().Tables[1];
                GridView1.DataBind();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "BindGrid" });
            }

        }
        #endregion PageLoad

        #region ButtonEvents

        /// <summary>
        /// Saves a new or edited salesman according to FormMode. On success the form is cleared, a
        /// fresh ID is fetched and the grid is rebound, leaving the page in add mode.
        /// </summary>
        protected void btnAdd_OnClick(object sender, EventArgs e)
        {
            // The button is disabled during the work and re-enabled afterwards, also after a
            // logged exception.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            try
            {
                var action = ViewState["FormMode"].ToString();

            switch (action)
{
    case AddMode:
        if (Common.CheckUserRights("Saleman", Common.Permission.CanAdd))
        {
            // SetValues reads the form before ClearForm empties it.
            if (BllSalesman.SaveUpdateSalesman(SetValues(), true))
            {
                ClearForm();
                Common.ShowMessage("Record has been saved successfully!",
                                   Common.MessageType.Success,
                                   this);

                txtSalesmanID.Text = BllCommon.GetMaxId("M_Salesman",
                    "PK_SalemanID");
                BindGrid();
                BllCommon.BindUser(txtSalesmanName);
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            else
            {
                Common.ShowMessage("A problem has occurred while saving data!",
                                Common.MessageType.Error,
                               this);
            }
        }
        else
        {
            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
        }
        break;

    case EditMode:
        if (Common.CheckUserRights("Saleman", Common.Permission.CanEdit))
        {
            if (BllSalesman.SaveUpdateSalesman(SetValues(), false))
            {
                ClearForm();
                Common.ShowMessage("Record has been updated successfully!",
                                   Common.MessageType.Success,
                                   this);

                txtSalesmanID.Text = BllCommon.GetMaxId("M_Salesman",
                    "PK_SalemanID");
                BindGrid();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            else
            {
                Common.ShowMessage("A problem has occurred while updating data!",
                                    Common.MessageType.Error,
                                    this);
            }
        }
        else
        {
            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
        }
        break;
    default:
        break;

}
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Saleman", ViewState["FormMode"].ToString() });
            }
            btnAdd.Enabled = true;
        }
        /// <summary>
        /// Empties every field, the ID included; each caller then fetches a new ID with GetMaxId.
        /// </summary>
        private void ClearForm()
        {
            txtSalesmanID.Text = string.Empty;
            txtSalesmanName.Text = string.Empty;
            txtFatherName.Text = string.Empty;
            txtDOB.Text = string.Empty;
            txtAddress.Text = string.Empty;
            txtContactNo.Text = string.Empty;
            txtCNIC.Text = string.Empty;
            txtJoiningDate.Text = string.Empty;
            txtLeavingDate.Text = string.Empty;
            txtEmail.Text = string.Empty;
            txtSuperVisor.Text = string.Empty;
            txtBloodGroup.Text = string.Empty;
            txtSalesmanID.Focus();
        }

        /// <summary>
        /// Copies the form into the model, starting with the ID. Convert.ToInt16 throws on text
        /// that is not a whole number or lies outside -32768..32767, for example 40000. The error
        /// is then logged and the model comes back with every field at its default, because the ID
        /// is assigned first.
        /// </summary>
        private MDL.MdlSalesmane SetValues()
        {
            var obj = new MDL.MdlSalesmane();
            try
            {
                obj.PK_SalemanID = Convert.ToInt16(txtSalesmanID.Text);
                obj.SalemanName = txtSalesmanName.Text;
                obj.FatherName = txtFatherName.Text;
                obj.DateofBirth = txtDOB.Text;
                obj.Address = txtAddress.Text;
                obj.ContactNo = txtContactNo.Text;
                obj.NICNo = txtCNIC.Text;
                obj.DateofJoing = txtJoiningDate.Text;
                obj.DateofLeaving = txtLeavingDate.Text;
                obj.Email = txtEmail.Text;
                obj.SupervisorID = txtSuperVisor.Text;
                obj.BloodGroup = txtBloodGroup.Text;
                obj.AddUser = Session[SessionManager.UserID].ToString();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "SetValues" });
            }

            return obj;
        }

        #endregion ButtonEvents

        #region GridView

        /// <summary>
        /// Copies the selected row's cells by position into the form: cell 1 is the ID and cells 3
        /// to 12 hold the other fields. The ID cell is taken without HtmlDecode.
        /// </summary>
        protected void GridView1_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                txtSalesmanID.Text = GridView1.Rows[GridView1.SelectedIndex].Cells[1].Text;
                txtFatherName.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[3].Text).Trim();
                txtDOB.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[4].Text).Trim();
                txtCNIC.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[5].Text).Trim();
                txtContactNo.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[6].Text).Trim();
                txtJoiningDate.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[7].Text).Trim();
                txtLeavingDate.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[8].Text).Trim();
                txtEmail.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[9].Text).Trim();
                txtSuperVisor.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[10].Text).Trim();
                txtBloodGroup.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[11].Text).Trim();
                txtAddress.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[12].Text).Trim();

                // The name list is refilled before Common.CheckWhiteSpaceCharacter gets column 2
                // and the list, so it works on fresh items.
                BllCommon.BindUser(txtSalesmanName);


                Common.CheckWhiteSpaceCharacter(GridView1, 2, txtSalesmanName);
                // The ID stays locked in edit mode, and FormMode now sends the next save down the
                // update path.
                txtSalesmanID.Enabled = false;
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "GridView1_OnSelectedIndexChanged" });
            }
           
        }

        /// <summary>
        /// CommandArgument is the row index. The text of cell 1 is passed as the ID to
        /// DeleteSalesman, and its result rebinds the grid.
        /// </summary>
        protected void GridView1_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Delete")
                {
                    if (Common.CheckUserRights("Saleman", Common.Permission.CanDelete))
                    {
                        GridView1.DataSource = BllSalesman.DeleteSalesman(GridView1.Rows[Convert.ToInt16(e.CommandArgument)].Cells[1].Text);
                        GridView1.DataBind();
                    }
                    else
                    {
                        Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                    }

                }
            }

            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "GridView1_OnRowCommand" });
            }
        }

        /// <summary>
        /// An empty handler is enough for GridView, which raises RowDeleting for a Delete command
        /// and throws if no handler is attached.
        /// </summary>
        protected void GridView1_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }
        /// <summary>
        /// Reloads the data, sets the new page index and binds again so the new page shows.
        /// </summary>
        protected void GridView1_OnPageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            try
            {
                BindGrid();
                GridView1.PageIndex = e.NewPageIndex;
                GridView1.DataBind();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "GridView1_OnPageIndexChanging" });
            }
        }

        #endregion GridView

        #region Methods

        /// <summary>
        /// Drops any edit: it clears the form, fetches and locks the next ID, restores add mode and
        /// rebinds the grid.
        /// </summary>
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                ClearForm();
                txtSalesmanID.Text = BllCommon.GetMaxId("M_Salesman", "PK_SalemanID");
                txtSalesmanID.Enabled = false;
                ViewState["FormMode"] = AddMode;
                
                btnAdd.Text = "Save";
                txtSalesmanName.Focus();
                BindGrid();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Salesman", "btnCancel_OnClick" });
            }
            btnCancel.Enabled = true;
        }

        #endregion Methods
        
        
    }
}
