/*
 * Runs a web form that records stock transfers out of a chosen source warehouse. Each transfer has
 * a header (ID, date, warehouse, reference, remarks) and product lines, which are built one at a
 * time in the grid footer and saved through bllTransferExternal. The line table is kept in
 * ViewState["DtExternal"] between postbacks. ViewState["FormMode"] (Add, Edit, Select or Find)
 * decides which fields are editable, what btnAdd does and whether row 0 is a hidden placeholder.
 * The footer fills in a set order: brand loads products, product loads code, price, batches and
 * warehouses, and batch loads the balance; then InsertRow appends the line and Calculations
 * recomputes the total. ShowData loads a saved transfer into Select mode, and Edit unlocks it from
 * there for update.
 */
using BLL;
using MDL;
using System;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using BELLERIO;
using BELLERIO.AppSettings;

namespace BELLERIO.Inventory
{
    /// <summary>
    /// Class contains the methods which are used for external inventory transfers
    /// </summary>
    public partial class ExternalTransfer : System.Web.UI.Page
    {
        /// <summary>
        /// Scratch table for the current request only: the page object is rebuilt on every
        /// postback, so the lines themselves are kept in ViewState["DtExternal"], not here.
        /// </summary>
        DataTable dt = new DataTable();

        #region Constants 
        /// <summary>
        /// Mode names stored in ViewState["FormMode"]. SetFormMode and each button handler switch
        /// on these exact strings, so a renamed value must match everywhere it is compared.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        #endregion

        #region Page Methods
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing user ID sends the browser to the login page, with the current path and
            // query URL-encoded so they can be appended as the return target.
            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    // Setup runs only on the first GET; on postbacks the controls and ViewState
                    // already hold the form.
                    if (Page.IsPostBack) return;
                    if (Common.CheckUserRights("ExternalTransfer", Common.Permission.CanView))
                    {
                        // Shows the ID the next transfer is expected to get. The box is locked, so
                        // the user cannot type over it in add mode.
                        txtTransferID.Text = BllCommon.GetMaxId("M_TransferExternal", "TransferID");
                        DataSet ds = bllTransferExternal.LoadTransferExternal();
                        txtWHLocation.DataSource = ds.Tables[1];
                        txtWHLocation.DataTextField = "Name";
                        txtWHLocation.DataValueField = "ID";
                        txtWHLocation.DataBind();
                        // The blank first entry leaves no warehouse preselected;
                        // txtName_SelectedIndexChanged refuses to load products until a real one
                        // is picked.
                        txtWHLocation.Items.Insert(0, string.Empty);
                        grdTransferExternal.DataSource = ds.Tables[2];
                        grdTransferExternal.DataBind();

                        txtTransferID.Enabled = false;
                        // Brand choices go into the footer only after DataBind, because binding
                        // builds the footer controls that FillBrandCombo fills.
                        BllCommon.FillBrandCombo(grdTransferExternal);

                        // A one-row table is taken as the empty template: that row is hidden and
                        // the table becomes DtExternal, the list later lines are appended to.
                        // DtExternal is stored only when the template has exactly one row.
                        if (((DataTable)grdTransferExternal.DataSource).Rows.Count == 1)
                        {
                            grdTransferExternal.Rows[0].Visible = false;
                            dt = (DataTable)grdTransferExternal.DataSource;
                            ViewState["DtExternal"] = dt;
                        }


                        ViewState["FormMode"] = AddMode;
                        SetFormMode();
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }
                catch (Exception Ex) when (!(Ex is ThreadAbortException))
                {
                    BllCommon.LogException(new string[] { Ex.Message, Session[SessionManager.UserID].ToString(), "ExternalTransfer", "PageLoad" });
                }
            }
            else
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
            }
        }

        public DataTable DtJournalVoucher
        {
            get { return ((DataTable)ViewState["DtJournalVoucher"]); }
        }

        /// <summary>
        /// Typing an ID and leaving the box posts back and loads that transfer. ShowData warns if
        /// the box is empty and switches to Find mode if no record matches.
        /// </summary>
        protected void txtTransferID_TextChanged(object sender, EventArgs e)
        {
            ShowData(txtTransferID.Text);
        }
        #endregion

#region Button Click Events
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Disabled while the save runs and re-enabled at the end. In Select or Find mode no
            // case of the switch matches, so the click only toggles the button.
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
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("ExternalTransfer", Common.Permission.CanAdd))
                        {
                            // In add mode row 0 is the hidden placeholder, so at least one real
                            // line means Count > 1. For example, the placeholder plus two lines
                            // gives 3.
                            if (((DataTable)ViewState["DtExternal"]).Rows.Count > 1)
                            {
                                mdlTransferExternal transfer = SetValues();
                                if (bllTransferExternal.SaveTransferExternal(transfer, "SaveMaster"))
                                {

                                    Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                    // The BLL gives the record its ID at save time; reload that record.
                                    ShowData(transfer.TransferID);

                                }
                                else
                                {
                                    Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("No products added. Please add atleast one product!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        }
                        break;
                    case EditMode:
                        if (Common.CheckUserRights("ExternalTransfer", Common.Permission.CanEdit))
                        {
                            // A loaded transfer has no placeholder row, so one row is already a
                            // real line.
                            if (((DataTable)ViewState["DtExternal"]).Rows.Count >= 1)
                            {
                                if (bllTransferExternal.SaveTransferExternal(SetValues(), "Update"))
                                {
                                    // After a successful update the form is rebuilt the same way
                                    // as Add: cleared, given the next ID, re-templated and
                                    // returned to add mode.
                                    ClearForm();
                                    txtTransferID.Text = BLL.BllCommon.GetMaxId("M_TransferExternal", "TransferID");
                                    txtTransferID.Enabled = false;
                                    BllCommon.FillBrandCombo(grdTransferExternal);

                                    if (((DataTable)grdTransferExternal.DataSource).Rows.Count == 1)
                                    {
                                        grdTransferExternal.Rows[0].Visible = false;
                                        dt = (DataTable)grdTransferExternal.DataSource;
                                        ViewState["DtExternal"] = dt;
                                    }

                                    Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                    ViewState["FormMode"] = AddMode;
                                    SetFormMode();
                                }
                                else
                                {
                                    Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("No products added. Please add atleast one product!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                        }
                        break;
                }
            }
            catch (Exception Ex)
            {
                // Logs the mode with the error so that add and edit failures can be told apart. A
                // blank total box makes SetValues throw FormatException, which lands here and
                // shows the user no message.
                BllCommon.LogException(new string[] { Ex.Message, Session[SessionManager.UserID].ToString(), "ExternalTransfer", "btnAdd_Click", ViewState["FormMode"].ToString() });
            }
            btnAdd.Enabled = true;
        }
        public DataTable GetItems()
        {
            // Passes the condition "1=1", which holds for every row, so no product is filtered out
            // by it.
            return BllCommon.LoadProducts("1=1");

        }
        #endregion

        #region Form Access Methods

        /// <summary>
        /// Clears the header, totals and grid, rebinding the grid to a freshly loaded template.
        /// DtExternal is left as it was, so callers that need a new line table store it themselves,
        /// as Add and the update path do.
        /// </summary>
        private void ClearForm()
        {

            txtWHLocation.SelectedIndex = -1;
            txtTransferID.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtTransferDate.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            grdTransferExternal.DataSource = bllTransferExternal.LoadTransferExternal().Tables[2];
            grdTransferExternal.DataBind();
            txtTotalQty.Text = string.Empty;
        }

        /// <summary>
        /// Builds the save model from the current form. TransferID is the displayed ID, the lines
        /// are the DtExternal table as it stands (placeholder included in add mode), and Status and
        /// SupplierID are fixed values.
        /// </summary>
        private MDL.mdlTransferExternal SetValues()
        {
            mdlTransferExternal mdlTransferExternal = new mdlTransferExternal();
            mdlTransferExternal.TransferID = txtTransferID.Text;
            mdlTransferExternal.AddUser = Session[SessionManager.UserID].ToString();
            mdlTransferExternal.TransferDate = txtTransferDate.Text;
            mdlTransferExternal.dtTransferExternal = (DataTable)ViewState["DtExternal"];
            mdlTransferExternal.Status = "Save";
            mdlTransferExternal.SupplierID = "0";
            mdlTransferExternal.TotalQty = Convert.ToDouble(txtTotalQty.Text);
            mdlTransferExternal.Remarks = txtRemarks.Text;
            mdlTransferExternal.RefNo = txtRefNo.Text;
            // DropDownList.Text returns the selected value, so this is the warehouse ID, not its
            // display name.
            mdlTransferExternal.SWHID = txtWHLocation.Text;


            return mdlTransferExternal;
        }
        #endregion


        #region Grid Events


        protected void grdTransferExternal_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                // Both commands append the footer entry as a new line; neither changes an existing
                // row.
                case ("InsertRow"):
                case ("UpdateRow"):
                    // The product list's value field is Code (bound in
                    // txtBrand_SelectedIndexChanged), so txtName here is the product code and
                    // productName is the display text.
                    string txtName = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtName")).Text;
                    string txtBatchNo = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBatchNo")).Text;

                    string txtWHID = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID")).Text;
                    string txtBrand = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBrand")).Text;
                    string txtUnitPrice = ((TextBox)grdTransferExternal.FooterRow.FindControl("txtUnitPrice")).Text;
                    string txtBalanceQty = ((TextBox)grdTransferExternal.FooterRow.FindControl("txtBalanceQty")).Text;
                    string txtQty = ((TextBox)grdTransferExternal.FooterRow.FindControl("txtQty")).Text;
                    string productName = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtName")).SelectedItem.Text;

                    var whid = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID")).SelectedItem;

                    // add row to table. 
                    ((DataTable)ViewState["DtExternal"]).Rows.Add(txtTransferID.Text, txtName, productName, txtBrand, txtUnitPrice, txtBatchNo, txtBalanceQty, txtQty, txtWHID);

                    // Rebinding rebuilds every row and the footer. This is why row 0 is hidden
                    // again and brands are reloaded into the new footer afterwards.
                    grdTransferExternal.DataSource = (DataTable)ViewState["DtExternal"];

                    grdTransferExternal.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                    {
                        grdTransferExternal.Rows[0].Visible = false;
                    }

                    BllCommon.FillBrandCombo(grdTransferExternal);
                    // The footer has just been rebuilt empty, so its quantity counts as 0 and the
                    // total is only the stored lines.
                    Calculations();
                    ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBrand")).Focus();


                    break;

                case ("DeleteRow"):
                    // Edit mode has no placeholder row, and a grid with no rows has no footer to add
                    // lines from, so the last line of a loaded transfer stays.
                    if (ViewState["FormMode"].ToString() == EditMode && ((DataTable)ViewState["DtExternal"]).Rows.Count == 1)
                    {
                        Common.ShowMessage("A transfer needs at least one product. Please add another before deleting this one!", Common.MessageType.Warning, this);
                        break;
                    }
                    // The grid is bound straight from DtExternal in the same order, so the clicked
                    // row's index is also the DataTable index. The hidden placeholder is not
                    // rendered, so index 0 cannot be clicked in add mode.
                    int rowIndex = ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                    ((DataTable)ViewState["DtExternal"]).Rows.RemoveAt(rowIndex);
                    grdTransferExternal.DataSource = (DataTable)ViewState["DtExternal"];
                    grdTransferExternal.DataBind();
                    // Only add mode carries the placeholder row at index 0.
                    if (ViewState["FormMode"].ToString() != EditMode)
                    {
                        grdTransferExternal.Rows[0].Visible = false;
                    }
                    BllCommon.FillBrandCombo(grdTransferExternal);
                    Calculations();
                    ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBrand")).Focus();
                    break;

            }


        }

        protected void grdTransferExternal_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }

        protected void grdTransferExternal_RowEditing(object sender, GridViewEditEventArgs e)
        { }

        protected void grdTransferExternal_RowUpdating(object sender, GridViewUpdateEventArgs e)
        { }

        protected void grdTransferExternal_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        { }
        protected void grdTransferExternal_RowDataBound(object sender, GridViewRowEventArgs e)
        {


        }
        #endregion


        #region Face Handling Methods



        /// <summary>
        /// Starts a new transfer from any mode. It repeats the Page_Load setup except the rights
        /// check and the warehouse list binding, which already hold from earlier requests.
        /// </summary>
        public void Add(object sender, EventArgs e)
        {

            if (Session[SessionManager.UserID] == null)
            {
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            ClearForm();
            txtTransferID.Text = BllCommon.GetMaxId("M_TransferExternal", "TransferID");
            txtTransferID.Enabled = false;
            BllCommon.FillBrandCombo(grdTransferExternal);

            // The rebound template becomes the new DtExternal, dropping any lines from a transfer
            // shown earlier.
            if (((DataTable)grdTransferExternal.DataSource).Rows.Count == 1)
            {
                grdTransferExternal.Rows[0].Visible = false;
                dt = (DataTable)grdTransferExternal.DataSource;
                ViewState["DtExternal"] = dt;
            }
            grdTransferExternal.Enabled = true;
            txtTransferDate.Text = string.Empty;
            txtTransferDate.Enabled = true; ;
            btnAdd.Text = "Save";
            ViewState["FormMode"] = AddMode;
            SetFormMode();

        }


        /// <summary>
        /// Search mode is entered with DtExternal cut down to one blank row. That keeps the table
        /// shaped like the add-mode template, with row 0 as a hidden placeholder.
        /// </summary>
        protected void lblFind_Click(object sender, EventArgs e)
        {
            txtTransferID.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtTransferDate.Text = string.Empty;
            txtRefNo.Text = string.Empty;

            DataTable dt = (DataTable)ViewState["DtExternal"];
            dt.Rows.Clear();
            dt.Rows.Add(dt.NewRow());
            grdTransferExternal.DataSource = dt;
            grdTransferExternal.DataBind();
            grdTransferExternal.Rows[0].Visible = false;


            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }
        /// <summary>
        /// The same CSS classes are applied for both values; only the enabled state changes.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            grdTransferExternal.Enabled = value;
            txtTransferDate.Enabled = value;
            txtWHLocation.Enabled = value;
            txtWHLocation.CssClass = "select2 form-control";
            txtTransferDate.CssClass = "date-picker myInput";
            txtRefNo.Enabled = value;
            txtRemarks.Enabled = value;
        }


        /// <summary>
        /// Maps the stored mode to the form's state. Add and Edit make the header and grid editable
        /// and lock the ID. Select shows a read-only record with Print available. Find clears
        /// everything and leaves only the ID box editable for a lookup. An unknown mode string
        /// changes nothing.
        /// </summary>
        private void SetFormMode()
        {
            switch (ViewState["FormMode"].ToString())
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    txtTransferID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;

                case SelectMode:
                    EnableDisableFields(false);
                    txtTransferID.Enabled = true;
                    // In Select and Find the button reads "Find"; btnAdd_Click has no case for
                    // these modes.
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = true;
                    break;

                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    txtTransferID.Enabled = false;
                    btnPrint.Visible = false;
                    break;

                case FindMode:
                    ClearForm();
                    EnableDisableFields(false);
                    txtTransferID.Enabled = true;
                    txtTransferID.Focus();
                    txtTransferID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = false;
                    break;
            }
        }


        public void Post()
        {
        }


        /// <summary>
        /// Editing is allowed only from a displayed record (Select mode). Find mode gets a warning,
        /// and Add or Edit mode ignores the click.
        /// </summary>
        public void Edit(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {

                ViewState["FormMode"] = EditMode;
                SetFormMode();

                // ShowData does not fill the footer brand list, so it is loaded here before the
                // user can add lines to the opened transfer.
                BllCommon.FillBrandCombo(grdTransferExternal);

            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select inventory transfer to edit.", Common.MessageType.Warning, this);
                txtTransferID.Focus();
            }
        }

        public void First(object sender, EventArgs e)
        {
            // Jumps to the transfer with ID 1; if there is none, ShowData reports it and switches
            // to Find mode.
            ShowData("1");
        }

        public void Previous(object sender, EventArgs e)
        {
            // With no current record (add mode or an empty ID) Previous goes to the number just
            // below the next ID. For example, a next ID of 12 shows 11. Otherwise it steps down by
            // one, so viewing 7 shows 6.
            if (ViewState["FormMode"].ToString() == AddMode || txtTransferID.Text == "")
            {
                ShowData((Common.ToInt(BLL.BllCommon.GetMaxId("M_TransferExternal", "TransferID")) - 1).ToString());

            }
            else
            {
                // Convert.ToInt32 throws on a non-numeric ID, and this handler does not catch it.
                ShowData((Convert.ToInt32(txtTransferID.Text) - 1).ToString());
            }
        }

        public void Next(object sender, EventArgs e)
        {
            // From add mode Next goes to the same record as Previous and Last, the one below the
            // next ID; from a displayed record, 7 goes to 8. Stepping past the newest ID finds
            // nothing and drops into Find mode.
            if (ViewState["FormMode"].ToString() == AddMode || txtTransferID.Text == "")
            {
                ShowData((Common.ToInt(BLL.BllCommon.GetMaxId("M_TransferExternal", "TransferID")) - 1).ToString());

            }
            else
            {
                ShowData((Convert.ToInt32(txtTransferID.Text) + 1).ToString());
            }

        }

        public void Last(object sender, EventArgs e)
        {
            // Takes the next ID minus one as the newest transfer, so a next ID of 12 shows
            // transfer 11.
            ShowData((Common.ToInt(BLL.BllCommon.GetMaxId("M_TransferExternal", "TransferID")) - 1).ToString());
        }
        #endregion

        protected void txtTransferDate_OnTextChanged(object sender, EventArgs e)
        {
            // A transfer being added (its ID only a preview) or edited keeps what the user entered.
            if (ViewState["FormMode"].ToString() == AddMode || ViewState["FormMode"].ToString() == EditMode) return;
            // In Select or Find mode a date change posts back and reloads the transfer whose ID is
            // in the box.
            ShowData(txtTransferID.Text);
        }

        protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stock is looked up per source warehouse, so a product cannot be loaded until the
            // header warehouse is chosen.
            if (!String.IsNullOrEmpty(txtWHLocation.Text))
            {

                // Tables[0] gives the product's code and unit price in that warehouse, and
                // Tables[1] lists its batch numbers. No row in Tables[0] is taken to mean no
                // balance there.
                DataSet ds = bllTransferExternal.LoadInventoryTransferProducts((((DropDownList)grdTransferExternal.FooterRow.FindControl("txtName")).SelectedValue), txtWHLocation.Text);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtCode")).Text = ds.Tables[0].Rows[0]["Code"].ToString();
                    DropDownList drpBatchno = (DropDownList)grdTransferExternal.FooterRow.FindControl("txtBatchNo");
                    drpBatchno.Items.Clear();
                    drpBatchno.DataSource = ds.Tables[1];
                    drpBatchno.DataTextField = "BatchNo";
                    drpBatchno.DataValueField = "BatchNo";
                    drpBatchno.DataBind();
                    // The blank first batch entry forces an explicit choice, which triggers
                    // txtBatchNo_SelectedIndexChanged to load the balance.
                    drpBatchno.Items.Insert(0, string.Empty);
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtUnitPrice")).Text = ds.Tables[0].Rows[0]["UnitPrice"].ToString();
                    DropDownList drp = (DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID");
                    // Fills the footer warehouse list for the new line, with a blank first entry
                    // so none is preselected.
                    DataTable dt = bllTransferExternal.LoadWH();
                    drp.DataSource = dt;
                    drp.DataTextField = "Name";
                    drp.DataValueField = "ID";
                    drp.DataBind();
                    drp.Items.Insert(0, string.Empty);
                    ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBatchNo")).Focus();
                    Calculations();
                }
                else
                {
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtCode")).Text = string.Empty;
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtBalanceQty")).Text = string.Empty;
                    ((TextBox)grdTransferExternal.FooterRow.FindControl("txtQty")).Text = string.Empty;
                    // Both lists are emptied so that no batch or warehouse of the previous product
                    // can be added with this one.
                    DropDownList drp = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID"));
                    DropDownList drpBatchno = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBatchNo"));
                    drp.Items.Clear();
                    drpBatchno.Items.Clear();
                    Calculations();
                    Common.ShowMessage("This product has no quantity balance in selected source WareHouse", Common.MessageType.Warning, this);
                }
            }
            else
            {
                Common.ShowMessage("Please select source WareHouse.", Common.MessageType.Warning, this);
            }
        }

        /// <summary>
        /// Total quantity is the sum of TransferQty over every row except the add-mode placeholder
        /// at index 0, plus the quantity still typed in the footer. For example, rows 0, 5 and 3
        /// with a footer of 2 give 10. The invariant culture keeps the decimal point as ".".
        /// </summary>
        private void Calculations()
        {
            // An empty footer quantity counts as zero, so the total can be refreshed before a
            // quantity is typed.
            double Total = 0.0000;
            string footerQty = ((TextBox)grdTransferExternal.FooterRow.FindControl("txtQty")).Text;
            if (String.IsNullOrEmpty(footerQty))
            {
                footerQty = "0.0000";
            }
            DataTable dt = (DataTable)ViewState["DtExternal"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Index 0 is skipped because it is the placeholder row in add mode; in edit mode
                // it is a real line.
                if (i != 0 || ViewState["FormMode"].ToString() == EditMode)
                {
                    // Each row's TransferQty must parse as a number in the current culture; a
                    // blank or non-numeric value throws FormatException.
                    Total += Convert.ToDouble(dt.Rows[i]["TransferQty"].ToString());
                }
            }
            Total += Convert.ToDouble(footerQty);
            txtTotalQty.Text = Total.ToString(CultureInfo.InvariantCulture);
        }

        protected void txtName_SelectedIndexChanged1(object sender, EventArgs e)
        {

        }

        protected void txtQty_TextChanged(object sender, EventArgs e)
        {
            ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID")).Focus();
        }

        protected void grdTransferExternal_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        /// <summary>
        /// Loads a saved transfer by ID: Tables[0] of the search result is the header row and
        /// Tables[1] its lines.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!(string.IsNullOrEmpty(ID)))
            {
                DataSet ds = bllTransferExternal.SearchTransfer(ID);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    txtTransferID.Text = ID;
                    txtTransferDate.Text = ds.Tables[0].Rows[0]["TransferDate"].ToString();
                    txtRefNo.Text = ds.Tables[0].Rows[0]["RefNo"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();
                    // Setting Text on the DropDownList selects the item whose value is this
                    // warehouse ID.
                    txtWHLocation.Text = ds.Tables[0].Rows[0]["SWHID"].ToString();
                    txtTotalQty.Text = ds.Tables[0].Rows[0]["TotalQty"].ToString();
                    // Loaded lines are bound without a placeholder, which is why edit mode counts
                    // from row 0 and can delete down to one line.
                    grdTransferExternal.DataSource = ds.Tables[1];
                    grdTransferExternal.DataBind();


                    // Binding recreates the footer, so its warehouse list must be filled again for
                    // any line added after Edit.
                    DropDownList drpWarehouse = (DropDownList)grdTransferExternal.FooterRow.FindControl("txtWHID");
                    DataTable dt = bllTransferExternal.LoadWH();
                    drpWarehouse.DataSource = dt;
                    drpWarehouse.DataTextField = "Name";
                    drpWarehouse.DataValueField = "ID";
                    drpWarehouse.DataBind();
                    drpWarehouse.Items.Insert(0, string.Empty);
                    // The loaded lines become the working table, so Edit, Calculations and later
                    // saves act on this transfer's rows.
                    ViewState["DtExternal"] = ds.Tables[1];
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    // Unknown IDs leave the form cleared and in Find mode, ready for another ID.
                    Common.ShowMessage("No Transfers found against ID " + ID + " !", Common.MessageType.Error, this);
                    ClearForm();
                    ViewState["FormMode"] = FindMode;
                    SetFormMode();
                }
            }
            else
            {
                Common.ShowMessage("Please enter Transfer ID !", Common.MessageType.Error, this);
            }

        }

        protected void txtBatchNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The balance is looked up per product code, batch and source warehouse; an empty
            // result is treated as no stock for that batch.
            string balance = bllTransferExternal.LoadBalance(((DropDownList)grdTransferExternal.FooterRow.FindControl("txtName")).SelectedValue, ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBatchNo")).SelectedValue, txtWHLocation.Text);
            if (!String.IsNullOrEmpty(balance))
            {
                ((TextBox)grdTransferExternal.FooterRow.FindControl("txtBalanceQty")).Text = balance;
                ((TextBox)grdTransferExternal.FooterRow.FindControl("txtQty")).Focus();
                Calculations();
            }
            else
            {
                ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBrand")).Text = string.Empty;

                ((TextBox)grdTransferExternal.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                ((TextBox)grdTransferExternal.FooterRow.FindControl("txtBalanceQty")).Text = string.Empty;
                Calculations();
            }
        }

        protected void lblShow_Click(object sender, EventArgs e)
        {
            // The report result is stored in Session under "IET", and the viewer URL passes that
            // same key in its GetReport query value.
            Session["IET"] = Common.ShowReport(txtTransferID.Text, "GetReport", "stp_TransferExternal_CRUD");

            Response.Redirect("~/Reports/Viewer.aspx?GetReport=IET");
        }

        protected void txtWHLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each source warehouse has its own reference number, so changing the warehouse
            // replaces whatever reference was shown.
            txtRefNo.Text = bllTransferExternal.LoadRefNo(txtWHLocation.Text);
        }

        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Footer dropdown Text is the selected brand's value, passed as the brand ID for the
            // product lookup.
            string brandid = ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtBrand")).Text;
            DropDownList drpProduct = (DropDownList)grdTransferExternal.FooterRow.FindControl("txtName");
            drpProduct.Items.Clear();
            drpProduct.DataSource = BllCommon.LoadProductsBrandWise(brandid);
            drpProduct.DataTextField = "Name";
            // Products use Code as the value, which is what the product, batch and insert handlers
            // read back as the product key.
            drpProduct.DataValueField = "Code";
            drpProduct.DataBind();
            drpProduct.Items.Insert(0, string.Empty);
            ((DropDownList)grdTransferExternal.FooterRow.FindControl("txtName")).Focus();
        }
    }
}
