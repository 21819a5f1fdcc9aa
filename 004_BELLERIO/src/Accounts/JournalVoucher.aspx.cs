/*
 * Runs a journal voucher entry page for a signed-in user: it loads the next voucher number, a
 * template grid and the list of accounts, and lets the user add debit and credit lines before
 * saving the voucher. The grid's lines live in a DataTable kept in ViewState under
 * "DtJournalVoucher". The row commands edit that table and rebind it, and Calculations and
 * Validate total its DebitAmount and CreditAmount columns. ViewState["FormMode"] holds one of four
 * mode strings: SetFormMode turns it into enabled fields and button text, and btnAdd_Click
 * branches on it to insert or update. ShowData loads a stored voucher into Select mode, and the
 * navigation buttons call it with voucher numbers they work out.
 */
using System;
using System.Threading;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

namespace BELLERIO.Accounts
{
    public partial class JournalVoucher : System.Web.UI.Page
    {
        #region DecLaration

        /// <summary>
        /// These strings are the only values written to ViewState["FormMode"]. FindMode also serves
        /// as the caption btnAdd shows in Select and Find modes.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";

        #endregion

        #region Page Event

        /// <summary>
        /// On the first request only, this builds the empty Add form. Later postbacks keep the grid
        /// table and control values from ViewState.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a signed-in user, the encoded current path and query are appended to the
            // login address and the handler stops.
            if (Session[SessionManager.UserID] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
            // A user ID alone is not enough: the rights entry must also be in the session before
            // any rights check runs.
            if (Session[SessionManager.UserRights] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
            
            try
            {
                // Users without view rights for this page are sent to the not-found address
                // instead.
                if (Common.CheckUserRights("JournalVoucher", Common.Permission.CanView))
                {
                    // Returning here on postbacks stops the reload below from replacing the lines
                    // the user added, which live in ViewState.
                    if (IsPostBack) return;
                        
                    // The number comes from BllCommon.GetMaxId over VoucherID in M_JournalVoucher
                    // and is locked. The navigation buttons treat this value minus one as the
                    // newest stored voucher.
                    txtJVID.Text = BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID");
                    txtJVID.Enabled = false;
                    DataTable dt = BLL.bllJournalVoucher.LoadJV();
                    grdJV.DataSource = dt;
                    grdJV.DataBind();
                    // Voucher types fill the type dropdown, with ID as the value and Name as the
                    // text.
                    DataTable dt1 = BLL.bllJournalVoucher.LoadJVType();

                    txtJVType.DataSource = dt1;
                    txtJVType.DataTextField = "Name";
                    txtJVType.DataValueField = "ID";
                    txtJVType.DataBind();
                    // The blank first item means no type is chosen until the user picks one.
                    txtJVType.Items.Insert(0, string.Empty);
                    DataTable dt2 = BLL.bllJournalVoucher.LoadCOA();

                    // The footer list must be filled after grdJV.DataBind, because binding
                    // rebuilds the footer row and its controls. Every rebind further down repeats
                    // this step for the same reason.
                    DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                    ddlItem.DataSource = dt2;
                    ddlItem.DataTextField = "Name";
                    ddlItem.DataValueField = "Code";
                    ddlItem.DataBind();
                    ddlItem.Items.Insert(0, string.Empty);

                    // A template of exactly one row is taken as a placeholder. A GridView bound to
                    // no rows creates no footer row, so the placeholder stays bound but hidden and
                    // becomes the working table.
                    if (((DataTable)grdJV.DataSource).Rows.Count == 1)
                    {
                        grdJV.Rows[0].Visible = false;
                        ViewState["DtJournalVoucher"] = (DataTable)grdJV.DataSource;
                    }

                    // The page starts in Add mode with the header fields and grid enabled.
                    ViewState["FormMode"] = AddMode;
                    SetFormMode();
                }
                else
                {
                    Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                }

            }
            catch (Exception er) when (!(er is ThreadAbortException))
            {
                // The catch filter lets through the ThreadAbortException that Response.Redirect
                // raises when it ends the request, so redirects are not logged as errors. Each log
                // entry is an array of the message, user ID, page name and method name.
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JournalVoucher", "PageLoad" };
                BLL.BllCommon.LogException(arr);
            }
        }

        /// <summary>
        /// Switches the header fields and grid between editable and read-only. The voucher number
        /// box is left out because each mode in SetFormMode sets it separately.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
           
            txtJVType.Enabled = value;
            txtJVDate.Enabled = value;
            grdJV.Enabled = value;
            txtNarrataion.Enabled = value;
            
            // The CSS class is assigned on every call, whether the fields are being enabled or
            // disabled.
            txtJVType.CssClass = "select2 form-control";
        }
        /// <summary>
        /// Maps the mode held in ViewState onto the controls. The mode must be set before this is
        /// called, since a missing value makes ToString throw; a string matching no case leaves the
        /// controls as they are.
        /// </summary>
        private void SetFormMode()
        {
            switch (ViewState["FormMode"].ToString())
            {
                //for Add
                case AddMode:
                    {
                        EnableDisableFields(true);
                        
                        btnAdd.Text = "Save";
                        txtJVID.Enabled = false;
                        
                        btnAdd.Text = "Save";
                        break;
                    }
                //for Select
                case SelectMode:
                    {
                        EnableDisableFields(false);
                        
                        txtJVID.Enabled = false;
                        // In Select mode the button reads "Find". btnAdd_Click has cases only for
                        // Add and Edit, so a click here saves nothing.
                        btnAdd.Text = FindMode;
                       
                        break;
                    }
                //for Edit
                case EditMode:
                    {
                        EnableDisableFields(true);
                        btnAdd.Text = "Update";
                        txtJVID.Enabled = false;
                        btnAdd.Text = "Update";
                        break;
                    }
                //for Find
                case FindMode:
                    {
                        
                        // Find mode locks the voucher fields and opens only the empty number box
                        // for input. Its TextChanged handler then loads the typed voucher through
                        // ShowData.
                        EnableDisableFields(false);
                        txtJVID.Enabled = true;
                        txtJVID.Focus();
                        txtJVID.Text = string.Empty;
                        btnAdd.Text = FindMode;
                        break;
                    }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs when ASP.NET raises TextChanged for the voucher number box, and loads the voucher
        /// with that number.
        /// </summary>
        protected void txtJVID_TextChanged(object sender, EventArgs e)
        {
            ShowData(txtJVID.Text);
        }

        #endregion

        #region General Procedure

        /// <summary>
        /// Loads one voucher. SearchJV's table 0 holds the header row (date, narration, totals,
        /// type) and table 1 holds the lines. An empty ID or a number with no header row shows an
        /// error and leaves the form as it is.
        /// </summary>
        private void ShowData(String ID)
        {
            try
            {
                if (!string.IsNullOrEmpty(ID))
                {
                    DataSet ds = BLL.bllJournalVoucher.SearchJV(ID);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        txtJVID.Text = ID;
                        txtJVDate.Text = ds.Tables[0].Rows[0]["VoucherDate"].ToString();
                        txtNarrataion.Text = ds.Tables[0].Rows[0]["Narration"].ToString();

                        txtTotalDebit.Text = ds.Tables[0].Rows[0]["TotalDebit"].ToString();
                        txtTotalCredit.Text = ds.Tables[0].Rows[0]["TotalCredit"].ToString();
                        grdJV.DataSource = ds.Tables[1];
                        grdJV.DataBind();

                        // Setting Text on a DropDownList selects the item whose value matches, so
                        // JVType must hold a type ID.
                        txtJVType.Text = ds.Tables[0].Rows[0]["JVType"].ToString();

                        txtJVID.Focus();

                        // The stored lines have no placeholder row. This is why row commands hide
                        // row 0 only outside Edit mode, and why Edit saves need just one row.
                        ViewState["DtJournalVoucher"] = ds.Tables[1];
                        // Select mode makes the loaded voucher read-only until Edit is pressed.
                        ViewState["FormMode"] = SelectMode;
                        SetFormMode();
                    }
                    else
                    {
                        Common.ShowMessage("No Journal Voucher found against JV No. " + ID + " !", Common.MessageType.Error, this);
                    }
                }
                else
                {
                    Common.ShowMessage("Please enter Journal Voucher number !", Common.MessageType.Error, this);
                }

            }
            catch (Exception er)
            {
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JournalVoucher", "ShowData" };
                BLL.BllCommon.LogException(arr);
            }
        }

        /// <summary>
        /// Packs the form into the model that SaveJV receives. The totals come from the text boxes
        /// that Calculations fills, not from a fresh sum. If any step throws, the error is logged
        /// and the model is returned with only the fields set before the failure.
        /// </summary>
        private MDL.mdlJournalVoucher SetValues()
        {
            MDL.mdlJournalVoucher mdlJV = new MDL.mdlJournalVoucher();
            try
            {
                mdlJV.VoucherID = txtJVID.Text;
                mdlJV.AddUser = Session[SessionManager.UserID].ToString();
                // The date text is passed through Common.ToMDY before it is stored.
                mdlJV.VoucherDate = Common.ToMDY(txtJVDate.Text);
                // This is the working table itself. In Add mode it still includes the hidden
                // placeholder as its first row.
                mdlJV.dtJournalVoucher = (DataTable)ViewState["DtJournalVoucher"];
                mdlJV.VoucherType = txtJVType.Text;
                mdlJV.Narration = txtNarrataion.Text;
                 mdlJV.TotalCredit = Common.ToDouble(txtTotalCredit.Text);
                mdlJV.TotalDebit = Common.ToDouble(txtTotalDebit.Text);

                //===========check FormMode============\\
                mdlJV.FormMode = ViewState["FormMode"].ToString();
                
            }
            catch (Exception er)
            {
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JournalVoucher", "SetValues" };
                BLL.BllCommon.LogException(arr);
            }
            return mdlJV;
        }

        /// <summary>
        /// Resets only the header fields and totals. The grid and the ViewState table are left
        /// untouched, so callers rebind them separately.
        /// </summary>
        private void ClearForm()
        {
            txtJVID.Text = string.Empty;
            txtJVDate.Text = string.Empty;
            // A SelectedIndex of -1 clears the type selection rather than picking the blank first
            // item.
            txtJVType.SelectedIndex = -1;
            txtNarrataion.Text = string.Empty;
            txtTotalCredit.Text = string.Empty;
            txtTotalDebit.Text = string.Empty;
        }


        #endregion

        #region Button Events

        /// <summary>
        /// Saves a new voucher in Add mode or updates the loaded one in Edit mode. The button is
        /// disabled while the handler runs and enabled again at the end.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
         
            try
            {
                // In Add mode the checks run in order: add rights, at least one real line,
                // balanced totals, a date that parses, and a date that is recent enough. In Edit
                // mode only edit rights, one line and balance are checked.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        {
                            if (Common.CheckUserRights("JournalVoucher", Common.Permission.CanAdd))
                            {

                                //Validation 
                                if (((DataTable)ViewState["DtJournalVoucher"]).Rows.Count > 1)
                                {
                                    // Validate is true only when the line debits and credits are
                                    // equal within a small tolerance.
                                    if (Validate())
                                    {
                                        DateTime docDate;
                                        // TryParse reads the date text in the server's current
                                        // culture, as FormValidate does afterwards.
                                        if (!DateTime.TryParse(txtJVDate.Text, out docDate))
                                        {
                                            Common.ShowMessage("Please enter a valid Doc Date.", Common.MessageType.Error, this);
                                        }
                                        else if (!FormValidate())
                                        {
                                            //Save Data
                                            if (BLL.bllJournalVoucher.SaveJV(SetValues(), true))
                                            {

                                                // After a successful save, the same reset as on
                                                // first load follows: a new number, the template
                                                // grid with its hidden placeholder, and a fresh
                                                // footer account list.
                                                ClearForm();

                                                txtJVID.Text = BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID");
                                                txtJVID.Enabled = false;
                                                DataTable dt = BLL.bllJournalVoucher.LoadJV();
                                                grdJV.DataSource = dt;
                                                grdJV.DataBind();

                                                DataTable dt2 = BLL.bllJournalVoucher.LoadCOA();

                                                DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                                                ddlItem.DataSource = dt2;
                                                ddlItem.DataTextField = "Name";
                                                ddlItem.DataValueField = "Code";
                                                ddlItem.DataBind();
                                                ddlItem.Items.Insert(0, string.Empty);

                                                // The placeholder check and the ViewState reset have
                                                // to follow the rebind. Otherwise the saved lines
                                                // would stay in the working table.
                                                if (((DataTable)grdJV.DataSource).Rows.Count == 1)
                                                {
                                                    grdJV.Rows[0].Visible = false;
                                                    ViewState["DtJournalVoucher"] = (DataTable)grdJV.DataSource;

                                                }

                                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                                ViewState["FormMode"] = AddMode;
                                                SetFormMode();
                                            }
                                            else
                                            {
                                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                            }
                                        }
                                        else
                                        {
                                            Common.ShowMessage("Record can not be saved because Doc Date is more then 60 days old", Common.MessageType.Error, this);
                                        }
                                    }
                                    else
                                    {

                                        Common.ShowMessage("Total Debit and Total Credit Values must be equal.", Common.MessageType.Warning, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("There is no journal voucher entry to save.", Common.MessageType.Warning, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                            }

                            break;
                        }
                    case EditMode:
                        {
                            if (Common.CheckUserRights("JournalVoucher", Common.Permission.CanEdit))
                            {
                                // One row is enough here, because the lines loaded from table 1
                                // contain no placeholder.
                                if (((DataTable)ViewState["DtJournalVoucher"]).Rows.Count >= 1)
                                {
                                    // Edit saves skip the date parsing and the 60-day age check
                                    // that Add saves run.
                                    if (Validate())
                                    {
                                        if (BLL.bllJournalVoucher.SaveJV(SetValues(), false))
                                        {
                                            ClearForm();

                                            txtJVID.Text = BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID");
                                            txtJVID.Enabled = false;
                                            DataTable dt = BLL.bllJournalVoucher.LoadJV();
                                            grdJV.DataSource = dt;
                                            grdJV.DataBind();

                                            DataTable dt2 = BLL.bllJournalVoucher.LoadCOA();

                                            DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                                            ddlItem.DataSource = dt2;
                                            ddlItem.DataTextField = "Name";
                                            ddlItem.DataValueField = "Code";
                                            ddlItem.DataBind();
                                            ddlItem.Items.Insert(0, string.Empty);

                                            if (((DataTable)grdJV.DataSource).Rows.Count == 1)
                                            {
                                                grdJV.Rows[0].Visible = false;
                                                ViewState["DtJournalVoucher"] = (DataTable)grdJV.DataSource;

                                            }

                                            Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                            // A successful update returns the page to Add mode
                                            // with the next voucher number.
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
                                     

                                        Common.ShowMessage("Total Debit and Total Credit Values must be equal.", Common.MessageType.Warning, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("There is no journal voucher entry to save", Common.MessageType.Warning, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                            }

                            break;
                        }
                }
            }
            catch (Exception er)
            {
                // This log entry has a fifth element, the form mode at the time of the error.
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JournalVoucher", "btnAdd_Click", ViewState["FormMode"].ToString() };
                BLL.BllCommon.LogException(arr);
            }
            btnAdd.Enabled = true;
        }
        #endregion

        #region GridView Events

        /// <summary>
        /// Handles the grid's own command names. Each case changes the ViewState table, rebinds the
        /// grid from it, and then restores what the rebind lost: the hidden placeholder and the
        /// footer account list.
        /// </summary>
        protected void grdJV_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                string command = e.CommandName;

                switch (command)
                {                 
                    // This is the "Insert" logic block
                    case "InsertRow":
                    case "UpdateRow":
                        // Insert adds the footer values as a new row; update changes the amounts of
                        // the row being edited, whose account stays.
                        GridViewRow amountRow = command == "UpdateRow" ? grdJV.Rows[grdJV.EditIndex] : grdJV.FooterRow;
                        // Blank amounts are stored as "0". For example, a line with debit 250 and
                        // no credit is stored as 250 and 0.
                        string txtDebit = ((TextBox)amountRow.FindControl("txtDebit")).Text;
                        string txtCredit = ((TextBox)amountRow.FindControl("txtCredit")).Text;
                        if (string.IsNullOrEmpty(txtCredit))
                        {
                            txtCredit = "0";
                        }
                                                
                        if (string.IsNullOrEmpty(txtDebit))
                        {
                            txtDebit = "0";
                        }
                        if (command == "UpdateRow")
                        {
                            // EditIndex is used for both the grid row and the table row. This
                            // works because the grid shows every table row in order, hidden
                            // placeholder included.
                            DataRow editedRow = ((DataTable)ViewState["DtJournalVoucher"]).Rows[grdJV.EditIndex];
                            editedRow["DebitAmount"] = txtDebit;
                            editedRow["CreditAmount"] = txtCredit;
                            // Setting EditIndex to -1 before the rebind makes the edited row
                            // render read-only again.
                            grdJV.EditIndex = -1;
                        }
                        else
                        {
                            // The account code comes from the footer text box, which
                            // txtName_SelectedIndexChanged fills from the chosen account. The name
                            // comes from the dropdown's visible text.
                            string txtCode = ((TextBox)grdJV.FooterRow.FindControl("txtCode")).Text;
                            string txtName = ((DropDownList)grdJV.FooterRow.FindControl("txtName")).SelectedItem.Text;
                            ((DataTable)ViewState["DtJournalVoucher"]).Rows.Add( txtJVID.Text,txtCode, txtName, txtDebit, txtCredit);
                        }
                        grdJV.DataSource = (DataTable)ViewState["DtJournalVoucher"];
                        grdJV.DataBind();
                        // Outside Edit mode, row 0 is the placeholder and is hidden again after
                        // each rebind.
                        if (ViewState["FormMode"].ToString() != EditMode)
                        {
                            grdJV.Rows[0].Visible = false;
                        }
                        DataTable dt = BLL.bllJournalVoucher.LoadCOA();

                        DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                        ddlItem.DataSource = dt;
                        ddlItem.DataTextField = "Name";
                        ddlItem.DataValueField = "Code";
                        ddlItem.DataBind();
                        ddlItem.Items.Insert(0, string.Empty);

                        // The totals are recomputed from the table after each insert or update, so
                        // the boxes always match the lines.
                        Calculations();

                          ((DropDownList)grdJV.FooterRow.FindControl("txtName")).Focus();



                        break;

                    case "EditRow":
                        // The clicked control's NamingContainer is its GridViewRow, which gives
                        // the row index. The cast expects an ImageButton here, while DeleteRow
                        // expects a Button.
                        int editIndex = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;
                        grdJV.EditIndex = editIndex;
                        grdJV.DataSource = (DataTable)ViewState["DtJournalVoucher"];
                        grdJV.DataBind();

                        // Row 0 is hidden only outside Edit mode, where it is the placeholder.
                        if (ViewState["FormMode"].ToString() != EditMode)
                        {
                            grdJV.Rows[0].Visible = false;
                        }
                        // Only the grid changes here: the table is untouched until UpdateRow or
                        // CancelRow.
                        break;

                    // This is the "Delete" logic block
                    case "DeleteRow":

                        // First, we need to get the index of the row to delete
                        int index = ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                        ((DataTable)ViewState["DtJournalVoucher"]).Rows.RemoveAt(index);
                        grdJV.DataSource = (DataTable)ViewState["DtJournalVoucher"];
                        grdJV.DataBind();
                        if (ViewState["FormMode"].ToString() != EditMode)
                        {
                            grdJV.Rows[0].Visible = false;
                        }
                      
                        // An empty table gives a grid with no rows and no footer. Binding the
                        // LoadJV template and hiding its row brings the footer back, so the
                        // account list can be rebound. The ViewState table itself is not replaced.
                        if (grdJV.Rows.Count == 0)
                        {
                            DataTable dt1 = BLL.bllJournalVoucher.LoadJV();
                            grdJV.DataSource = dt1;
                            grdJV.DataBind();
                            grdJV.Rows[0].Visible = false;
                        }
                        DataTable dt2 = BLL.bllJournalVoucher.LoadCOA();

                        DropDownList ddlCoa = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                        ddlCoa.DataSource = dt2;
                        ddlCoa.DataTextField = "Name";
                        ddlCoa.DataValueField = "Code";
                        ddlCoa.DataBind();
                        ddlCoa.Items.Insert(0, string.Empty);

                        Calculations();
                        ((DropDownList)grdJV.FooterRow.FindControl("txtName")).Focus();


                        break;

                    // Leaves edit mode and discards the typed amounts: the table is rebound
                    // unchanged.
                    case "CancelRow":
                        grdJV.EditIndex = -1;
                        grdJV.DataSource = (DataTable)ViewState["DtJournalVoucher"];
                        grdJV.DataBind();

                        if (ViewState["FormMode"].ToString() != EditMode)
                        {
                            grdJV.Rows[0].Visible = false;
                        }
                        DropDownList ddlAccount = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                        ddlAccount.DataSource = BLL.bllJournalVoucher.LoadCOA();
                        ddlAccount.DataTextField = "Name";
                        ddlAccount.DataValueField = "Code";
                        ddlAccount.DataBind();
                        ddlAccount.Items.Insert(0, string.Empty);
                        break;

                }
            }
            catch (Exception er)
            {
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JV", "grdJV_RowCommand" };
                BLL.BllCommon.LogException(arr);
            }
        }

        /// <summary>
        /// Sums DebitAmount and CreditAmount over every row of the working table, the hidden
        /// placeholder included, and writes the totals with the invariant culture. For example,
        /// lines of 500/0 and 0/500 give 500 in both boxes.
        /// </summary>
        private void Calculations()
        {
            try
            {
                double totaldebit = 0;
                double totalcredit = 0;
                DataTable dtJournalVoucher = (DataTable)ViewState["DtJournalVoucher"];
                for (int i = 0; i < dtJournalVoucher.Rows.Count; i++)
                {
                    totaldebit = totaldebit + Common.ToDouble(dtJournalVoucher.Rows[i]["DebitAmount"].ToString());
                    totalcredit = totalcredit + Common.ToDouble(dtJournalVoucher.Rows[i]["CreditAmount"].ToString());
                }
                 
                txtTotalCredit.Text = totalcredit.ToString(CultureInfo.InvariantCulture);
                txtTotalDebit.Text = totaldebit.ToString(CultureInfo.InvariantCulture);
                
            }
            catch (Exception er)
            {
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JV", "Calculations" };
                BLL.BllCommon.LogException(arr);
            }
        }

        private bool FormValidate()
        {

            var value = false;
            // FormValidate returns true to block the save, so btnAdd_Click proceeds only on false.
            // The cutoff is 60 days. Example: a date 61 days back gives TotalDays > 60, and the
            // save is blocked unless GetUserCategory returns 1. The caller has checked that the
            // date parses in the server culture.
            if ((DateTime.Now - Convert.ToDateTime(txtJVDate.Text)).TotalDays > 60)
            {
                // Administrators are exempt from the 60-day limit, so this returns false for them.
                if (Common.GetUserCategory() != (int)Common.UserCategory.Administrator)
                {
                    value = true;
                }
                
            }
            return value;
        }
        /// <summary>
        /// Returns true when the lines balance. For example, debits 0.1 and 0.2 against one credit
        /// of 0.3 differ by about 5.5e-17 as doubles, which is inside the 0.000001 tolerance, so
        /// they count as equal. If an exception occurs, it is logged and the result stays false, so
        /// the caller reports unequal totals.
        /// </summary>
        private bool Validate()
        {
            var value = false;
            try
            {
                double totaldebit = 0;
                double totalcredit = 0;
               
                DataTable dtJournalVoucher = (DataTable)ViewState["DtJournalVoucher"];
                for (int i = 0; i < dtJournalVoucher.Rows.Count; i++)
                {
                    totaldebit = totaldebit + Common.ToDouble(dtJournalVoucher.Rows[i]["DebitAmount"].ToString());
                    totalcredit = totalcredit + Common.ToDouble(dtJournalVoucher.Rows[i]["CreditAmount"].ToString());
                }
                // The sums are compared within a tolerance, not for exact equality, because adding
                // decimal fractions as doubles can leave tiny differences.
                if (Math.Abs(totaldebit - totalcredit) < 0.000001)
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            catch (Exception er)
            {
                string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JV", "Validate" };
                BLL.BllCommon.LogException(arr);
            }
            return value;

        }

        protected void grdJV_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }

        protected void grdJV_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void grdJV_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        protected void grdJV_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }

        protected void grdJV_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

        #endregion

        #region Page level Button Procedure

        /// <summary>
        /// Clears the header and the lines so a voucher can be looked up by typing its number in
        /// Find mode.
        /// </summary>
        public void Find(object sender, EventArgs e)
        {
            ClearForm();

            DataTable dt = (DataTable)ViewState["DtJournalVoucher"];
            // Clearing the rows changes the table held in ViewState, because this is the same
            // object, not a copy.
            dt.Rows.Clear();
            grdJV.DataSource = dt;
            grdJV.DataBind();

            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }

        /// <summary>
        /// Rebuilds the empty Add form the same way the first page load does. It asks only for view
        /// rights; add rights are checked when the voucher is saved.
        /// </summary>
        public void Add(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string currLocation = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + currLocation);
                return;
            }
            var dt = (DataTable)Session[SessionManager.UserRights];
            if (Common.CheckUserRights("JournalVoucher", Common.Permission.CanView))
            {
                
                try
                {

                    // The steps below repeat Page_Load's setup, including the placeholder check
                    // that makes the template the working table.
                    ClearForm();

                    txtJVID.Text = BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID");
                    txtJVID.Enabled = false;
                    DataTable dtJV = BLL.bllJournalVoucher.LoadJV();
                    grdJV.DataSource = dtJV;
                    grdJV.DataBind();
                    DataTable dt1 = BLL.bllJournalVoucher.LoadCOA();

                    DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                    ddlItem.DataSource = dt1;
                    ddlItem.DataTextField = "Name";
                    ddlItem.DataValueField = "Code";
                    ddlItem.DataBind();
                    ddlItem.Items.Insert(0, string.Empty);

                    if (((DataTable)grdJV.DataSource).Rows.Count == 1)
                    {
                        grdJV.Rows[0].Visible = false;
                        ViewState["DtJournalVoucher"] = (DataTable)grdJV.DataSource;

                    }

                    ViewState["FormMode"] = AddMode;
                    SetFormMode();



                }
                catch (Exception er)
                {
                    string[] arr = { er.Message, Session[SessionManager.UserID].ToString(), "JournalVoucher", AddMode };
                    BLL.BllCommon.LogException(arr);
                }
            }
            else
            {
                Response.Redirect(AppSettings.AppKeys.UrlNotFound);
            }

        }

        public void Post()
        {

        }

        /// <summary>
        /// Switches a loaded voucher from Select to Edit mode. From Find mode it warns the user
        /// instead, and in other modes it does nothing.
        /// </summary>
        public void Edit(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                //========COA=========
                DataTable dt1 = BLL.bllJournalVoucher.LoadCOA();

                // The footer account list is filled before the mode changes, so that new lines can
                // be added to the loaded voucher.
                DropDownList ddlItem = (DropDownList)grdJV.FooterRow.FindControl("txtName");
                ddlItem.DataSource = dt1;
                ddlItem.DataTextField = "Name";
                ddlItem.DataValueField = "Code";
                ddlItem.DataBind();
                ddlItem.Items.Insert(0, string.Empty);
                ViewState["FormMode"] = EditMode;
                SetFormMode();
                
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select journal voucher to edit.", Common.MessageType.Warning, this);
                txtJVID.Focus();
            }
        }

        public void First(object sender, EventArgs e)
        {
            // The number "1" is treated as the first voucher. If it does not exist, ShowData
            // reports that nothing was found.
            ShowData("1");
        }

        public void Previous(object sender, EventArgs e)
        {
            // We are using "AddMode" here since we are not in record selection mode. This button is helping to navigate between records directly while we are in Addmode
            if (ViewState["FormMode"].ToString() == AddMode || txtJVID.Text == "") 
            {
                // With no voucher selected, this jumps to the newest one: if GetMaxId returns
                // "15", voucher 14 is shown. Otherwise it steps back by one, for example from 7 to
                // 6, and from 1 to 0, which ShowData reports as not found.
                ShowData((Convert.ToInt32(BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID")) - 1).ToString());
            }
            else
            {
                ShowData((Convert.ToInt32(txtJVID.Text) - 1).ToString());
            }
        }

        public void Next(object sender, EventArgs e)
        {
            // We are using "AddMode" here since we are not in record selection mode. This button is helping to navigate between records directly while we are in Addmode
            if (ViewState["FormMode"].ToString() == AddMode || txtJVID.Text == "")
            {
                // In Add mode, Next also jumps to GetMaxId minus one, the same as Previous and
                // Last.
                ShowData((Convert.ToInt32(BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID")) - 1).ToString());
            }
            else
            {
                // Stepping past the newest voucher reaches a number that is not stored, and
                // ShowData shows its not-found message.
                ShowData((Convert.ToInt32(txtJVID.Text) + 1).ToString());
            }
        }

        public void Last(object sender, EventArgs e)
        {
            // The newest voucher is taken to be one below the value GetMaxId returns.
            ShowData((Convert.ToInt32(BLL.BllCommon.GetMaxId("M_JournalVoucher", "VoucherID")) - 1).ToString());
        }

        #endregion

        protected void txtCOACode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void txtCOACode_SelectedIndexChanged1(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Copies the chosen account's value (its Code) into the footer code box, which InsertRow
        /// reads later. It then moves focus to the debit box and refreshes the totals.
        /// </summary>
        protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((TextBox)grdJV.FooterRow.FindControl("txtCode")).Text = ((DropDownList)grdJV.FooterRow.FindControl("txtName")).SelectedValue;
            ((TextBox)grdJV.FooterRow.FindControl("txtDebit")).Focus();
            Calculations();
        }

        protected void txtName_SelectedIndexChanged1(object sender, EventArgs e)
        {

        }

        protected void grdJV_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {

        }
    }
   
}
