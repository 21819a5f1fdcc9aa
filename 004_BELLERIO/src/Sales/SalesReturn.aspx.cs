/*
 * Drives a sales-return entry form whose line items live in a DataTable kept in
 * Session["DtReturn"]. The grid is always rebound from that table: row commands edit it in place,
 * loading an invoice or an existing return replaces it, and saving sends it off with the header
 * fields. Calculations turns the table into the running balance, tax, discount and grand total
 * boxes. ViewState["FormMode"] holds the current mode across postbacks, and SetFormMode turns it
 * into enabled fields and button captions. Navigation buttons load returns by numeric ID, and
 * printing hands the data to the report viewer through session.
 */
using System;
using System.Threading;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MDL;

namespace BELLERIO.Sales;

public partial class SalesReturn : Page
{
    /// <summary>
    /// Mode names stored in ViewState["FormMode"]; FindMode also serves as btnAdd's caption in
    /// Select and Find modes.
    /// </summary>
    private const string AddMode = "Add";
    private const string EditMode = "Edit";
    private const string SelectMode = "Select";
    private const string FindMode = "Find";
    private string FormMode = string.Empty;
    readonly DataTable dtFormRights = new DataTable();
    /// <summary>
    /// Holds the freshly loaded table only during the current request; Session["DtReturn"] is what
    /// carries it across postbacks.
    /// </summary>
    DataTable dt = new DataTable();
    /// <summary>
    /// Redirects to login when there is no user or no rights table, and sends users without view
    /// rights to the not-found page. Only the first, non-postback request sets up the form.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session[SessionManager.UserID] == null)
        {
            var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
            Response.Redirect(AppSettings.AppKeys.ReturnToLogin + returnUrl);
        }
        else
        {
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (!Common.CheckUserRights("SalesReturn", Common.Permission.CanView))
                    {
                        Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                        return;
                    }
                    // On postback the controls are restored from ViewState, and re-running the
                    // setup would overwrite the user's entries.
                    if (IsPostBack)
                    {
                        return;
                    }

                    // GetMaxId supplies the number for the new return; Last treats this same value
                    // minus one as the newest stored return.
                    txtReturnID.Text = BLL.BllCommon.GetMaxId("M_SaleReturn", "InvoiceID");
                    grdSalesReturn.DataSource = BLL.bllSaleReturn.LoadSaleReturn();
                    grdSalesReturn.DataBind();
                    txtReturnID.Enabled = false;
                    txtInvoiceNo.Items.Clear();
                    BLL.BllCommon.LoadPOS(txtPOS);
                    BLL.BllCommon.BindCOACode(txtCOA, "");

                    // A single-row result is taken as the empty starting grid: row 0 is hidden and
                    // the table becomes Session["DtReturn"], which Calculations, the row commands
                    // and saving all read. Session["DtReturn"] is set here only in that case.
                    if (((DataTable)grdSalesReturn.DataSource).Rows.Count == 1)
                    {
                        grdSalesReturn.Rows[0].Visible = false;
                        dt = (DataTable)grdSalesReturn.DataSource;
                        Session["DtReturn"] = dt;
                    }
                    // The mode is kept in ViewState because page fields are rebuilt on every
                    // postback.
                    ViewState["FormMode"] = AddMode;
                    SetFormMode();
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    // The filter keeps out ThreadAbortException, which Response.Redirect raises,
                    // so redirects are not logged as errors.
                    BLL.BllCommon.LogException([ex.Message, Session["UserID"].ToString(), "SalesReturn", "PageLoad"]);
                }
            }
            else
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + returnUrl);
            }
        }
    }

    private void BindWH()
    {
        BLL.BllCommon.LoadPOS(txtPOS);
    }

    /// <summary>
    /// Maps the stored mode to field state. Select and Find leave only txtReturnID editable, so the
    /// user can type another ID to look up.
    /// </summary>
    private void SetFormMode()
    {
        switch (ViewState["FormMode"].ToString())
        {
            case AddMode:
                EnableDisableFields(true);
                btnAdd.Text = "Save";
                txtReturnID.Enabled = false;
                btnAdd.Text = "Save";
                btnPrint.Visible = false;
                break;
            case SelectMode:
                EnableDisableFields(false);
                txtReturnID.Enabled = true;
                btnAdd.Text = FindMode;
                // Print appears only in Select mode, the one mode in which lblShow_Click will
                // build a report.
                btnPrint.Visible = true;
                break;
            case EditMode:
                EnableDisableFields(true);
                btnAdd.Text = "Update";
                txtReturnID.Enabled = false;
                btnPrint.Visible = false;
                break;
            case FindMode:
                EnableDisableFields(false);
                txtReturnID.Enabled = true;
                txtReturnID.Focus();
                txtReturnID.Text = string.Empty;
                btnAdd.Text = FindMode;
                btnPrint.Visible = false;
                break;
        }
    }

    /// <summary>
    /// Turns every header input and the grid on or off together, and resets the CSS classes each
    /// time so the select2 and date-picker styling stays in place.
    /// </summary>
    private void EnableDisableFields(bool value)
    {
        txtReturnID.Enabled = value;
        grdSalesReturn.Enabled = value;
        txtCOA.Enabled = value;
        txtPOS.Enabled = value;
        txtReturnDate.Enabled = value;
        txtPOS.CssClass = "select2 form-control";
        txtCOA.CssClass = "select2 form-control";
        txtInvoiceNo.Enabled = value;
        txtInvoiceDate.Enabled = value;
        txtInvoiceDate.CssClass = "date-picker myInput";
        txtReturnDate.CssClass = "date-picker myInput";
        txtRemarks.Enabled = value;
    }

    /// <summary>
    /// Saves a new return when the mode is Add; in the other modes the switch does nothing. The
    /// button is disabled during the work and turned back on after the try block, so a failed save
    /// still leaves it usable.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        if (Session[SessionManager.UserID] != null)
        {
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserRights] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + returnUrl);
            }
            else
            {
                try
                {
                    switch (ViewState["FormMode"].ToString())
                    {
                        case AddMode:
                            if (Common.CheckUserRights("SalesReturn", Common.Permission.CanAdd))
                            {
                                // Rows with an empty ProductCode do not count, so there must be at
                                // least one real product line before anything is saved.
                                if (((DataTable)Session["DtReturn"]).Select("ProductCode <> ''").Length > 0)
                                {
                                    // SetValues gathers the header fields and the session line
                                    // table into one model; SaveSaleReturn reports success as a
                                    // bool.
                                    var result = BLL.bllSaleReturn.SaveSaleReturn(SetValues(), "Save");
                                    if (result)
                                    {
                                        // After a save the form goes back to the same blank state
                                        // as the first page load, with the next return number.
                                        ClearForm();
                                        txtReturnID.Text = BLL.BllCommon.GetMaxId("M_SaleReturn", "InvoiceID");
                                        grdSalesReturn.DataSource = BLL.bllSaleReturn.LoadSaleReturn();
                                        grdSalesReturn.DataBind();
                                        txtReturnID.Enabled = false;

                                        if (((DataTable)grdSalesReturn.DataSource).Rows.Count == 1)
                                        {
                                            grdSalesReturn.Rows[0].Visible = false;
                                            dt = (DataTable)grdSalesReturn.DataSource;
                                            Session["DtReturn"] = dt;
                                        }

                                        Common.ShowMessage("Record has been saved successfully!",
                                        Common.MessageType.Success, this);
                                    }
                                    else
                                    {
                                        Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("No products in Sale Return. Please add atleast one product!",
                                                Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Error, this);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The form mode is logged as well, since it decides which branch was running.
                    BLL.BllCommon.LogException([ex.Message, Session[SessionManager.UserID].ToString(), "SalesReturn", "btnAdd_Click", ViewState["FormMode"].ToString()]);
                }
                btnAdd.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Resets the header and total fields only; the grid, Session["DtReturn"] and txtReturnID are
    /// left as they are.
    /// </summary>
    private void ClearForm()
    {
        txtPOS.SelectedIndex = -1;
        txtCOA.SelectedIndex = -1;
        txtInvoiceNo.SelectedIndex = -1;
        txtGrandTotal.Text = string.Empty;
        txtRemarks.Text = string.Empty;
        txtTax.Text = string.Empty;
        txtDiscount.Text = string.Empty;
        txtInvoiceNo.Text = string.Empty;
        txtInvoiceDate.Text = string.Empty;
        txtReturnDate.Text = string.Empty;
        txtTax.Text = string.Empty;
        txtRunningBalance.Text = string.Empty;
    }

    private mdlSaleReturn SetValues()
    {
        return new mdlSaleReturn
        {
            InvoiceID = txtReturnID.Text,
            AddUser = Session["UserID"].ToString(),
            InvoiceDate = Common.ToMDY(txtReturnDate.Text),
            dtSaleReturn = (DataTable)Session["DtReturn"],
            Status = "Save",
            POSID = txtPOS.Text,
            COA = txtCOA.Text,
            RefNo = txtInvoiceNo.Text,
            RefDate = Common.ToMDY(txtInvoiceDate.Text),
            Remarks = txtRemarks.Text,
            TotalAmount = Common.ToDouble(txtGrandTotal.Text),
            TotalDiscount = Common.ToDouble(txtDiscount.Text),
            TotalTax = Common.ToDouble(txtTax.Text),
        };
    }

    /// <summary>
    /// Leaves row edit mode and rebinds from the session table, hiding row 0 the same way the first
    /// load does.
    /// </summary>
    protected void lblCancel_OnClick(object sender, EventArgs e)
    {
        grdSalesReturn.EditIndex = -1;
        grdSalesReturn.DataSource = (DataTable)Session["DtReturn"];
        grdSalesReturn.DataBind();
        grdSalesReturn.Rows[0].Visible = false;
    }

    /// <summary>
    /// Loads the lines of the chosen sale invoice into the grid. They replace Session["DtReturn"],
    /// and the totals are recomputed.
    /// </summary>
    private void ShowInvoiceData(string ID)
    {
        if (!string.IsNullOrEmpty(ID))
        {
            DataSet dsSaleReturn = BLL.bllSaleReturn.LoadSaleInvoice(ID);


            if (dsSaleReturn.Tables[0].Rows.Count > 0)
            {
                txtInvoiceNo.Text = ID;
                grdSalesReturn.DataSource = dsSaleReturn.Tables[0];
                grdSalesReturn.DataBind();
                Session["DtReturn"] = (DataTable)grdSalesReturn.DataSource;
                Calculations();
            }
            else
            {
                Common.ShowMessage("No Sale Return found against Return. " + txtReturnID.Text + " !", Common.MessageType.Error, this);
            }
        }
        else
        {
            Common.ShowMessage("Please enter Sale Return number !", Common.MessageType.Error, this);
        }
    }

    /// <summary>
    /// Loads a saved return: Tables[0] row 0 fills the header, and Tables[1] holds the line items.
    /// The mode is set to Select before the fields are filled, because LoadSaleInvoiceID receives
    /// it below.
    /// </summary>
    private void ShowData(string ID)
    {
        if (!string.IsNullOrEmpty(ID))
        {
            DataSet dsSaleReturn = BLL.bllSaleReturn.SearchSaleReturn(ID);


            if (dsSaleReturn.Tables[0].Rows.Count > 0)
            {
                ViewState["FormMode"] = SelectMode;
                txtReturnID.Text = ID;
                txtReturnDate.Text = dsSaleReturn.Tables[0].Rows[0]["InvoiceDate"].ToString();
                txtInvoiceDate.Text = dsSaleReturn.Tables[0].Rows[0]["RefDate"].ToString();
                txtRemarks.Text = dsSaleReturn.Tables[0].Rows[0]["Remarks"].ToString();
                txtPOS.Text = dsSaleReturn.Tables[0].Rows[0]["POSID"].ToString();
                txtCOA.Text = dsSaleReturn.Tables[0].Rows[0]["COAID"].ToString();
                txtTax.Text = dsSaleReturn.Tables[0].Rows[0]["TotalTax"].ToString();
                txtDiscount.Text = dsSaleReturn.Tables[0].Rows[0]["TotalDiscount"].ToString();
                txtGrandTotal.Text = dsSaleReturn.Tables[0].Rows[0]["TotalAmount"].ToString();
                // Rebuilds the running balance from the stored totals by undoing Calculations'
                // formula: grand 1100, tax 150 and discount 50 give 1100 - 150 + 50 = 1000.
                txtRunningBalance.Text = (Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTax.Text) + Common.ToDouble(txtDiscount.Text)).ToString();
                txtInvoiceNo.Items.Clear();
                // The invoice list for the return's POS is rebound before RefNo is assigned, so
                // the stored invoice number can be found in the list; the blank item sits at index
                // 0.
                txtInvoiceNo.DataSource = BLL.bllSaleReturn.LoadSaleInvoiceID(txtPOS.Text, ViewState["FormMode"].ToString());
                txtInvoiceNo.DataTextField = "ID";
                txtInvoiceNo.DataValueField = "ID";
                txtInvoiceNo.DataBind();
                txtInvoiceNo.Items.Insert(0, string.Empty);
                txtInvoiceNo.Text = dsSaleReturn.Tables[0].Rows[0]["RefNo"].ToString();

                grdSalesReturn.DataSource = dsSaleReturn.Tables[1];
                grdSalesReturn.DataBind();
                // The loaded lines become the session table, so later edits and totals work on
                // this return.
                Session["DtReturn"] = dsSaleReturn.Tables[1];
                SetFormMode();
            }
            else
            {
                Common.ShowMessage("No Sale Return found against Return. " + txtReturnID.Text + " !", Common.MessageType.Error, this);
            }
        }
        else
        {
            Common.ShowMessage("Please enter Sale Return number !", Common.MessageType.Error, this);
        }
    }

    /// <summary>
    /// Fills the footer entry row from the first product row returned for the chosen product, then
    /// recomputes; when nothing is found, the footer fields are cleared instead.
    /// </summary>
    protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
    {
        DataTable dt = BLL.BllCommon.LoadProducts(
            ((DropDownList)grdSalesReturn.FooterRow.FindControl("txtName")).SelectedValue);

        if (dt.Rows.Count > 0)
        {
            {
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtCode")).Text = dt.Rows[0]["Code"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtBrand")).Text =
                    dt.Rows[0]["Brand"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtBatchNo")).Text =
                    dt.Rows[0]["BatchNo"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtUnitPrice")).Text =
                    dt.Rows[0]["UnitPrice"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtTax")).Text =
                    dt.Rows[0]["TaxPer"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtDiscount")).Text =
                    dt.Rows[0]["PurchaseDiscper"].ToString();
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtQty")).Focus();
                Calculations();
            }
        }
        else
        {
            {
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtBrand")).Text = string.Empty;
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtTax")).Text = string.Empty;
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtQty")).Text = string.Empty;
                ((TextBox)grdSalesReturn.FooterRow.FindControl("txtAmount")).Text = string.Empty;
                Calculations();
            }
        }
    }

    /// <summary>
    /// The footer Amount is unit price times quantity. The totals cover only the rows already in
    /// Session["DtReturn"], not the footer row being entered. Example: rows (Amount 200, Tax 10,
    /// Discount 5) and (Amount 100, Tax 0, Discount 0) give running 300, tax 200*10/100 = 20,
    /// discount 5, grand 300 + 20 - 5 = 315.
    /// </summary>
    private void Calculations()
    {
        double netTotal = 0;
        double runningBalance = 0;
        double totalTax = 0;
        double totalDiscount = 0;
        string price = ((TextBox)grdSalesReturn.FooterRow.FindControl("txtUnitPrice")).Text;
        string qty = ((TextBox)grdSalesReturn.FooterRow.FindControl("txtQty")).Text;

        if (string.IsNullOrEmpty(qty))
        {
            qty = "0.0000";
        }

        if (string.IsNullOrEmpty(price))
        {
            price = "0.0000";
        }

        ((TextBox)grdSalesReturn.FooterRow.FindControl("txtAmount")).Text =
            (Convert.ToDouble(price) * Convert.ToDouble(qty)).ToString(System.Globalization.CultureInfo.InvariantCulture);

        DataTable dt = (DataTable)Session["DtReturn"];

        for (var i = 0; i < dt.Rows.Count; i++)
        {
            runningBalance += Common.ToDouble(dt.Rows[i]["Amount"].ToString());
            // Tax is a percentage applied to each row's Amount, while Discount is summed exactly
            // as stored.
            totalTax += Common.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100;
            totalDiscount += Common.ToDouble(dt.Rows[i]["Discount"].ToString());
        }

        txtRunningBalance.Text = runningBalance.ToString(System.Globalization.CultureInfo.InvariantCulture);
        txtTax.Text = totalTax.ToString(System.Globalization.CultureInfo.InvariantCulture);
        txtDiscount.Text = totalDiscount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        netTotal = runningBalance + totalTax - totalDiscount;
        txtGrandTotal.Text = netTotal.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Refreshes the footer amount and totals, then moves focus to the footer save button.
    /// </summary>
    protected void txtQty_TextChanged(object sender, EventArgs e)
    {
        Calculations();
        ((Button)grdSalesReturn.FooterRow.FindControl("lblSave")).Focus();
    }

    /// <summary>
    /// The grid is bound straight from Session["DtReturn"], so a grid row index is also the index
    /// of that table's row.
    /// </summary>
    protected void grdSalesReturn_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        switch (e.CommandName)
        {
            case "UpdateRow":
                GridViewRow rowUpdate = (GridViewRow)((LinkButton)e.CommandSource).NamingContainer;
                int rowIndex = rowUpdate.RowIndex;
                string qty = ((TextBox)grdSalesReturn.Rows[rowIndex].FindControl("txtQty")).Text;
                DataTable dt = (DataTable)Session["DtReturn"];
                dt.Rows[rowIndex]["Qty"] = qty;
                // Stores Qty and recomputes Amount as UnitPrice times Qty: unit price 12.5 and
                // quantity 4 give "50".
                dt.Rows[rowIndex]["Amount"] = (Common.ToDouble(dt.Rows[rowIndex]["UnitPrice"].ToString()) * Common.ToDouble(qty)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                grdSalesReturn.DataSource = dt;
                // EditIndex is reset before rebinding so the row shows its read-only template
                // again.
                grdSalesReturn.EditIndex = -1;
                grdSalesReturn.DataBind();
                Calculations();
                break;
            case "EditRow":
                GridViewRow rowEdit = (GridViewRow)((LinkButton)e.CommandSource).NamingContainer;
                int rowIndex2 = rowEdit.RowIndex;
                // The focus call comes after DataBind because rebinding recreates the row's
                // controls, including the edit-template txtQty.
                grdSalesReturn.EditIndex = rowIndex2;
                grdSalesReturn.DataSource = (DataTable)Session["DtReturn"];
                grdSalesReturn.DataBind();
                ((TextBox)grdSalesReturn.Rows[rowIndex2].FindControl("txtQty")).Focus();
                break;
            case "DeleteRow":
                // Delete is raised by a Button, unlike the LinkButtons of the other commands, so
                // the cast differs here.
                GridViewRow rowDel = (GridViewRow)((Button)e.CommandSource).NamingContainer;
                int rowIndex3 = rowDel.RowIndex;
                ((DataTable)Session["DtReturn"]).Rows.RemoveAt(rowIndex3);
                grdSalesReturn.DataSource = (DataTable)Session["DtReturn"];
                grdSalesReturn.DataBind();
                Calculations();
                break;
            case "CancelRow":
                grdSalesReturn.EditIndex = -1;
                grdSalesReturn.DataSource = (DataTable)Session["DtReturn"];
                grdSalesReturn.DataBind();
                break;
        }
    }

    protected void txtInvoiceNo_TextChanged(object sender, EventArgs e)
    {
        // Picking an invoice loads its lines as the return's line items.
        ShowInvoiceData(txtInvoiceNo.Text);
    }

    /// <summary>
    /// Clears the header and switches to Find mode so a return number can be typed;
    /// txtReturnID_TextChanged then loads it.
    /// </summary>
    protected void Find(object sender, EventArgs e)
    {
        ClearForm();
        txtReturnID.Text = string.Empty;
        txtReturnID.Enabled = true;
        btnAdd.Text = FindMode;
        ViewState["FormMode"] = FindMode;
        SetFormMode();
        txtReturnID.Focus();
    }

    /// <summary>
    /// Resets the form for a new return, following the same steps as the first page load. Rights
    /// are read straight from the UserRights table: the row whose trimmed Name is "SalesReturn", at
    /// the CanView column index, cast to bool. No matching row gives null and more than one makes
    /// SingleOrDefault throw; either exception lands in the catch and is logged.
    /// </summary>
    protected void Add(object sender, EventArgs e)
    {
        if (Session[SessionManager.UserID] == null)
        {
            var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
            Response.Redirect(AppSettings.AppKeys.ReturnToLogin + returnUrl);
        }
        else
        {
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if ((bool)((DataTable)Session[SessionManager.UserRights]).Rows.OfType<DataRow>().Select(x => x).Where(x => x.Field<string>("Name").Trim() == "SalesReturn").SingleOrDefault()[(int)Common.Permission.CanView])
                    {
                        ClearForm();
                        txtInvoiceNo.Items.Clear();
                        txtReturnID.Text = BLL.BllCommon.GetMaxId("M_SaleReturn", "InvoiceID");
                        grdSalesReturn.DataSource = BLL.bllSaleReturn.LoadSaleReturn();
                        grdSalesReturn.DataBind();
                        txtReturnID.Enabled = false;
                        BLL.BllCommon.LoadPOS(txtPOS);
                        BLL.BllCommon.BindCOACode(txtCOA, "");

                        if (((DataTable)grdSalesReturn.DataSource).Rows.Count == 1)
                        {
                            grdSalesReturn.Rows[0].Visible = false;
                            dt = (DataTable)grdSalesReturn.DataSource;
                            Session["DtReturn"] = dt;
                        }

                        ViewState["FormMode"] = AddMode;
                        SetFormMode();
                    }
                    else
                    {
                        Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    BLL.BllCommon.LogException([ex.Message, Session["UserID"].ToString(), "SalesReturn", "PageLoad"]);
                }
            }
        }
    }

    /// <summary>
    /// Edit mode can only be reached from Select mode; Find mode gets a warning, and the other
    /// modes are left as they are.
    /// </summary>
    protected void Edit(object sender, EventArgs e)
    {
        if (ViewState["FormMode"].ToString() == SelectMode)
        {
            ViewState["FormMode"] = EditMode;
            SetFormMode();
        }
        else if (ViewState["FormMode"].ToString() == FindMode)
        {
            Common.ShowMessage("Please select Sales Return to edit.", Common.MessageType.Warning, this);
            txtReturnID.Focus();
        }
    }

    /// <summary>
    /// With no current ID this jumps to the newest return; otherwise it loads ID minus one, so "7"
    /// loads "6" and "1" asks for "0", which ShowData reports as not found. The ID must be numeric
    /// for Convert.ToInt32.
    /// </summary>
    protected void Previous(object sender, EventArgs e)
    {
        if (txtReturnID.Text == "") { Last(sender, e); return; }
        ShowData((Convert.ToInt32(txtReturnID.Text) - 1).ToString());
    }

    protected void Last(object sender, EventArgs e)
    {
        // GetMaxId returns the next free number, so "25" loads return "24".
        ShowData((Convert.ToInt32(BLL.BllCommon.GetMaxId("M_SaleReturn", "InvoiceID")) - 1).ToString());
    }

    protected void First(object sender, EventArgs e)
    {
        // Return IDs are taken to start at 1.
        ShowData("1");
    }

    protected void Next(object sender, EventArgs e)
    {
        if (txtReturnID.Text == "") { Last(sender, e); return; }
        ShowData((Convert.ToInt32(txtReturnID.Text) + 1).ToString());
    }

    /// <summary>
    /// Stores the report data in Session["SR"] and redirects to Viewer.aspx with GetReport=SR; the
    /// viewer reads the data back under that key and loads the report file mapped to "SR".
    /// </summary>
    protected void lblShow_Click(object sender, EventArgs e)
    {
        if (ViewState["FormMode"].ToString() == SelectMode)
        {
            Session["SR"] = Common.ShowReport(txtReturnID.Text, "GetReport", "[stp_SaleReturn_CRUD]");
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=SR");
        }
        else
        {
            Common.ShowMessage("Please select Sales Quotation to Print.", Common.MessageType.Warning, this);
            txtReturnID.Focus();
        }
    }

    protected void txtReturnID_TextChanged(object sender, EventArgs e)
    {
        // Typing a return number in Select or Find mode loads that return at once.
        ShowData(txtReturnID.Text);
    }

    /// <summary>
    /// Rebinds the invoice list for the chosen POS and current mode. The blank first item leaves no
    /// invoice chosen until the user picks one, which raises txtInvoiceNo_TextChanged.
    /// </summary>
    protected void txtPOS_SelectedIndexChanged(object sender, EventArgs e)
    {
        txtInvoiceNo.Items.Clear();
        txtInvoiceNo.DataSource = BLL.bllSaleReturn.LoadSaleInvoiceID(txtPOS.Text, ViewState["FormMode"].ToString());
        txtInvoiceNo.DataTextField = "ID";
        txtInvoiceNo.DataValueField = "ID";
        txtInvoiceNo.DataBind();
        txtInvoiceNo.Items.Insert(0, string.Empty);
    }
}
