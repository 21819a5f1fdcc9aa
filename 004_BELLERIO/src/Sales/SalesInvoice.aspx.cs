/*
 * Code-behind for a sales invoice entry page, where a header form and an editable grid build,
 * save, update, browse and print invoices. The invoice lines being worked on live in
 * Session["DtInvoice"], and the current mode (Add, Edit, Select or Find) lives in
 * ViewState["FormMode"]. The grid's footer row is the line-entry row: its product, batch and
 * quantity events fill prices and stock. Calculations then recomputes the header totals from the
 * session table. Saving goes through SetValues and bllSales.SaveSaleInvoice, and navigation,
 * search and post-save display all load a stored invoice through ShowData, which switches the page
 * to Select mode.
 */
#region Using Directives

using System;
using System.Threading;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MDL;
using BLL;
using BELLERIO.AppSettings;
#endregion Using Directives
namespace BELLERIO.Sales
{
    /// <summary>
    /// Instance fields are rebuilt on every request, so anything that must survive a postback is
    /// kept in ViewState["FormMode"] or Session["DtInvoice"] rather than in fields.
    /// </summary>
    public class SalesInvoice : Page
    {
        #region Controls
        protected LinkButton lblAdd;
        protected LinkButton lblFind;
        protected LinkButton lblFirst;
        protected LinkButton lblNext;
        protected LinkButton lblPrevious;
        protected LinkButton lblLast;
        protected TextBox txtInvoiceID;
        protected TextBox txtInvoiceDate;
        protected DropDownList txtPOS;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtRefNo;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected TextBox txtRefDate;
        protected RequiredFieldValidator RequiredFieldValidator6;
        protected TextBox txtRemarks;
        protected TextBox txtCustomer;
        protected RequiredFieldValidator RequiredFieldValidator5;
        protected DropDownList txtCOACODE;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected GridView grdSalesInvoice;
        protected TextBox txtRunningBalance;
        protected TextBox txtTotalTax;
        protected TextBox txtDiscount;
        protected TextBox txtGrandTotal;
        protected Button btnAdd;
        protected Button btnPrint;
        protected TextBox txtTaxPercent;
        protected TextBox txtDiscountPercent;
        protected TextBox txtTotalQty;
        #endregion Controls
        #region Valiables
        private string FormMode = string.Empty;
        /// <summary>
        /// These values are compared against ViewState["FormMode"], and FindMode's text is also
        /// written into btnAdd as its caption, so changing a value changes both the mode check and
        /// the button label.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        private readonly DataTable dtFormRights = new DataTable();
        /// <summary>
        /// Working line table; Page_Load, Add and the edit-save path assign the grid's line table
        /// here and then store it in Session["DtInvoice"], which is the copy later requests
        /// actually use.
        /// </summary>
        private DataTable dt = new DataTable();
        #endregion Variables
        #region Form Events
        /// <summary>
        /// First request only: checks login and view rights, assigns the next invoice number, fills
        /// the POS list and the empty line grid, and starts the page in Add mode; postbacks return
        /// early and rely on view state and session.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing user or rights entry sends the user to login with the current path
            // URL-encoded so it can be passed along as a return address.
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
                // Without view rights the user is redirected away; Response.Redirect ends the
                // request with a ThreadAbortException, which the catch filter below lets through
                // unlogged.
                if (Common.CheckUserRights("SalesInvoice",
                        Common.Permission.CanView))
                {
                    // Only the first GET builds the form; rebuilding on postback would overwrite
                    // the user's entries and the session line table.
                    if (IsPostBack) return;

                    // The value shown for a new invoice comes from GetMaxId; the navigation and
                    // post-save code subtract one from this same value to reach the latest stored
                    // invoice.
                    txtInvoiceID.Text = BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID");
                    DataSet ds = bllSales.LoadInvoice();
                    txtPOS.DataSource = ds.Tables[0];
                    txtPOS.DataTextField = "Name";
                    txtPOS.DataValueField = "Code";
                    txtPOS.DataBind();
                    // A blank entry at index 0 means no POS is selected until the user picks one.
                    txtPOS.Items.Insert(0, string.Empty);

                    grdSalesInvoice.DataSource = ds.Tables[1];
                    grdSalesInvoice.DataBind();

                    txtInvoiceID.Enabled = false;

                    BllCommon.BindCOACode(txtCOACODE, "");
                    // Fills the footer row's brand list, which only exists after the grid has been
                    // bound.
                    BllCommon.FillBrandCombo(grdSalesInvoice);

                    // When the line table holds exactly one row, that row is hidden and treated as
                    // a placeholder, and the table becomes the session working set; the add-mode
                    // save later requires more than this one row.
                    if (((DataTable)grdSalesInvoice.DataSource).Rows.Count == 1)
                    {
                        grdSalesInvoice.Rows[0].Visible = false;
                        dt = (DataTable)grdSalesInvoice.DataSource;
                        Session["DtInvoice"] = dt;
                    }

                    ViewState["FormMode"] = AddMode;
                    SetFormMode();
                }
                else
                {
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Log entry order is message, user, page, method; Session["UserID"] was checked
                // non-null above.
                var l = new List<string>
                             {
                                 ex.Message,
                                 Session["UserID"].ToString(),
                                 "SalesInvoice",
                                 "PageLoad"
                             };
                BllCommon.LogException(l);
            }
        }
        #endregion Form Events
        #region Local Methods
        /// <summary>
        /// Applies the mode in ViewState["FormMode"] to the form: which fields are editable, what
        /// btnAdd says, and whether Print shows; an unrecognised mode changes nothing.
        /// </summary>
        private void SetFormMode()
        {
            switch (ViewState["FormMode"].ToString())
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    // Must follow EnableDisableFields(true), which also enables the invoice
                    // number; new numbers come from GetMaxId and must not be typed.
                    txtInvoiceID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;
                case SelectMode:
                    EnableDisableFields(false);
                    // Select and Find lock every field and then reopen only the invoice number, so
                    // the user can type an ID that txtInvoiceID_TextChanged loads.
                    txtInvoiceID.Enabled = true;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = true;
                    break;
                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    txtInvoiceID.Enabled = false;
                    btnPrint.Visible = false;
                    break;
                case FindMode:
                    EnableDisableFields(false);
                    txtInvoiceID.Enabled = true;
                    txtInvoiceID.Focus();
                    // Find mode clears the number so a freshly typed ID raises TextChanged.
                    txtInvoiceID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Returns true when the invoice date is more than four days before now and the user is not
        /// an Administrator; btnAdd_Click saves only when this returns false. Example: a date six
        /// days ago gives TotalDays about 6 &gt; 4, so a non-admin gets true and the save is
        /// refused, while an admin gets false.
        /// </summary>
        private bool FormValidate()
        {
            // Parsed with the current culture; an empty or unparseable date throws, and
            // btnAdd_Click's catch turns that into the generic save error.
            DateTime dtDocDate = Convert.ToDateTime(txtInvoiceDate.Text);
            TimeSpan ts = DateTime.Now - dtDocDate;
            double TotalDays = ts.TotalDays;
            bool valid = false;
            if (TotalDays > 4)
            {
                if (Common.GetUserCategory() != (int)Common.UserCategory.Administrator)
                {
                    valid = true;
                }
            }

            return valid;
        }
        /// <summary>
        /// Toggles the header inputs and the whole grid together; the CSS classes are reassigned on
        /// every call, whatever the value, so the date-picker and select2 styling is kept after
        /// each mode switch.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            txtInvoiceID.Enabled = value;
            txtCOACODE.Enabled = value;
            grdSalesInvoice.Enabled = value;
            txtCustomer.Enabled = value;
            txtInvoiceDate.Enabled = value;
            txtInvoiceDate.CssClass = "date-picker myInput";
            txtPOS.Enabled = value;
            txtCOACODE.CssClass = "date-picker myInput";
            txtPOS.CssClass = "select2 form-control";
            txtRefNo.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value;

        }
        #endregion Local Methods

        #region Button Events

        /// <summary>
        /// Dispatches on the current mode: Add inserts a new invoice, Edit updates the loaded one,
        /// and Select or Find (where the button reads "Find") fall through to default and do
        /// nothing here.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                return;
            }
            //Disabling Save Button
            btnAdd.Enabled = false;
            //Checks if Userrights are empty then Return It to Login Page
            if (Session[SessionManager.UserRights] == null)
            {
                //Redirect to Login Page
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            // The button was disabled above and is re-enabled at the end of this method, including
            // after a caught exception.
            try
            {
                // Check Form State and Execute Functions Accordingly
                switch (ViewState["FormMode"].ToString())
                {
                    //Save Operation
                    case AddMode:
                        //Check if User Has Rights of Adding
                        if (Common.CheckUserRights("SalesInvoice",
                      Common.Permission.CanAdd))
                        {
                            //Check if Bill Qty >0
                            if (((System.Data.DataTable)Session["DtInvoice"]).Rows.Count > 1)
                            {
                                // Check If Doc Date is more then allowed limit
                                if (FormValidate() == false)
                                {

                                    //Resut Save Function True on Sucess Result
                                    if (bllSales.SaveSaleInvoice(SetValues(), "SaveMaster"))
                                    {
                                        //Success Message
                                        Common.ShowMessage("Record has been saved successfully!",
                                         Common.MessageType.Success, this);
                                        // After a successful insert, shows the newest stored
                                        // invoice: if GetMaxId now returns "25", ShowData("24")
                                        // loads the one just saved and switches to Select mode.
                                        ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID")) - 1).ToString());
                                    }
                                    else
                                    {
                                        //Failure Message if System Error
                                        Common.ShowMessage(
                                            "A problem has occurred while saving data!",
                                            Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    // Reached when FormValidate returned true, i.e. a non-admin
                                    // tried to save a date older than four days.
                                    Common.ShowMessage("Record can not be saved because Doc Date is more then 4 days old", Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                //Failure Message if Bill Qty <0
                                Common.ShowMessage(
                                       "No products in Sale Invoice. Please add atleast one product!",
                                       Common.MessageType.Error, this);
                            }
                        }
                        // Without add rights no message is shown and the mode is left unchanged.
                        break;
                    //Update Operation
                    case EditMode:
                        //Check User Rights of Edit
                        if (Common.CheckUserRights("SalesInvoice",
                                    Common.Permission.CanEdit))
                        {
                            //Check if Bill Qty >0
                            if (((System.Data.DataTable)Session["DtInvoice"]).Rows.Count >= 1)
                            {
                                //Resut Save Function True on Sucess Result
                                if (bllSales.SaveSaleInvoice(SetValues(), "Update"))
                                {
                                    // After an update the page resets to a fresh Add form: fields
                                    // cleared, next number assigned, and an empty line grid
                                    // reloaded.
                                    ClearForm();
                                    txtInvoiceID.Text = BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID");
                                    txtInvoiceID.Enabled = false;
                                    DataSet ds = bllSales.LoadInvoice();
                                    // txtPOS is not rebound here, so its existing items stay in
                                    // place from earlier binding.
                                    BllCommon.BindCOACode(txtCOACODE, "");

                                    // Rebinding recreates the footer row, so the product dropdown
                                    // inside it is refilled just below.
                                    grdSalesInvoice.DataSource = ds.Tables[1];
                                    grdSalesInvoice.DataBind();
                                    var ddlProducts = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName");
                                    // "1=1" is passed as the filter, so the footer lists every
                                    // product.
                                    ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                                    ddlProducts.DataTextField = "Name";
                                    ddlProducts.DataValueField = "Code";
                                    ddlProducts.DataBind();
                                    ddlProducts.Items.Insert(0, string.Empty);
                                   

                                    // Same placeholder rule as Page_Load: a single-row table has
                                    // its row hidden and becomes the new session working set.
                                    if (((DataTable)grdSalesInvoice.DataSource).Rows.Count == 1)
                                    {
                                        grdSalesInvoice.Rows[0].Visible = false;
                                        dt = (DataTable)grdSalesInvoice.DataSource;
                                        Session["DtInvoice"] = dt;
                                    }
                                    ViewState["FormMode"] = AddMode;
                                    SetFormMode();

                                    //Success Message
                                    Common.ShowMessage("Record has been saved successfully!",
                                     Common.MessageType.Success, this);
                                }
                                else
                                {
                                    //Failure Message if System Error
                                    Common.ShowMessage(
                                        "A problem has occurred while updating data!",
                                        Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                //Failure Message if Bill Qty <0
                                Common.ShowMessage(
                                "No products in Sales Invoice. Please add atleast one product!",
                                Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            //Failure Message if User Has No Rights
                            Common.ShowMessage(
                                "You are not authorized to perform edit operation",
                                Common.MessageType.Warning, this);
                        }
                        break;
                    // Select and Find modes reach here; lookup in those modes happens through
                    // txtInvoiceID_TextChanged instead.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The mode is appended to the log entry so failures can be told apart between add
                // and update.
                var l = new List<string>
                            {
                                ex.Message,
                                Session[SessionManager.UserID].ToString(),
                                "SalesInvoice",
                                "btnAdd_Click",
                                ViewState["FormMode"].ToString()
                            };
                BllCommon.LogException(l);
                // Any failure, including a bad date or empty total in SetValues, ends here with
                // the generic error message.
                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
            }
            btnAdd.Enabled = true;
        }
        /// <summary>
        /// Blanks the header inputs and points the grid at a freshly loaded DataSet without binding
        /// it; callers rebind the grid or leave the previous rendering in place.
        /// </summary>
        private void ClearForm()
        {
            // SelectedIndex -1 clears the selection; for txtPOS that falls back to the blank entry
            // at index 0.
            txtPOS.SelectedIndex = -1;
            txtCOACODE.SelectedIndex = -1;
            txtCustomer.Text = string.Empty;
            txtGrandTotal.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtTotalTax.Text = string.Empty;
            txtDiscount.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            txtRefDate.Text = string.Empty;
            txtInvoiceDate.Text = string.Empty;
            txtTotalTax.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;

            // This only sets DataSource, and it sets it to the whole DataSet rather than a single
            // table, so nothing is displayed until a caller binds again.
            DataSet ds = bllSales.LoadInvoice();
            grdSalesInvoice.DataSource = ds;
        }

        /// <summary>
        /// Copies the header inputs and the session line table into the model passed to
        /// SaveSaleInvoice; Status is always "Save", and the operation ("SaveMaster" or "Update")
        /// is passed separately by the caller.
        /// </summary>
        private mdlSaleInvoice SetValues()
        {
            var posSale = new mdlSaleInvoice
            {
                COA = txtCOACODE.Text,
                InvoiceID = txtInvoiceID.Text,

                AddUser = Session["UserID"].ToString(),
                InvoiceDate = txtInvoiceDate.Text,
                dtSaleInvoice = (DataTable)Session["DtInvoice"],
                Status = "Save",
                POSID = txtPOS.Text,
                Customer = txtCustomer.Text,
                RefNo = txtRefNo.Text,
                RefDate = txtRefDate.Text,
                Remarks = txtRemarks.Text,
                TotalAmount = Convert.ToDouble(txtGrandTotal.Text),

                TotalDiscount = Convert.ToDouble(txtDiscount.Text),
                TotalTax = Convert.ToDouble(txtTotalTax.Text)


            };
            return posSale;
        }

        /// <summary>
        /// Returns the unfiltered product list, using the same "1=1" filter that fills the footer
        /// product box.
        /// </summary>
        public DataTable GetItems()
        {
            return BllCommon.LoadProducts("1=1");
        }

        #endregion Button Events

        #region GridView Events

        /// <summary>
        /// Leaves grid edit mode without changing the session table and redraws from it; row 0 is
        /// re-hidden as the placeholder unless the page is in Edit mode.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdSalesInvoice.EditIndex = -1;
            grdSalesInvoice.DataSource = (DataTable)Session["DtInvoice"];
            grdSalesInvoice.DataBind();
            if (ViewState["FormMode"].ToString() != EditMode)
                grdSalesInvoice.Rows[0].Visible = false;
        }
        /// <summary>
        /// Loads a stored invoice by ID: header values from Tables[0], lines from Tables[1], which
        /// also replaces Session["DtInvoice"]; on success the page moves to Select mode, and on an
        /// empty ID or no match only a message is shown.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                // Navigation can pass IDs that do not exist, such as "0" from Previous on invoice
                // 1; those reach the not-found branch below.
                DataSet ds = bllSales.SearchSaleInvoice(ID);
             
                if (ds.Tables[0].Rows.Count > 0)
                {
                    txtInvoiceID.Text = ID;
                    txtInvoiceDate.Text = ds.Tables[0].Rows[0]["InvoiceDate"].ToString();
                    txtRefDate.Text = ds.Tables[0].Rows[0]["RefDate"].ToString();
                    txtRefNo.Text = ds.Tables[0].Rows[0]["RefNo"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();

                    // Setting Text on a DropDownList selects the item with that value.
                    txtPOS.Text = ds.Tables[0].Rows[0]["POSID"].ToString();
                    txtCustomer.Text = ds.Tables[0].Rows[0]["Customer"].ToString();

                    txtTotalTax.Text = ds.Tables[0].Rows[0]["TotalTax"].ToString();

                    txtDiscount.Text = ds.Tables[0].Rows[0]["TotalDiscount"].ToString();

                    txtGrandTotal.Text = ds.Tables[0].Rows[0]["TotalAmount"].ToString();
                    txtCOACODE.Text = ds.Tables[0].Rows[0]["COAID"].ToString();
                    // Rebuilds the pre-tax, pre-discount amount that Calculations shows as running
                    // balance: a grand total of 200 with tax 10 and discount 10 gives 200 - 10 +
                    // 10 = 200.
                    txtRunningBalance.Text = (Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTotalTax.Text) + Common.ToDouble(txtDiscount.Text)).ToString();

                    grdSalesInvoice.DataSource = ds.Tables[1];
                    grdSalesInvoice.DataBind();

                    // Stored after binding so the grid row indexes used by RowCommand line up with
                    // the session rows.
                    Session["DtInvoice"] = ds.Tables[1];
                    // Select mode locks editing; the user must press Edit to change this invoice.
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    Common.ShowMessage("No Sale Invoice found against Invoice. " + txtInvoiceID.Text + " !",
                                         Common.MessageType.Error, this);
                }
            }
            else
            {
                Common.ShowMessage(
                    "Please enter Sale Invoice number !",
                    Common.MessageType.Error, this);
            }
        }
        /// <summary>
        /// When a product is chosen in the footer, fills its code, price, tax and discount from
        /// Tables[0] and its batch list from Tables[1] for the selected POS, or blanks the footer
        /// values if nothing comes back; totals are then recomputed.
        /// </summary>
        protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList txtName = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName");
            // Lookup uses the product value and the POS, so prices and batches depend on which POS
            // is selected.
            DataSet ds = BllCommon.LoadProductsWithBatchNoCombo(txtName.SelectedValue, txtPOS.Text);
            if (ds.Tables[0].Rows.Count > 0)
            {
                TextBox txtCode = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtCode");
                txtCode.Text = ds.Tables[0].Rows[0]["Code"].ToString();
                TextBox txtUnitPrice = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtUnitPrice");
                txtUnitPrice.Text = ds.Tables[0].Rows[0]["UnitPrice"].ToString();
                TextBox txtTax = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtTax");
                txtTax.Text = ds.Tables[0].Rows[0]["Tax"].ToString();
                TextBox txtDiscount = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtDiscount");
                txtDiscount.Text = ds.Tables[0].Rows[0]["Discount"].ToString();

                TextBox txtQty = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtQty");
                // Focus moves to quantity, which is the next input the user needs to fill.
                txtQty.Focus();

                DropDownList txtBatchNo = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBatchNo");
                txtBatchNo.DataSource = ds.Tables[1];
                txtBatchNo.DataTextField = "Name";
                txtBatchNo.DataValueField = "Code";
                txtBatchNo.DataBind();
                // Batch list gets a leading blank, and selection is cleared so no batch is chosen
                // by default.
                txtBatchNo.Items.Insert(0, string.Empty);
                txtBatchNo.SelectedIndex = -1;
                // Refreshes the footer amount; with quantity still empty the amount is 0.
                Calculations();
            }
            else
            {
                TextBox txtUnitPrice = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtUnitPrice");
                TextBox txtTax = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtTax");
                TextBox txtDiscount = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtDiscount");
                TextBox txtQty = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtQty");
                TextBox txtAmount = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtAmount");
                txtUnitPrice.Text = string.Empty;
                txtTax.Text = string.Empty;
                txtDiscount.Text = string.Empty;
                txtQty.Text = string.Empty;
                txtAmount.Text = string.Empty;
                // With the footer cleared, the footer amount becomes 0 and the header totals
                // reflect only the lines already added.
                Calculations();
            }

        }
        /// <summary>
        /// Sets the footer amount to unit price times quantity and recomputes header totals from
        /// every saved line in Session["DtInvoice"]; the footer line itself is not part of the
        /// totals until it is inserted.
        /// </summary>
        private void Calculations()
        {
            double GrandTotal = 0;
            double TotalAmount = 0;
            double TotalTax = 0;
            double TotalDisc = 0;
            TextBox txtUnitPrice = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtUnitPrice");
            TextBox txtQty = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtQty");
            string unitPrice = txtUnitPrice.Text;
            string Qty = txtQty.Text;
            // Empty inputs count as zero, so a missing price or quantity gives an amount of 0
            // rather than a conversion error.
            if (string.IsNullOrEmpty(Qty))
            {
                Qty = "0.0000";
            }
            if (string.IsNullOrEmpty(unitPrice))
            {
                unitPrice = "0.0000";

            }
            TextBox txtAmount = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtAmount");
            txtAmount.Text = (Convert.ToDouble(unitPrice) * Convert.ToDouble(Qty)).ToString(CultureInfo.InvariantCulture);
            // Any row whose InvoiceID turns into an empty string (including DBNull) is skipped,
            // which keeps the placeholder row out of the totals.
            DataTable dt = (DataTable)(Session["DtInvoice"]);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["InvoiceID"].ToString() != "")
                {
                    TotalAmount += Convert.ToDouble(dt.Rows[i]["Amount"].ToString());
                    // Tax is a percentage of each line's amount, while discount is an absolute
                    // value: Amount 200, Tax 5, Discount 10 add 200, 10 and 10.
                    TotalTax += (Convert.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100);
                    TotalDisc += Convert.ToDouble(dt.Rows[i]["Discount"].ToString());
                }
            }
            // Running balance holds the plain sum of line amounts, before tax and discount.
            txtRunningBalance.Text = TotalAmount.ToString(CultureInfo.InvariantCulture);
            txtTotalTax.Text = TotalTax.ToString(CultureInfo.InvariantCulture);
            txtDiscount.Text = TotalDisc.ToString(CultureInfo.InvariantCulture);
            // Continuing the example: 200 + 10 - 10 gives a grand total of 200.
            GrandTotal = (TotalAmount + TotalTax - TotalDisc);
            txtGrandTotal.Text = GrandTotal.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Checks the typed quantity against stock for the footer's product, batch, price, POS and
        /// brand; if stock is short it warns and skips recalculation, otherwise it updates totals
        /// and moves focus to the footer save button.
        /// </summary>
        protected void txtQty_TextChanged(object sender, EventArgs e)
        {
            TextBox txtCode = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtCode");
            DropDownList txtBatchNo = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBatchNo");
            TextBox txtUnitPrice = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtUnitPrice");
            DropDownList txtBrand = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBrand");
            TextBox txtQty = (TextBox)grdSalesInvoice.FooterRow.FindControl("txtQty");
            string balance = BLL.bllSales.LoadProductBalance(txtCode.Text, txtBatchNo.Text, txtUnitPrice.Text, txtPOS.SelectedValue, txtBrand.Text);
            double Availabelbalance = Convert.ToDouble(balance);
            double Qty = Common.ToDouble(txtQty.Text);
            // Example: a balance of "5" with quantity 8 gives 5 < 8, so the warning shows and the
            // footer amount keeps its previous value.
            if (Availabelbalance < Qty)
            {
                Common.ShowMessage("Not Enough Stock for Sale ",
                               Common.MessageType.Warning, this);
                return;
            }
            Calculations();
            Button lblSave = (Button)grdSalesInvoice.FooterRow.FindControl("lblSave");
            lblSave.Focus();
        }
        /// <summary>
        /// Handles grid commands; every branch changes or redraws from Session["DtInvoice"], and a
        /// grid row's index is used directly as that table's row index.
        /// </summary>
        protected void grdSalesInvoice_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string cmd = e.CommandName;
            switch (cmd)
            {
                case "InsertRow":
                case "UpdateRow":
                    // InsertRow and UpdateRow share the rebind, brand refill and total refresh
                    // below; only UpdateRow edits an existing session row.
                    if (cmd == "UpdateRow")
                    {
                        // The command button's naming container is the edited grid row, and its
                        // RowIndex selects the matching session row.
                        DataRow line = ((DataTable)Session["DtInvoice"]).Rows[((GridViewRow)((Control)e.CommandSource).NamingContainer).RowIndex];
                        line["Qty"] = ((TextBox)((Control)e.CommandSource).NamingContainer.FindControl("txtQty")).Text;
                        // Only quantity is editable; Amount is recomputed from the stored unit
                        // price: price 12.5 with qty 4 gives "50".
                        line["Amount"] = (Common.ToDouble(line["UnitPrice"].ToString()) * Common.ToDouble(line["Qty"].ToString())).ToString(CultureInfo.InvariantCulture);
                        // Setting EditIndex to -1 leaves edit mode on the next bind.
                        grdSalesInvoice.EditIndex = -1;
                    }
                    else
                    {
                    // The footer values are added positionally, so the array order (invoice ID,
                    // code, name, batch, brand, price, qty, available qty, tax, discount, amount)
                    // must match the column order of the line table loaded from LoadInvoice.
                    var code = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName")).Text;
                    var name = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName")).SelectedItem.Text;
                    var WHID = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtWHID")).Text;
                    var brand = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBrand")).Text;
                    var batchNo = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBatchNo")).Text;
                    var unitPrice = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtUnitPrice")).Text;
                    var qty = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtQty")).Text;
                    var tax = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtTax")).Text;
                    var discount = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtDiscount")).Text;
                    var amount = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtAmount")).Text;
                    var qtyavailable = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtAvailableQTy")).Text;
                    ((DataTable)Session["DtInvoice"]).Rows.Add(new object[] { txtInvoiceID.Text, code, name, batchNo, brand, unitPrice, qty, qtyavailable, tax, discount, amount });
                    }
                    grdSalesInvoice.DataSource = (DataTable)Session["DtInvoice"];
                    grdSalesInvoice.DataBind();
                    // Outside Edit mode row 0 is the placeholder and is hidden after every bind.
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesInvoice.Rows[0].Visible = false;

                    // Binding recreates the footer, so its brand list must be filled again after
                    // each rebind.
                    BllCommon.FillBrandCombo(grdSalesInvoice);
                    // Runs after the table change so the totals include the inserted or updated
                    // line.
                    Calculations();
                    var txtName = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName");
                    txtName.Focus();
                    break;
                case "EditRow":

                    // EditRow comes from an ImageButton, so the cast relies on that control type
                    // in the grid template.
                    var row = (GridViewRow)((ImageButton)e.CommandSource).NamingContainer;
                    var rowindex = row.RowIndex;
                    // Puts the clicked row into edit mode, which exposes its quantity box for
                    // UpdateRow.
                    grdSalesInvoice.EditIndex = rowindex;
                    grdSalesInvoice.DataSource = (DataTable)Session["DtInvoice"];
                    grdSalesInvoice.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesInvoice.Rows[0].Visible = false;
                    break;

                case "DeleteRow":

                    var gvr1 = (GridViewRow)((Button)e.CommandSource).NamingContainer;
                    // The row is removed from the session table by grid index, then the grid and
                    // totals are rebuilt from what remains.
                    var rwi = gvr1.RowIndex;

                    ((DataTable)Session["DtInvoice"]).Rows.RemoveAt(rwi);
                    grdSalesInvoice.DataSource = (DataTable)Session["DtInvoice"];
                    grdSalesInvoice.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesInvoice.Rows[0].Visible = false;
                    BllCommon.FillBrandCombo(grdSalesInvoice);
                    Calculations();
                    // Focus goes to the footer brand box, where entry of the next line starts.
                    var txtBrand = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBrand");
                    txtBrand.Focus();
                    break;

                // Same effect as lblCancel_OnClick: leaves edit mode and redraws from the session
                // table.
                case "CancelRow":
                    grdSalesInvoice.EditIndex = -1;
                    grdSalesInvoice.DataSource = (DataTable)Session["DtInvoice"];
                    grdSalesInvoice.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesInvoice.Rows[0].Visible = false;
                    break;
            }
        }
        #endregion GridView Events
        #region Navigation Events
        /// <summary>
        /// Switches to Find mode: clears the header, blanks and enables the invoice number, and
        /// focuses it so a typed ID triggers txtInvoiceID_TextChanged.
        /// </summary>
        protected void Find(object sender, EventArgs e)
        {
            // The grid is not rebound here, so the lines on screen stay as they were until an
            // invoice is loaded.
            ClearForm();
            txtInvoiceID.Text = string.Empty;
            txtInvoiceID.Enabled = true;
            btnAdd.Text = FindMode;
            ViewState["FormMode"] = FindMode;
            SetFormMode();
            txtInvoiceID.Focus();
        }
        /// <summary>
        /// Rebuilds a fresh Add form the same way Page_Load does on first request, but on demand
        /// during a postback.
        /// </summary>
        protected void Add(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                //Redirect to Login Page
                string url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + url);
                return;
            }
            // A missing rights entry just returns here, without redirecting to login.
            if (Session[SessionManager.UserRights] == null) return;
            try
            {
                // The gate is CanView, not CanAdd; the add right is checked later, when
                // btnAdd_Click saves.
                if (Common.CheckUserRights("SalesInvoice",
                        Common.Permission.CanView))
                {
                    ClearForm();


                    txtInvoiceID.Text = BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID");
                    DataSet ds = bllSales.LoadInvoice();
                    txtPOS.DataSource = ds.Tables[0];
                    txtPOS.DataTextField = "Name";
                    txtPOS.DataValueField = "Code";
                    txtPOS.DataBind();
                    txtPOS.Items.Insert(0, string.Empty);

                    grdSalesInvoice.DataSource = ds.Tables[1];
                    grdSalesInvoice.DataBind();

                    txtInvoiceID.Enabled = false;

                    BllCommon.BindCOACode(txtCOACODE, "");
                    BllCommon.FillBrandCombo(grdSalesInvoice);
                    if (((DataTable)grdSalesInvoice.DataSource).Rows.Count == 1)
                    {
                        grdSalesInvoice.Rows[0].Visible = false;
                        dt = (DataTable)grdSalesInvoice.DataSource;
                        Session["DtInvoice"] = dt;
                    }

                    ViewState["FormMode"] = AddMode;
                    SetFormMode();
                }
                else
                {
                    Response.Redirect(AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                var l = new List<string>
                            {
                                ex.Message,
                                Session["UserID"].ToString(),
                                "SalesInvoice",
                                AddMode
                            };
                BllCommon.LogException(l);
            }
        }
        /// <summary>
        /// Shows the invoice before the current one; in Add mode or with an empty number it jumps
        /// to the latest stored invoice instead.
        /// </summary>
        protected void Previous(object sender, EventArgs e)
        {
            // In Add mode the number shown is the not-yet-saved next ID, so stepping from it would
            // be meaningless; GetMaxId minus one gives the newest stored one.
            if (ViewState["FormMode"].ToString() == AddMode || txtInvoiceID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID")) - 1).ToString());
            }
            else
            {

                // A non-numeric invoice number makes Convert.ToInt32 throw; from invoice 1 this
                // asks for "0", which ShowData reports as not found.
                ShowData((Convert.ToInt32(txtInvoiceID.Text) - 1).ToString());
            }
        }
        /// <summary>
        /// Only a loaded invoice (Select mode) can be switched to Edit; in Find mode the user is
        /// told to pick one first, and other modes are ignored.
        /// </summary>
        protected void Edit(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                ViewState["FormMode"] = EditMode;
                SetFormMode();
                // Entering Edit mode enables the grid footer, so its brand list is filled here.
                BllCommon.FillBrandCombo(grdSalesInvoice);
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select Sales Invoice to edit.",
                    Common.MessageType.Warning, this);
                txtInvoiceID.Focus();
            }
        }
        /// <summary>
        /// Shows the invoice after the current one, with the same fallback to the latest as
        /// Previous; going past the latest reaches ShowData's not-found message.
        /// </summary>
        protected void Next(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == AddMode || txtInvoiceID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID")) - 1).ToString());
            }
            else
            {

                ShowData((Convert.ToInt32(txtInvoiceID.Text) + 1).ToString());
            }
        }
        /// <summary>
        /// Invoice numbers are treated as starting at 1.
        /// </summary>
        protected void First(object sender, EventArgs e)
        {

            ShowData("1");

        }
        /// <summary>
        /// GetMaxId minus one is the newest stored invoice, matching the post-save display.
        /// </summary>
        protected void Last(object sender, EventArgs e)
        {
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID")) - 1).ToString());
        }
        /// <summary>
        /// Printing works only for a loaded invoice: the report data is stored under Session["SI"],
        /// and the viewer receives that key name through its GetReport query value.
        /// </summary>
        protected void lblShow_Click(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                Session["SI"] = Common.ShowReport(txtInvoiceID.Text, "GetReport", "[stp_SaleInvoice_CRUD]");

                // Response.Redirect ends this request, so nothing after it runs.
                Response.Redirect("~/Reports/Viewer.aspx?GetReport=SI");
            }
            else
            {
                Common.ShowMessage("Please select Sales Quotation to Print.", Common.MessageType.Warning, this);
                txtInvoiceID.Focus();
            }
        }
        #endregion Navigation Events
        /// <summary>
        /// Typing an invoice number in Select or Find mode loads it right away.
        /// </summary>
        protected void txtInvoiceID_TextChanged(object sender, EventArgs e)
        {
            ShowData(txtInvoiceID.Text);
        }
        /// <summary>
        /// Choosing a POS fills the reference number from that POS.
        /// </summary>
        protected void txtPOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtRefNo.Text = bllSales.LoadRefNo(txtPOS.Text);
        }
        protected void txtCOACODE_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Looks up the available quantity for the chosen batch, footer product code and selected
        /// POS, and shows it in the footer, where InsertRow later reads it as qtyavailable.
        /// </summary>
        protected void txtBatchNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var batchNo = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBatchNo")).Text;
            var code = ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtCode")).Text;
            var WHID = txtPOS.Text;
           ((TextBox)grdSalesInvoice.FooterRow.FindControl("txtAvailableQTY")).Text =BllCommon.LaodAvailableBalance(batchNo,code,WHID);

        }
        /// <summary>
        /// Narrows the footer product list to the chosen brand, so brand is picked before product.
        /// </summary>
        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {

            var brand = ((DropDownList)grdSalesInvoice.FooterRow.FindControl("txtBrand")).Text;
             
            DropDownList ddlProducts = (DropDownList)grdSalesInvoice.FooterRow.FindControl("txtName");
            // Items are cleared before binding, and a single blank choice is inserted at index 0
            // afterwards.
            ddlProducts.Items.Clear();
            ddlProducts.DataSource = BllCommon.LoadProductsBrandWise(brand);
            ddlProducts.DataTextField = "Name";
            ddlProducts.DataValueField = "Code";
            ddlProducts.DataBind();
            ddlProducts.Items.Insert(0, string.Empty);
        }
    }
}
