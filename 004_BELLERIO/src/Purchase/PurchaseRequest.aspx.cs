/*
 * Code-behind for a purchase request page: a header form (supplier, country, warehouse, reference,
 * remarks) and a grid of product lines, entered through the grid's footer, with totals worked out
 * from those lines. The lines live in a DataTable kept in Session["DtRequest"]. Row 0 of that
 * table is a placeholder that the grid hides and the totals skip, and the grid commands rebind
 * from the table after every change. A mode string in ViewState["FormMode"] (Add, Edit, Select or
 * Find) drives SetFormMode, which enables fields and sets button captions. btnSave_OnClick acts in
 * Add and Edit modes, while ShowData loads a saved request by number, moving to Select mode, from
 * which Edit and printing are allowed. Page_Load must run on the first visit so the mode and
 * session table exist before any postback handler reads them.
 */
using System;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using MDL;

namespace BELLERIO.Purchase
{
	/// <summary>
	/// Shared state across postbacks is ViewState["FormMode"] and Session["DtRequest"]; every
	/// handler that reads the mode calls ToString on it, so it must have been set by Page_Load,
	/// Add, Find, ShowData or a save.
	/// </summary>
	public class PurchaseRequest : Page
    {
        /// <summary>
        /// Protected control fields are wired by ASP.NET to the server controls of the same ID in
        /// the page markup.
        /// </summary>
        protected LinkButton lblAdd;
        protected LinkButton lblFind;
        protected LinkButton lblEdit;
        protected LinkButton lblFirst;
        protected LinkButton lblNext;
        protected LinkButton lblPrevious;
        protected LinkButton lblLast;
        protected TextBox txtPRID;
        protected TextBox txtPRDate;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected DropDownList txtSupplier;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected DropDownList CountryID;
        protected DropDownList txtWareHouse;

        protected RequiredFieldValidator RequiredFieldValidator6;
        protected TextBox txtRefNo;
        protected RequiredFieldValidator RequiredFieldValidator7;
        protected TextBox txtRefDate;
        protected RequiredFieldValidator RequiredFieldValidator8;
        protected TextBox txtRemarks;
        protected GridView grdPurchaseRequest;

        protected TextBox txtRunningBalance;
        protected TextBox txtTotalTax;
        protected TextBox txtTotalDiscount;
        protected TextBox txtGrandTotal;
        protected Button btnAdd;
        protected Button btnPrint;
        protected TextBox txtTaxPercent;
        protected TextBox txtDiscountPercent;
        protected TextBox txtTotalQty;
        string FormMode = String.Empty;

        /// <summary>
        /// These strings are stored in and compared against ViewState["FormMode"]; FindMode is also
        /// shown as the caption of btnAdd in Select and Find modes.
        /// </summary>
        const string AddMode = "Add";
        const string EditMode = "Edit";
        const string SelectMode = "Select";
        const string FindMode = "Find";
        readonly DataTable dtFormRights = new DataTable();
        /// <summary>
        /// A new page instance serves each request, so this field lasts for one request only; the
        /// table kept across postbacks is the one in Session["DtRequest"].
        /// </summary>
        DataTable dt = new DataTable();
        /// <summary>
        /// Runs on every request: the login and rights checks apply each time, but the form is only
        /// set up on the first, non-postback visit.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both the user ID and the rights entry must be in the session; either one missing
            // sends the user to the login page.
            if (Session[SessionManager.UserID] == null)
            {
                // The current path and query are URL-encoded so they travel as one value appended
                // to the login address.
                var urlReferrer =
                    Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + urlReferrer);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var urlReferrer =
                    Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + urlReferrer);
                return;
            }
            try
            {
                // Users without view rights are redirected, and the request ends there.
                if (Common.CheckUserRights("PurchaseRequest", Common.Permission.CanView))
                {
                    // On postbacks the controls keep their values through view state and the lines
                    // stay in the session, so the set-up below is skipped.
                    if (IsPostBack)
                        return;
                    // The value from GetMaxId is shown as the number of the new request, and the
                    // box is disabled so it cannot be typed over in Add mode.
                    txtPRID.Text = BllCommon.GetMaxId("M_purchaseRequest", "PRID");
                    grdPurchaseRequest.DataSource = bllPurchaseRequest.LoadPR();
                    grdPurchaseRequest.DataBind();
                    txtPRID.Enabled = false;

                    BllCommon.LoadSupplier(txtSupplier);
                    BllCommon.BindCountry(CountryID);
                    // A one-row table from LoadPR is the placeholder row alone; only then is it
                    // hidden in the grid and made the session table that the footer commands add
                    // to.
                    if (((DataTable)grdPurchaseRequest.DataSource).Rows.Count == 1)
                    {
                        grdPurchaseRequest.Rows[0].Visible = false;
                        dt = (DataTable)grdPurchaseRequest.DataSource;
                        Session["DtRequest"] = dt;
                    }
                    // The mode has to be in view state before SetFormMode runs, since SetFormMode
                    // reads it from there.
                    ViewState["FormMode"] = AddMode;
                    SetFormMode();
                }
                else
                    Response.Redirect(BELLERIO.AppSettings.AppKeys.UrlNotFound);
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // The filter on this catch lets the ThreadAbortException raised by
                // Response.Redirect end the request without being logged as an error.
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseRequest", "PageLoad" });
            }
        }


        /// <summary>
        /// Handles the form display based on form mode
        /// </summary>
        void SetFormMode()
        {
            // Throws if ViewState["FormMode"] was never set; a value matching none of the four
            // modes leaves the form unchanged.
            var formMode = ViewState["FormMode"].ToString();

            // Add mode: fields open, button saves, and printing is hidden because nothing is saved
            // yet.
            if (formMode == AddMode)
            {
                EnableDisableFields(true);
                btnAdd.Text = "Save";
                txtPRID.Enabled = false;
                btnAdd.Text = "Save";
                btnPrint.Visible = false;
            }

            // Select mode shows a loaded request read-only; only the ID box stays open so another
            // number can be typed, and this is the only mode in which Print is shown.
            if (formMode == SelectMode)
            {
                EnableDisableFields(false);
                txtPRID.Enabled = true;
                btnAdd.Text = FindMode;
                btnPrint.Visible = true;
            }

            // Edit mode opens the fields of the loaded request; the ID box stays disabled so the
            // number being updated cannot change.
            if (formMode == EditMode)
            {
                EnableDisableFields(true);
                btnAdd.Text = "Update";
                txtPRID.Enabled = false;
                btnPrint.Visible = false;
            }

            // Find mode clears and focuses the ID box; the number typed there is loaded by
            // txtPRID_OnTextChanged through ShowData.
            if (formMode == FindMode)
            {
                EnableDisableFields(false);
                txtPRID.Enabled = true;
                txtPRID.Focus();
                txtPRID.Text = string.Empty;
                btnAdd.Text = FindMode;
                btnPrint.Visible = false;
            }
        }


        /// <summary>
        /// Enables/Disables the form controls
        /// </summary>
        void EnableDisableFields(bool value)
        {
            // The ID box and the buttons are left to the caller; SetFormMode sets them per mode
            // after calling this.
            txtPRDate.Enabled = value;
            txtSupplier.Enabled = value;
            grdPurchaseRequest.Enabled = value;
            // The CSS classes are set again on every call, whether fields are being enabled or
            // disabled.
            txtSupplier.CssClass = "select2 form-control";
            txtRefNo.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value;
            CountryID.Enabled = value;
            txtWareHouse.Enabled = value;
        }

        /// <summary>
        /// Each command rebinds the grid from the session table and hides row 0 on the first page;
        /// the add, update and delete commands also refresh the totals.
        /// </summary>
        protected void grdPurchaseRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "InsertRow":
                    // The new line is read from the footer row's text boxes.
                    string txtCode = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtCode"))
                       .Text;
                    string name = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtName")).Text;
                    string brand = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtBrand")).Text;
                    string txtBatchNo = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtBatchNo")).Text;
                    string unitprice = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtUnitPrice")).Text;
                    string qty = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtQty")).Text;
                    // Tax and discount are converted here, unit price and quantity at the Add
                    // below, while the amount is kept as the text that Calculations wrote into the
                    // footer.
                    double tax = Common.ToDouble(((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtTax")).Text);
                    double discount = Common.ToDouble(((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtDiscount")).Text);
                    string txtAmount = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtAmount")).Text;

                    DataTable dtServices = (DataTable)Session["DtRequest"];
                    // Values are added by position, so their order has to match the column order
                    // of the table that LoadPR or SearchPR produced.
                    dtServices.Rows.Add(txtPRID.Text, txtCode, name, Common.ToDouble(unitprice), Common.ToDouble(qty), txtBatchNo, brand, tax, discount, txtAmount);
                    grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
                    grdPurchaseRequest.DataBind();
                    // Row 0 of the first page is the placeholder in every mode (ShowData puts one in
                    // front of the lines of a loaded request).
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;


                    // Totals are worked out after the rebind, from the session table that now
                    // holds the new line.
                    Calculations();
                    TextBox txtACode = (TextBox)(grdPurchaseRequest.FooterRow.FindControl("txtCode"));
                    // Focus returns to the footer code box ready for the next line.
                    txtACode.Focus();

                    break;

                case "UpdateRow":

                    // The updated values come from the footer boxes, not from controls in the row
                    // being edited.
                    string txtCode1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtCode"))
                    .Text;
                    string name1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtName")).Text;
                    string brand1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtBrand")).Text;
                    string txtBatchNo1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtBatchNo")).Text;
                    string unitprice1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtUnitPrice")).Text;
                    string qty1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtQty")).Text;
                    double tax1 = Common.ToDouble(((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtTax")).Text);
                    double discount1 = Common.ToDouble(((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtDiscount")).Text);
                    string txtAmount1 = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtAmount")).Text;

                    DataTable dtServices1 = ((DataTable)Session["DtRequest"]);
                    // The footer values replace the row being edited.
                    dtServices1.Rows[grdPurchaseRequest.PageIndex * grdPurchaseRequest.PageSize + grdPurchaseRequest.EditIndex].ItemArray = new object[] { txtPRID.Text, txtCode1, name1, Common.ToDouble(unitprice1), Common.ToDouble(qty1), txtBatchNo1, brand1, tax1, discount1, txtAmount1 };
                    // Setting EditIndex to -1 before rebinding shows the row as a normal row
                    // again.
                    grdPurchaseRequest.EditIndex = -1;
                    grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
                    grdPurchaseRequest.DataBind();
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;


                    Calculations();
                    TextBox txtACode1 = (TextBox)(grdPurchaseRequest.FooterRow.FindControl("txtCode"));
                    txtACode1.Focus();

                    break;


                case "EditRow":
                    // The row index comes from the GridViewRow containing the clicked image button
                    // and counts from the top of the current page.
                    var rowindex = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;

                    // EditIndex stays page-relative; UpdateRow adds the page offset when it finds
                    // the table row.
                    grdPurchaseRequest.EditIndex = rowindex;
                    grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
                    grdPurchaseRequest.DataBind();
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;
                    break;

                case "DeleteRow":
                    // Example: on PageIndex 1 with PageSize 10, a click in page row 4 removes
                    // table row 1 * 10 + 4 = 14.
                    var dIndex = grdPurchaseRequest.PageIndex * grdPurchaseRequest.PageSize + ((GridViewRow)((System.Web.UI.WebControls.Button)e.CommandSource).NamingContainer).RowIndex;
                    DataTable dtSales = ((DataTable)Session["DtRequest"]);
                    // The grid row's index is relative to its page, so the rows of the pages
                    // before it are added to find the table row.
                    dtSales.Rows.RemoveAt(dIndex);
                    // If the removal empties the table, a blank row is put back so the grid still
                    // has a row 0 to hide and Calculations keeps skipping index 0.
                    if (dtSales.Rows.Count == 0)
                    {
                        dtSales.Rows.InsertAt(dtSales.NewRow(), dIndex);
                        // AcceptChanges marks the table's rows as unchanged.
                        dtSales.AcceptChanges();
                    }

                    grdPurchaseRequest.DataSource = dtSales;
                    grdPurchaseRequest.DataBind();
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;

                    Calculations();

                    // After a delete, focus goes to the footer name box.
                    TextBox txtName = (TextBox)(grdPurchaseRequest.FooterRow.FindControl("txtName"));
                    txtName.Focus();
                    break;


                case "CancelRow":
                    // Leaves edit mode without changing the session table.
                    grdPurchaseRequest.EditIndex = -1;
                    grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
                    grdPurchaseRequest.DataBind();
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;
                    break;
            }
        }

        protected void txtCode_OnSelectedIndexChanged(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves or updates the whole request, depending on the current mode.
        /// </summary>
        protected void btnSave_OnClick(Object sender, EventArgs e)
        {
            btnAdd.Enabled = false;

            // Only the rights entry is checked here; the user ID is read later for SetValues and
            // for logging.
            if (Session[SessionManager.UserRights] == null)
            {
                var urlReferrer =
                    Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + urlReferrer);
                return;
            }
            try
            {
                // Only Add and Edit modes have a case; in Select or Find mode the click changes
                // nothing.
                switch (ViewState["FormMode"].ToString())
                {

                    case AddMode:
                        if (Common.CheckUserRights("PurchaseRequest", Common.Permission.CanAdd))
                        {
                            // More than one row means at least one product line besides the
                            // placeholder.
                            if (((DataTable)Session["DtRequest"]).Rows.Count > 1)
                            {
                                // "SaveMaster" and "Update" are the operation names passed to
                                // SavePurchaseRequest for a new and an existing request.
                                if (bllPurchaseRequest.SavePurchaseRequest(SetValues(), "SaveMaster"))
                                {
                                    // ClearForm rebinds the grid from LoadPR, so the row check
                                    // below sees that new table rather than the saved lines.
                                    ClearForm();

                                    // The next number is fetched again after the save.
                                    txtPRID.Text = BllCommon.GetMaxId("M_purchaseRequest", "PRID");
                                    txtPRID.Enabled = false;
                                    BllCommon.LoadSupplier(txtSupplier);
                                    // The session table is swapped for the fresh placeholder table
                                    // so the saved lines are not carried into the next request.
                                    if (((DataTable)grdPurchaseRequest.DataSource).Rows.Count == 1)
                                    {
                                        grdPurchaseRequest.Rows[0].Visible = false;
                                        dt = (DataTable)grdPurchaseRequest.DataSource;
                                        Session["DtRequest"] = dt;
                                    }
                                    Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                }
                                else
                                    Common.ShowMessage("A problem has occurred while saving data!",
                                        Common.MessageType.Error, this);
                            }
                            else
                                Common.ShowMessage("No products in purchase Request. Please add atleast one product!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Error, this);
                        break;

                    case EditMode:
                        if (Common.CheckUserRights("PurchaseRequest", Common.Permission.CanEdit))
                        {
                            // The table loaded by ShowData starts with a placeholder row too.
                            if (((DataTable)Session["DtRequest"]).Rows.Count > 1)
                            {
                                // The same model is sent as for a new request; only the operation
                                // name differs.
                                if (bllPurchaseRequest.SavePurchaseRequest(SetValues(), "Update"))
                                {
                                    ClearForm();

                                    txtPRID.Text = BllCommon.GetMaxId("M_purchaseRequest", "PRID");
                                    txtPRID.Enabled = false;

                                    BllCommon.LoadSupplier(txtSupplier);
                                    if (((DataTable)grdPurchaseRequest.DataSource).Rows.Count == 1)
                                    {
                                        grdPurchaseRequest.Rows[0].Visible = false;
                                        dt = (DataTable)grdPurchaseRequest.DataSource;
                                        Session["DtRequest"] = dt;
                                    }
                                    // After a successful update the form returns to Add mode,
                                    // ready for a new request.
                                    ViewState["FormMode"] = AddMode;
                                    SetFormMode();
                                    Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                }
                                else
                                    Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                            }
                            else
                                Common.ShowMessage("No products in purchase Request. Please add atleast one product!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Error, this);
                        break;
                }
            }
            catch (Exception ee)
            {
                // The log entry also records the mode the save was attempted in.
                BllCommon.LogException(new[] { ee.Message, Session["UserID"].ToString(), "PurchaseRequest", "btnSave_OnClick", ViewState["FormMode"].ToString() });
            }
            // Reached after a failed save too, since the catch above does not rethrow.
            btnAdd.Enabled = true;
        }


        /// <summary>
        /// Clears all the form fields
        /// </summary>
        void ClearForm()
        {
            // Resets the header fields and rebinds the grid from LoadPR, but leaves
            // Session["DtRequest"] as it is; callers that want a fresh session table set it
            // themselves.
            txtSupplier.SelectedIndex = -1;
            txtGrandTotal.Text = string.Empty;
            txtPRDate.Text = string.Empty;
            CountryID.SelectedIndex = -1;
            // The warehouse list is emptied rather than reset, since its items belong to one
            // country and are loaded again through BindCountryWH.
            txtWareHouse.Items.Clear();
            txtRefDate.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;
            grdPurchaseRequest.DataSource = bllPurchaseRequest.LoadPR();
            grdPurchaseRequest.DataBind();
        }

        /// <summary>
        /// Gets the form values
        /// </summary>
        private mdlPurchaseRequest SetValues()
        {
            // dtPR is the session table as it stands, placeholder row 0 included, and Status is
            // "Save" for both saves and updates; SupplierID is the drop-down's Text, which for a
            // list control is its selected value.
            return new mdlPurchaseRequest
            {
                PRID = txtPRID.Text,
                AddUser = Session["UserID"].ToString(),
                PRDate = txtPRDate.Text,
                dtPR = (DataTable)Session["DtRequest"],
                Status = "Save",
                SupplierID = txtSupplier.Text,
                WarehouseID = txtWareHouse.SelectedValue,
                CountryID = CountryID.SelectedValue,
                RefNo = txtRefNo.Text,
                RefDate = txtRefDate.Text,
                Remarks = txtRemarks.Text
            };
        }
        /// <summary>
        /// Moves the grid to another page of the session table.
        /// </summary>
        protected void grdPurchaseRequest_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];

            // Focus goes to the footer name box.
            TextBox txtAName = (TextBox)(grdPurchaseRequest.FooterRow.FindControl("txtName"));
            txtAName.Focus();
            // The new page index is set before DataBind so that page's rows are the ones rendered.
            grdPurchaseRequest.PageIndex = e.NewPageIndex;
            grdPurchaseRequest.DataBind();
            // Row 0 is the placeholder only on the first page.
            if (grdPurchaseRequest.PageIndex == 0)
                grdPurchaseRequest.Rows[0].Visible = false;
            // Totals cover the whole session table, not just the page shown.
            Calculations();
        }
        protected void grdPurchaseRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Handles the grid's built-in edit event the same way as the EditRow command.
            grdPurchaseRequest.EditIndex = e.NewEditIndex;
            grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
            grdPurchaseRequest.DataBind();
            if (grdPurchaseRequest.PageIndex == 0)
                grdPurchaseRequest.Rows[0].Visible = false;
        }
        protected void grdPurchaseRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }
        protected void grdPurchaseRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        /// <summary>
        /// A quantity change recomputes the footer amount and the totals, then moves focus to the
        /// footer batch number.
        /// </summary>
        protected void txtQty_OnTextChanged(object sender, EventArgs e)
        {
            Calculations();
            TextBox txtBatchNo = (TextBox)(grdPurchaseRequest.FooterRow.FindControl("txtBatchNo"));
            txtBatchNo.Focus();
        }

        /// <summary>
        /// Writes the footer line's amount and the four total boxes; it reads the footer and the
        /// session table but never changes the table.
        /// </summary>
        void Calculations()
        {
            double grandTotal = 0.0;
            double taxTotal = 0.0;
            double runningBalance = 0.0;
            double discountTotal = 0.0;
            // Example: a unit price of 12.5 and a quantity of 4 give a footer amount of 50,
            // written in the invariant culture.
            var price = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtUnitPrice")).Text;
            var Qty = ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtQty")).Text;
            // An empty box counts as zero, so a missing price or quantity gives an amount of 0.
            if (string.IsNullOrEmpty(Qty))
                Qty = "0.0000";
            if (string.IsNullOrEmpty(price))
                price = "0.0000";
            ((TextBox)grdPurchaseRequest.FooterRow.FindControl("txtAmount")).Text = (Common.ToDouble(price) * Common.ToDouble(Qty)).ToString(CultureInfo.InvariantCulture);
            // Row 0 of the session table is the hidden placeholder row, so the loop below sums
            // product lines from index 1 on; the footer line counts once it is added.
            DataTable dt = ((DataTable)Session["DtRequest"]);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i != 0)
                {
                    runningBalance = runningBalance + Convert.ToDouble(dt.Rows[i]["Amount"].ToString());
                    // Tax is a percentage of each line's amount, while discount is summed as a
                    // plain amount. Example: lines of 50 (tax 10, discount 2) and 30 (tax 0,
                    // discount 1) give running 80, tax 5, discount 3.
                    taxTotal += Convert.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100;
                    discountTotal += Convert.ToDouble(dt.Rows[i]["Discount"].ToString());
                }

            }
            txtRunningBalance.Text = runningBalance.ToString(CultureInfo.InvariantCulture);
            txtTotalTax.Text = taxTotal.ToString(CultureInfo.InvariantCulture);
            txtTotalDiscount.Text = discountTotal.ToString(CultureInfo.InvariantCulture);
            // Continuing the example: 80 + 5 - 3 = 82.
            grandTotal = runningBalance + taxTotal - discountTotal;
            txtGrandTotal.Text = grandTotal.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Leaves edit mode, like the CancelRow command.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdPurchaseRequest.EditIndex = -1;
            grdPurchaseRequest.DataSource = (DataTable)Session["DtRequest"];
            grdPurchaseRequest.DataBind();
            if (grdPurchaseRequest.PageIndex == 0)
                grdPurchaseRequest.Rows[0].Visible = false;
        }
        protected void grdPurchaseRequest_OnRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            object item = e.Row.DataItem;

            if (e.Row.RowType != DataControlRowType.DataRow) return;
        }

        /// <summary>
        /// Clears the form and switches to Find mode so a request number can be typed into the ID
        /// box.
        /// </summary>
        public void Find(Object sender, EventArgs e)
        {

            ClearForm();
            txtPRID.Text = string.Empty;
            txtPRID.Enabled = true;
            txtPRID.Focus();
            txtSupplier.Enabled = false;
            grdPurchaseRequest.Enabled = false;
            txtPRDate.Enabled = false;
            txtSupplier.CssClass = "select2 form-control";
            txtPRDate.CssClass = "date-picker myInput";
            btnAdd.Text = FindMode;
            // SetFormMode then applies the Find layout, which again clears and focuses the ID box.
            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }

        /// <summary>
        /// Starts a new request: clears the form, fetches the next number and installs a fresh
        /// placeholder table in the session.
        /// </summary>
        public void Add(Object sender, EventArgs e)
        {
            // Only the user ID is checked here, not the rights entry.
            if (Session["UserID"] == null)
            {
                var urlReferrer =
                    Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + urlReferrer);
                return;
            }

            try
            {
                // ClearForm binds LoadPR once, and the grid is bound again below; the row check
                // reads this second table.
                ClearForm();

                txtPRID.Text = BllCommon.GetMaxId("M_purchaseRequest", "PRID");
                grdPurchaseRequest.DataSource = bllPurchaseRequest.LoadPR();
                grdPurchaseRequest.DataBind();
                txtPRID.Enabled = false;
                // As in Page_Load, a one-row table is hidden and stored as the session table.
                if (((DataTable)grdPurchaseRequest.DataSource).Rows.Count == 1)
                {
                    grdPurchaseRequest.Rows[0].Visible = false;
                    dt = (DataTable)grdPurchaseRequest.DataSource;
                    Session["DtRequest"] = dt;
                }
                txtSupplier.Enabled = true;
                grdPurchaseRequest.Enabled = true;
                txtPRDate.Text = string.Empty;
                txtPRDate.Enabled = true;
                btnAdd.Text = "Save";
                // Add mode is set last so SetFormMode applies the final layout.
                ViewState["FormMode"] = AddMode;
                SetFormMode();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseRequest", AddMode });
            }
        }

        public void Post()
        {
        }

        /// <summary>
        /// Only a request loaded in Select mode can be switched to Edit; in Find mode a warning is
        /// shown, and in Add or Edit mode the click does nothing.
        /// </summary>
        public void Edit(Object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                ViewState["FormMode"] = EditMode;
                SetFormMode();
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select Purchase Request to edit.",
                    Common.MessageType.Warning, this);
                txtPRID.Focus();
            }
        }

        /// <summary>
        /// Loads the request numbered 1.
        /// </summary>
        public void First(Object sender, EventArgs e)
        {
            ShowData("1");
        }
        public void Previous(Object sender, EventArgs e)
        {
            // Since GetMaxId gives the number shown for a new request, one less is the newest
            // saved request. Example: GetMaxId "25" loads 24; from request 24, Previous loads 23;
            // from request 1 it asks for 0, which ShowData reports as not found.
            if ((ViewState["FormMode"].ToString() == AddMode) || (txtPRID.Text == ""))
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseRequest", "PRID")) - 1).ToString());
            else
                ShowData((Convert.ToInt32(txtPRID.Text) - 1).ToString());
        }

        public void Next(Object sender, EventArgs e)
        {
            // In Add mode, or with an empty ID box, Next also goes to the newest saved request
            // rather than stepping forward.
            if ((ViewState["FormMode"].ToString() == AddMode) || (txtPRID.Text == ""))
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseRequest", "PRID")) - 1).ToString());
            else
                ShowData((Convert.ToInt32(txtPRID.Text) + 1).ToString());

        }

        public void Last(Object sender, EventArgs e)
        {
            // The newest saved request is one below the number GetMaxId gives for a new one.
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseRequest", "PRID")) - 1).ToString());
        }




        /// <summary>
        /// Loads whatever number is in the ID box when its text changes.
        /// </summary>
        protected void txtPRID_OnTextChanged(Object sender, EventArgs e)
        {
            ShowData(txtPRID.Text);
        }
        /// <summary>
        /// Loads a saved request by number into the header fields and grid and switches to Select
        /// mode; an unknown number clears the form into Find mode.
        /// </summary>
        void ShowData(string ID)
        {
            // An empty number only shows a message and leaves the form and mode as they are.
            if (!string.IsNullOrEmpty(ID))
            {
                // Table 0 holds the request's header row and table 1 its product lines.
                DataSet dsRequest = bllPurchaseRequest.SearchPR(ID);
                if (dsRequest.Tables[0].Rows.Count > 0)
                {
                    txtPRID.Text = ID;
                    txtPRDate.Text = dsRequest.Tables[0].Rows[0]["PRDate"].ToString();
                    // Setting Text on a drop-down list selects the item with that value.
                    txtSupplier.Text = dsRequest.Tables[0].Rows[0]["SupplierID"].ToString();
                    CountryID.Text = dsRequest.Tables[0].Rows[0]["CountryID"].ToString();
                    // The warehouse list is loaded for the request's country before its warehouse
                    // value is selected, since that item exists only after the country's list is
                    // bound.
                    BllCommon.BindCountryWH(txtWareHouse, CountryID.SelectedValue);
                    txtWareHouse.Text = dsRequest.Tables[0].Rows[0]["WarehouseID"].ToString();
                    txtRefNo.Text = dsRequest.Tables[0].Rows[0]["RefNo"].ToString();
                    txtRefDate.Text = dsRequest.Tables[0].Rows[0]["RefDate"].ToString();
                    txtRemarks.Text = dsRequest.Tables[0].Rows[0]["Remarks"].ToString();
                    // The header column is named "Grand Total", with a space.
                    txtGrandTotal.Text = dsRequest.Tables[0].Rows[0]["Grand Total"].ToString();
                    // The running balance is worked back from the grand total using the tax and
                    // discount boxes as they are now; Calculations below sets all the totals again
                    // from the loaded lines.
                    txtRunningBalance.Text = (Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTotalTax.Text) + Common.ToDouble(txtTotalDiscount.Text)).ToString();

                    // A placeholder row goes in front of the lines, as in LoadPR's table, so the
                    // handlers that hide row 0 and skip it in the totals keep every line.
                    dsRequest.Tables[1].Rows.InsertAt(dsRequest.Tables[1].NewRow(), 0);
                    grdPurchaseRequest.DataSource = dsRequest.Tables[1];
                    grdPurchaseRequest.DataBind();
                    if (grdPurchaseRequest.PageIndex == 0)
                        grdPurchaseRequest.Rows[0].Visible = false;
                    // The loaded lines become the session table, so later grid commands and saves
                    // work on them.
                    Session["DtRequest"] = dsRequest.Tables[1];
                    // Recomputes the totals from the loaded lines; the footer amount comes from
                    // whatever the footer boxes hold.
                    Calculations();
                    // Select mode shows the request read-only and enables printing.
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    // The message includes the number that was asked for.
                    Common.ShowMessage("No purchase Request found against PR No. " + ID + " !", Common.MessageType.Error, this);
                    ClearForm();
                    ViewState["FormMode"] = FindMode;
                    SetFormMode();
                }
            }
            else
            {
                // Nothing is searched for when the number is empty.
                Common.ShowMessage("Please enter purchase Request number !", Common.MessageType.Error, this);
            }
        }

        protected void lblShow_Click(Object sender, EventArgs e)
        {
            // Printing is allowed only for a request loaded in Select mode.
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                // The report data is stored in Session["PR"] and the redirect names PR in the
                // query string.
                Session["PR"] = Common.ShowReport(txtPRID.Text, "GetReport", "[stp_PurchaseRequest_CRUD]");
                Response.Redirect("~/Reports/Viewer.aspx?GetReport=PR");
            }
            else
            {
                Common.ShowMessage("Please select Sales Quotation to Print.", Common.MessageType.Warning, this);
                txtPRID.Focus();
            }
        }

        /// <summary>
        /// Changing the country reloads the warehouse list for it; errors are logged rather than
        /// shown.
        /// </summary>
        protected void CountryID_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BllCommon.BindCountryWH(txtWareHouse, CountryID.SelectedValue);
            }
            catch (Exception ex)
            {

                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "PurchaseRequest", "CountryID_SelectedIndexChanged" });
            }
        }

        protected void txtWareHouse_SelectedIndexChanged(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A unit price change recomputes the footer amount and the totals, like a quantity change.
        /// </summary>
        protected void txtUnitPrice_TextChanged(Object sender, EventArgs e)
        {
            Calculations();
        }
    }
}
