/*
 * Runs a web form for entering and viewing purchase returns: a header (return ID, supplier,
 * warehouse, dates, return type, order, remarks, totals) and a grid of return lines. The lines
 * live in a DataTable kept in Session["Dt"], whose row 0 is a hidden placeholder. The grid
 * handlers change that table, rebind the grid from it, refill the footer's product list and rerun
 * Calculations for the totals. The form's mode is kept in ViewState["FormMode"]: SetFormMode turns
 * it into enabled fields and button captions, and btnSave_OnClick reads it to choose between
 * saving and updating. ShowData loads a stored return by ID for the navigation buttons, for the
 * typed ID and for Find, and LoadPurchaseReturnfromPO fills the lines from a chosen order.
 */
using System;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using MDL;
using System.Data.SqlClient;
using BLL;

namespace BELLERIO.Purchase
{
    /// <summary>
    /// Code-behind page. The protected control fields are bound to the markup's controls by ID, and
    /// the only state carried between requests is Session["Dt"] (the lines table) and
    /// ViewState["FormMode"].
    /// </summary>
    public class PurchaseReturn : System.Web.UI.Page
    {
        /// <summary>
        /// The mode strings are stored in ViewState["FormMode"] and compared in SetFormMode,
        /// btnSave_OnClick, Edit, Previous, Next and the catch message of btnSave_OnClick.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        private string FormMode = string.Empty;
        private readonly DataTable dtFormRights = new DataTable();
        /// <summary>
        /// Holds the lines table only for the current request; Session["Dt"] is what carries it to
        /// later postbacks.
        /// </summary>
        private DataTable dt = new DataTable();

        protected LinkButton lblAdd;
        protected LinkButton lblFind;
        protected LinkButton lblEdit;
        protected LinkButton lblFirst;
        protected LinkButton lblNext;
        protected LinkButton lblPrevious;
        protected LinkButton lblLast;
        protected TextBox txtPRID;
        protected TextBox txtPOReturnDate;
        /// <summary>
        /// The supplier, return type, order and warehouse fields are DropDownLists, so reading Text
        /// gives the selected value and assigning Text selects the item with that value.
        /// </summary>
        protected DropDownList txtReturnType;
        protected DropDownList txtSupplier;
        protected TextBox txtPODate;
        protected DropDownList txtPOID;
        protected TextBox txtRefDate;
        protected TextBox txtTotalAmount;
        protected TextBox txtTotalDiscount;
        protected TextBox txtTotalTax;
        protected TextBox txtRemarks;
        protected DropDownList txtWareHouse;
        /// <summary>
        /// The grid's footer row holds the entry controls for a line (txtName dropdown, txtCode,
        /// txtBrand, txtBatchNo, txtUnitPrice, txtQty, txtTax, txtTotalTax, txtDiscount,
        /// txtAmount), which the handlers reach with FindControl.
        /// </summary>
        protected GridView grdPurchaseReturn;
        protected TextBox txtRunningBalance;
        protected TextBox txtTax;
        protected TextBox txtGrandTotal;
        protected Button btnAdd;
        protected Button btnPrint;
        protected TextBox txtTaxPercent;
        protected TextBox txtDiscountPercent;
        protected TextBox txtTotalQty;

        /// <summary>
        /// Sends users without a session user or rights entry to the login page, with the current
        /// path and query URL-encoded as the return target, then sets up a new, empty return on the
        /// first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            // Response.Redirect ends the request by throwing ThreadAbortException; the filter on
            // the catch lets that exception pass without being logged.
            try
            {
                // Without view rights the user is redirected and the request ends there.
                if (Common.CheckUserRights("PurchaseReturn", Common.Permission.CanView))
                {
                    if (!IsPostBack)
                    {
                        // The ID field shows the value GetMaxId returns for POReturnID of
                        // M_PurchaseReturn and is disabled, so in Add mode it cannot be typed
                        // over.
                        txtPRID.Text = BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID");
                        // LoadPO supplies the starting grid table; when it has exactly one row it
                        // becomes the session lines table below.
                        grdPurchaseReturn.DataSource = bllPurchase.LoadPO();
                        grdPurchaseReturn.DataBind();
                        txtPRID.Enabled = false;
                        // Fills the warehouse and supplier dropdowns before the mode is applied.
                        BllCommon.LoadSupplierAndWh(txtWareHouse, txtSupplier);
                        BindFooterProducts();
                        // A one-row source is treated as a placeholder row that keeps the grid and
                        // footer rendered. It is hidden, and only then is the table stored as
                        // Session["Dt"]. Every later rebind hides Rows[0] of the first page on the
                        // same assumption.
                        if (((DataTable)grdPurchaseReturn.DataSource).Rows.Count == 1)
                        {
                            grdPurchaseReturn.Rows[0].Visible = false;
                            dt = (DataTable)grdPurchaseReturn.DataSource;
                            Session["Dt"] = dt;
                        }
                        // Stored in ViewState so the mode survives postbacks; SetFormMode applies
                        // it to the controls.
                        ViewState["FormMode"] = AddMode;
                        SetFormMode();
                    }
                }
                else
                { Response.Redirect(BELLERIO.AppSettings.AppKeys.UrlNotFound); }
            }

            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // The log entry holds the message, the session user, the page name and the handler
                // name; the user was checked for presence at the top of this method.
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", "PageLoad" });
            }

        } 
        /// <summary>
        /// Handles the grid's custom commands (InsertRow, UpdateRow, EditRow, DeleteRow, CancelRow)
        /// against the session lines table, rebinding the grid after each change.
        /// </summary>
        protected void grdPurchaseReturn_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                
                // InsertRow and UpdateRow share one path: an insert appends the footer values as a new
                // row, an update writes them into the row being edited.
                switch (e.CommandName)

                {
                    case "InsertRow":
                    case "UpdateRow":
                        // Text of the footer dropdown is its selected value, the product code, and
                        // SelectedItem.Text is the shown product name; the empty first item from
                        // BindFooterProducts gives an empty code and name.
                        string ddlProductCode =((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).Text;

                        string ddlProductText = ((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).SelectedItem.Text;
                        string txtProductBrand = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtBrand")).Text;
                        string txtProductBatch = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtBatchNo")).Text;
                        string txtProductUnitPrice = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text;
                        string txtProductQty = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtQty")).Text;
                        string txtProductTax = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtTotalTax")).Text;
                        string txtProductDisc = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtDiscount")).Text;
                        string txtProductAmount = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtAmount")).Text;
 
                        // The values are applied by position through Rows.Add or ItemArray, so
                        // their order has to match the column order of the session table: column 0
                        // the return ID, column 1 the product code (read back as drv[1] in
                        // grdPurchaseReturn_OnRowDataBound), then name, price, qty, batch, brand,
                        // tax, discount and amount.
                        object[] line = {
                            txtPRID.Text,
                            ddlProductCode,
                            ddlProductText,
                            txtProductUnitPrice,
                            txtProductQty,
                            txtProductBatch,
                            txtProductBrand, 
                            txtProductTax,
                            txtProductDisc, 
                            txtProductAmount };
                        // The target row is PageIndex times PageSize plus EditIndex; on the second
                        // page (index 1) with a page size of 10 and edit index 3 that is row 13 of
                        // the table.
                        if (e.CommandName == "UpdateRow")
                        {
                            ((DataTable)Session["Dt"]).Rows[grdPurchaseReturn.PageIndex * grdPurchaseReturn.PageSize + grdPurchaseReturn.EditIndex].ItemArray = line;
                            // EditIndex -1 is set before the rebind so the updated row renders
                            // read-only again.
                            grdPurchaseReturn.EditIndex = -1;
                        }
                        else
                            ((DataTable)Session["Dt"]).Rows.Add(line);

                       

                        // The grid is always rebound from the session table, so the table is the
                        // only record of the entered lines.
                        grdPurchaseReturn.DataSource = (DataTable) Session["Dt"];
                        grdPurchaseReturn.DataBind();
                        // Row 0 of the first page is the placeholder, so it stays hidden after every rebind.
                        grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;

                        BindFooterProducts();

                        // Totals are recomputed after the change so the grand total and tax
                        // include the new or changed line.
                        Calculations();
                        ((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).Focus();

                        break;

                    case "EditRow":

                        // The command source is cast to ImageButton and its NamingContainer to the
                        // grid row; RowIndex is relative to the current page, as EditIndex is.
                        var editRowIndex = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;
                        grdPurchaseReturn.EditIndex = editRowIndex;

                        grdPurchaseReturn.DataSource = (DataTable)Session["Dt"];
                        grdPurchaseReturn.DataBind();
                        grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;

                        // The footer, where the edited line's new values are entered, needs its
                        // product list again after the rebind.
                        BindFooterProducts();
                        break;

                    case "DeleteRow":

                        // RowIndex is the index within the current grid page, so the rows of the
                        // earlier pages are added to reach the DataTable row.
                        var rowIndex = ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                        ((DataTable)Session["Dt"]).Rows.RemoveAt(grdPurchaseReturn.PageIndex * grdPurchaseReturn.PageSize + rowIndex);
                        grdPurchaseReturn.DataSource = (DataTable)Session["Dt"];
                        grdPurchaseReturn.DataBind();
                        grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;

                        BindFooterProducts();

                        Calculations();
                        ((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).Focus();
                        break;
                       

                    // CancelRow changes nothing here; lblCancel_OnClick is where EditIndex is
                    // reset and the grid rebound.
                    case "CancelRow":
                       break;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with no message shown, so a failed command leaves the
                // grid as it was last rendered.
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", "grdPurchaseReturn_RowCommand" });
            }
        }

        /// <summary>
        /// Looks up the product chosen in the footer by its selected code and copies code, brand,
        /// batch, unit price, tax percent and discount percent into the footer. The tax percent
        /// goes into the footer txtTotalTax, which Calculations uses as the starting tax total.
        /// </summary>
        protected void txtCode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // This local dt hides the page's dt field; it holds only the product lookup.
                DataTable dt = BllCommon.LoadProducts(((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).SelectedValue);
                if (dt.Rows.Count > 0)
                {
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtCode")).Text = dt.Rows[0]["Code"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtBrand")).Text = dt.Rows[0]["Brand"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtBatchNo")).Text = dt.Rows[0]["BatchNo"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text = dt.Rows[0]["UnitPrice"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtTotalTax")).Text = dt.Rows[0]["TaxPer"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtDiscount")).Text = dt.Rows[0]["PurchaseDiscper"].ToString();
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtQty")).Focus(); 
                    // Recalculating right after the unit price is filled gives the footer amount
                    // at once; an empty qty counts as 0, so the amount is 0 until a quantity is
                    // typed.
                    Calculations();
                }
                else
                {
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtModel")).Text = string.Empty;
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtTotalTax")).Text = string.Empty;
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtQty")).Text = string.Empty;
                    ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtAmount")).Text = string.Empty;
                    Calculations();
                }

            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", "txtCode_OnSelectedIndexChanged" });
            }

        }

        /// <summary>
        /// Saves or updates the return according to ViewState["FormMode"]; when the session has no
        /// user ID the click does nothing.
        /// </summary>
        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] != null)
            {
                btnAdd.Enabled = false;
                if (Session[SessionManager.UserRights] == null)
                {
                    string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                    Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + returnUrl);
                    return;
                }
                try
                {
                    // Only Add and Edit have cases, so in Select or Find mode this handler saves
                    // nothing.
                    switch (ViewState["FormMode"].ToString())
                    {
                        case AddMode:
                            #region "Add"

                            if (Common.CheckUserRights("PurchaseReturn", Common.Permission.CanAdd))
                            {
                                // More than one row is needed because row 0 is the placeholder; a
                                // table holding the placeholder and two lines has 3 rows, and the
                                // placeholder alone has 1 and is refused.
                                if (((DataTable)Session["Dt"]).Rows.Count > 1)
                                {
                                    // SetValues builds the model from the header and the whole
                                    // session table; the "Save" action string and the returned
                                    // bool choose the success or error message.
                                    if (bllPurchaseReturn.SavePurchaseReturn(SetValues(), "Save"))
                                    {
                                        // ClearForm rebinds the grid to LoadPO's table, and the
                                        // block below makes that table the new session table, so
                                        // the saved lines leave the form.
                                        ClearForm();
                                        // The next ID is read again after the save, so the form is
                                        // ready for another return.
                                        txtPRID.Text = BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID");
                                        txtPRID.Enabled = false;
                                        //IInHnalize Grid
                                        BindFooterProducts();

                                        if (((DataTable)grdPurchaseReturn.DataSource).Rows.Count == 1)
                                        {
                                            grdPurchaseReturn.Rows[0].Visible = false;
                                            dt = (DataTable)grdPurchaseReturn.DataSource;
                                            Session["Dt"] = dt;
                                        }

                                        Common.ShowMessage(
                                            "Record has been saved successfully!",
                                            Common.MessageType.Success, this);
                                    }
                                    else
                                    {
                                        Common.ShowMessage(
                                            "A problem has occurred while saving data!",
                                            Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("No products in purchase Return. Please add atleast one product!",
                                        Common.MessageType.Error, this);
                                }


                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform add operation",
                                    Common.MessageType.Error, this);
                            }

                            #endregion

                            break;
                        case EditMode:
                            #region "Edit"

                            if (Common.CheckUserRights("PurchaseReturn", Common.Permission.CanEdit))
                            {
                                if (((DataTable) Session["Dt"]).Rows.Count > 1)
                                {


                                    // Same path as Add but with the "Update" action string, and
                                    // the form drops back to Add mode afterwards.
                                    if (bllPurchaseReturn.SavePurchaseReturn(SetValues(), "Update"))
                                    { 
                                        ClearForm();
                                        // After an update the form returns to a new-ID state like
                                        // Add, and to Add mode (below).
                                        txtPRID.Text = BllCommon.GetMaxId("M_PurchaseReturn","POReturnID");
                                        txtPRID.Enabled = false;
                                        //IInHnalize Grid
                                        BindFooterProducts();

                                        if (((DataTable)grdPurchaseReturn.DataSource).Rows.Count == 1)
                                        {
                                            grdPurchaseReturn.Rows[0].Visible = false;
                                            dt = (DataTable)grdPurchaseReturn.DataSource;
                                            Session["Dt"] = dt;
                                        }
                                        ViewState["FormMode"] = AddMode;
                                        SetFormMode();

                                        Common.ShowMessage(
                                            "Record has been updated successfully!",
                                            Common.MessageType.Success, this);
                                    }
                                    else
                                    {
                                        Common.ShowMessage(
                                            "A problem has occurred while updating data!",
                                            Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("No products in purchase Return. Please add atleast one product!",
                                        Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform edit operation",
                                    Common.MessageType.Error, this);
                            }

                            #endregion

                            break;

                    }
                }
                catch (Exception ex)
                {
                    BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseOrder", Common.FormMode });
                    // The error message follows the mode: update wording in Edit mode, save
                    // wording otherwise.
                    Common.ShowMessage(ViewState["FormMode"].ToString() == EditMode ? "A problem has occurred while updating data!" : "A problem has occurred while saving data!",
                        Common.MessageType.Error, this);
                }

                btnAdd.Enabled = true;
            }
        }

        /// <summary>
        /// Clears supplier, warehouse, grand total, order date, total tax and running balance, and
        /// rebinds the grid to LoadPO's table. Session["Dt"] is not replaced here; btnSave_OnClick
        /// replaces it after calling this.
        /// </summary>
        private void ClearForm()
        {
             
             
            txtSupplier.Text = string.Empty;
            txtWareHouse.Text = string.Empty;
            txtGrandTotal.Text = string.Empty;
            txtPODate.Text = string.Empty;
            txtTotalTax.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;
  
            grdPurchaseReturn.DataSource = bllPurchase.LoadPO();
            grdPurchaseReturn.DataBind();
        }

        private mdlPurchaseReturn SetValues()
        {
            var poReturn = new mdlPurchaseReturn
            {  
         
                POReturnID = txtPRID.Text ,
                POID =txtPOID.Text,
                AddUser = Session["UserID"].ToString(),  
                PODate = null,  
                POReturnDate = Common.ToMDY(txtPOReturnDate.Text),
                dtPOReturn = ((DataTable)Session["Dt"]), 
                Status = "Save",  
                SupplierID = txtSupplier.Text,
                WarehouseID = txtWareHouse.Text,
                RefNo = txtReturnType.Text,
                RefDate = null,
                Remarks = txtRemarks.Text, 
                TotalAmount = Common.ToDouble(txtGrandTotal.Text),
                TotalTax = Common.ToDouble(txtTotalTax.Text),
                 
                

            };

                return poReturn;
        }

        /// <summary>
        /// Returns the same product table that BindFooterProducts binds to the footer list.
        /// </summary>
        public DataTable GetItems()
        {
            var ddlName = (DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName");
            return BllCommon.LoadProducts("1=1");
        }

        /// <summary>
        /// Fills the footer's product list (names shown, codes as values) behind an empty first
        /// item, so the footer starts with no product chosen. Binding the grid recreates the
        /// footer, so each bind that keeps the footer in use calls this again.
        /// </summary>
        private DropDownList BindFooterProducts()
        {
            var ddlName = (DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName");
            ddlName.DataSource = BllCommon.LoadProducts("1=1");
            ddlName.DataTextField = "Name";
            ddlName.DataValueField = "Code";
            ddlName.DataBind();
            ddlName.Items.Insert(0, string.Empty);
            // The dropdown is returned so lblEdit_OnClick can preselect the edited row's product
            // on it.
            return ddlName;
        }

        /// <summary>
        /// Moves the grid to another page of the session table; DataSource and PageIndex are both
        /// set before DataBind so the new page is rendered.
        /// </summary>
        protected void grdPurchaseReturn_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                grdPurchaseReturn.DataSource = (DataTable) Session["Dt"];
                ((DropDownList) grdPurchaseReturn.FooterRow.FindControl("txtName")).Focus();
               
                grdPurchaseReturn.PageIndex = e.NewPageIndex;
                grdPurchaseReturn.DataBind();
                // On pages after the first, Rows[0] is a real line and stays visible.
                grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;

                BindFooterProducts();

                Calculations();

            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", "grdPurchaseReturn_PageIndexChanging" });
            }

        }

        /// <summary>
        /// Changes nothing; editing is done in grdPurchaseReturn_RowCommand and lblEdit_OnClick.
        /// </summary>
        protected void grdPurchaseReturn_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void grdPurchaseReturn_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            
        }
       

        protected void grdPurchaseReturn_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
             
        }

        /// <summary>
        /// Same lookup as txtCode_OnSelectedIndexChanged, but the tax percent goes into the footer
        /// txtTax instead of txtTotalTax, and when nothing matches the brand is cleared rather than
        /// the model.
        /// </summary>
        protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DataTable dt =
                    BllCommon.LoadProducts(
                        ((DropDownList)grdPurchaseReturn.FooterRow.FindControl("txtName")).SelectedValue);
                if (dt.Rows.Count > 0)
                {
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtCode")).Text =
                        dt.Rows[0]["Code"].ToString();
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtBrand")).Text =
                        dt.Rows[0]["Brand"].ToString();
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtBatchNo")).Text =
                        dt.Rows[0]["BatchNo"].ToString();
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text =
                        dt.Rows[0]["UnitPrice"].ToString();
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtTax")).Text =
                        dt.Rows[0]["TaxPer"].ToString();
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtDiscount")).Text =
                        dt.Rows[0]["PurchaseDiscper"].ToString(); 
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtQty")).Focus();
                    Calculations();
                }
                else
                {
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtBrand")).Text = string.Empty;
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtTax")).Text = string.Empty;
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtQty")).Text = string.Empty;
                    ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtAmount")).Text = string.Empty;
                    Calculations();
                }

            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", "txtName_SelectedIndexChanged" });
            }
        }

        /// <summary>
        /// A change of quantity recomputes the footer amount and both totals.
        /// </summary>
        protected void txtQty_OnTextChanged(object sender, EventArgs e)
        {
            Calculations();
        }

        /// <summary>
        /// Sets the footer amount to unit price times qty, then the totals from the session table.
        /// The grand total is the Amount of rows 1 onward plus the footer amount. The tax total
        /// starts from the footer txtTotalTax (the row 0 step) and adds Amount times Tax / 100 for
        /// each other row. For example, lines of 100 at 5% and 50 at 10%, an empty footer
        /// txtTotalTax and a footer of 12.5 x 4 give footer amount 50, grand total 200 and tax 10.
        /// </summary>
        private void Calculations()
        {
            double subTotal = 0.00;
            double taxTotal = 0.00;
            string UnitPrice = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtUnitPrice")).Text;
           string Qty = ((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtQty")).Text;

            if (string.IsNullOrEmpty(Qty)) Qty = "0.0000";
            if (string.IsNullOrEmpty(UnitPrice)) UnitPrice = "0.0000";

            ((TextBox) grdPurchaseReturn.FooterRow.FindControl("txtAmount")).Text =
                (Convert.ToDouble(UnitPrice) *Convert.ToDouble( Qty)).ToString(CultureInfo.InvariantCulture);
            

            // The loop runs over every row of the session table; row 0 adds no amount, and the
            // footer txtTotalTax is read only when the table has at least one row.
            var dt = (DataTable) Session["Dt"];
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                if (i != 0)
                {
                    subTotal += Convert.ToDouble(dt.Rows[i]["Amount"].ToString());
                    taxTotal += Convert.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100;
                     
                }
                else
                {
                    
                    if (!string.IsNullOrEmpty(((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtTotalTax")).Text))
                    {
                        taxTotal = Convert.ToDouble(((TextBox)grdPurchaseReturn.FooterRow.FindControl("txtTotalTax")).Text);
                    }
                }
            }
             
            // The footer amount (price x qty) of the line being entered is added too.
            subTotal  += Convert.ToDouble(UnitPrice) * Convert.ToDouble(Qty);
            

            // Results are written with the invariant culture, so the decimal separator is a point.
            txtGrandTotal.Text = subTotal.ToString(CultureInfo.InvariantCulture);
            txtTotalTax.Text = taxTotal.ToString(CultureInfo.InvariantCulture);
        }

        

        /// <summary>
        /// EditIndex -1 leaves edit mode, and row 0 of the first page is hidden again after the
        /// rebind.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdPurchaseReturn.EditIndex = -1;
            grdPurchaseReturn.DataSource = (DataTable) Session["Dt"];
            grdPurchaseReturn.DataBind();
            grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;
            BindFooterProducts();
        }




        protected void lblEdit_OnClick(object sender, ImageClickEventArgs e)
        {
            // The row whose image button was clicked is edited.
            grdPurchaseReturn.EditIndex = ((GridViewRow)((ImageButton)sender).NamingContainer).RowIndex;

            grdPurchaseReturn.DataSource = (DataTable)Session["Dt"];
            // The footer is recreated on bind, so it is filled after binding.
            grdPurchaseReturn.DataBind();
            var ddlName = BindFooterProducts();
            // The edited row's product is preselected by its code.
            ddlName.SelectedValue = ((DataTable)Session["Dt"]).Rows[grdPurchaseReturn.PageIndex * grdPurchaseReturn.PageSize + grdPurchaseReturn.EditIndex]["ProductCode"].ToString();
            grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;
        }

        /// <summary>
        /// Each data row in edit state gets its own product dropdown, preselected from column 1 of
        /// the bound row, the product code, as the dropdown values are codes.
        /// </summary>
        protected void grdPurchaseReturn_OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            // drv is only used for data rows; header and footer rows are skipped by the type
            // check.
            var drv = e.Row.DataItem as DataRowView;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var ddlName = (DropDownList)e.Row.FindControl("txtName");
                if (ddlName != null)
                {

                    ddlName.DataSource = BllCommon.LoadProducts("1=1");
                    ddlName.DataTextField = "Name";
                    ddlName.DataValueField = "Code";
                    ddlName.DataBind();
                    ddlName.Items.Insert(0, string.Empty);
                    // For a row made by NewRow, column 1 is DBNull, whose ToString is empty, so
                    // the blank first item is selected.
                    ddlName.SelectedValue = drv[1].ToString();
                    

                }
            }
        }
         
        /// <summary>
        /// Prepares the form to look up a return by ID: it clears the header, empties and enables
        /// the ID field and locks the rest. Typing an ID then reaches ShowData through
        /// txtPRID_TextChanged.
        /// </summary>
        public void Find(object sender, EventArgs e)
        {
            ClearForm();
            txtPRID.Text = string.Empty;
            txtPRID.Enabled = true;
            txtPRID.Focus();
            txtSupplier.Enabled = false;
            txtWareHouse.Enabled = false;
            grdPurchaseReturn.Enabled = false;
            txtPODate.Enabled = false;

            //Enabling the CssClass

            txtSupplier.CssClass = "select2 form-control";
            txtWareHouse.CssClass = "select2 form-control";
            txtPODate.CssClass = "date-picker myInput";
            // The button shows "Find"; SetFormMode below sets the same caption again.
            btnAdd.Text = FindMode;
            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }

        /// <summary>
        /// Applies ViewState["FormMode"] to the controls; a value matching none of the four modes
        /// leaves them as they are.
        /// </summary>
        private void SetFormMode()
        {
            switch (ViewState["FormMode"].ToString())
            {
                // Add and Edit open the header and grid for input, keep the ID locked and hide
                // Print; only the button caption differs.
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    txtPRID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;
                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    btnPrint.Visible = false;
                    txtPRID.Enabled = false;
                    break;
                // Select is the mode ShowData sets after showing a stored return: the fields are
                // read-only, the ID can be typed, and Print is shown. Edit can switch it to Edit
                // mode.
                case SelectMode:
                    EnableDisableFields(false);
                    txtPRID.Enabled = true;
                    btnPrint.Visible = true;
                    btnAdd.Text = FindMode;
                    break;
                // Find locks the fields and empties the ID field so a new ID can be typed.
                case FindMode:
                    EnableDisableFields(false);
                    txtPRID.Enabled = true;
                    txtPRID.Focus();
                    btnPrint.Visible = false;
                    txtPRID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    break;
            }
        }

        /// <summary>
        /// Sets Enabled on every header input and the grid to the given value and reapplies their
        /// CSS classes, which are the same either way. txtPRID is left to the caller.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            

            grdPurchaseReturn.Enabled = value;
             
            txtPOReturnDate.Enabled = value;
            txtWareHouse.Enabled = value;
            txtPOID.Enabled = value;
            txtPODate.Enabled = value;
            txtWareHouse.CssClass = "select2 form-control";
            txtPOReturnDate.CssClass = "date-picker myInput";
            txtPODate.CssClass = "date-picker myInput";
            txtRefDate.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value; 
            txtReturnType.Enabled = value;
            txtTotalAmount.Enabled = value;
            txtTotalDiscount.Enabled = value;
            txtTotalTax.Enabled = value;
            txtSupplier.Enabled = value;
            txtPOID.CssClass = "select2 form-control";
            txtReturnType.CssClass = "select2 form-control";
            txtSupplier.CssClass = "select2 form-control";
        }

        /// <summary>
        /// Resets the page to a new return, mirroring Page_Load's first-load setup, including the
        /// placeholder-row session table and the Add mode.
        /// </summary>
        public void Add(object sender, EventArgs e)
        {
            // Only the session user is checked here; view rights are not checked again.
            if (Session["UserID"] == null)
            {
                string returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(BELLERIO.AppSettings.AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            try
            {
                txtPRID.Text = BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID");
                grdPurchaseReturn.DataSource = bllPurchase.LoadPO();
                grdPurchaseReturn.DataBind();
                txtPRID.Enabled = false;
                BllCommon.LoadSupplierAndWh(txtWareHouse, txtSupplier);
                BindFooterProducts();
                if (((DataTable)grdPurchaseReturn.DataSource).Rows.Count == 1)
                {
                    grdPurchaseReturn.Rows[0].Visible = false;
                    dt = (DataTable)grdPurchaseReturn.DataSource;
                    Session["Dt"] = dt;
                }
                txtSupplier.Enabled = true;
                txtWareHouse.Enabled = true;
                grdPurchaseReturn.Enabled = true;
                txtPODate.Text = string.Empty;
                txtPODate.Enabled = true;
                btnAdd.Text = "Save";
                ViewState["FormMode"] = AddMode;
                SetFormMode();


            }
            catch (Exception ex)
            {

                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseReturn", AddMode });

            }

        }

        public void Post()
        {
            
        }

        /// <summary>
        /// A shown return switches to Edit mode in ViewState, where SetFormMode and
        /// btnSave_OnClick read it.
        /// </summary>
        public void Edit(object sender, EventArgs e)
        {
            // Only a displayed return (Select mode) can enter Edit mode; in any other mode the
            // click does nothing.
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                ViewState["FormMode"] = EditMode;
                SetFormMode();
                // The footer product list is filled again for new or changed lines.
                BindFooterProducts();
            }
        }

        public void First(object sender, EventArgs e)
        {
            // Loads return ID 1; if it does not exist ShowData shows its not-found message and
            // switches to Find.
            ShowData("1");
        }

        public void Previous(object sender, EventArgs e)
    	{
    
            // In Add mode, or when no order is selected, it shows the value GetMaxId returns less
            // one (for "25" that is 24); otherwise the current ID less one (24 gives 23).
            // Convert.ToInt32 throws if either text is not a whole number, and this handler has no
            // catch.
            if (ViewState["FormMode"].ToString() == AddMode ||txtPOID.Text=="")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID")) - 1).ToString());
    
    
            }
            else
            {
                ShowData((Convert.ToInt32(txtPRID.Text) - 1).ToString());
            }
        }

        public void Next(object sender, EventArgs e)
        {
            // From Add mode, or with no order selected, it shows the same ID as Last; otherwise
            // the current ID plus one. A missing ID makes ShowData show a message and switch to
            // Find.
            if (ViewState["FormMode"].ToString() == AddMode || txtPOID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID")) - 1).ToString());


            }
            else
            {
                ShowData((Convert.ToInt32(txtPRID.Text) + 1).ToString());
            }
        }

        public void Last(object sender, EventArgs e)
        {
            // Shows the value GetMaxId returns less one.
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_PurchaseReturn", "POReturnID")) - 1).ToString());
        }

        /// <summary>
        /// Loads a stored return: table 0 holds the header row and table 1 its lines. On success
        /// the lines become the session table and the form goes to Select mode; an unknown ID gives
        /// a message, clears the form and goes to Find mode; an empty ID only shows a message.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                DataSet ds = bllPurchaseReturn.ShowData(ID);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    txtPRID.Text = ID;
                    txtPOReturnDate.Text = ds.Tables[0].Rows[0]["POReturnDate"].ToString();
                    txtReturnType.Text = ds.Tables[0].Rows[0]["RefNo"].ToString();
                    // The return type is selected first because BindReturnType fills the order
                    // list for that type, which has to hold the record's order before it can be
                    // selected.
                    BllCommon.BindReturnType(txtPOID, txtReturnType.SelectedValue);
                    txtPOID.Text = ds.Tables[0].Rows[0]["POID"].ToString();
                    txtSupplier.Text = ds.Tables[0].Rows[0]["SupplierID"].ToString();
                    txtWareHouse.Text = ds.Tables[0].Rows[0]["WarehouseID"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();
                    txtTotalTax.Text = ds.Tables[0].Rows[0]["TotalTax"].ToString();
                    txtTotalDiscount.Text = ds.Tables[0].Rows[0]["TotalDiscount"].ToString();
                    txtGrandTotal.Text = ds.Tables[0].Rows[0]["TotalAmount"].ToString();
                    // A placeholder row goes in front of the lines, as in LoadPO's table, so the
                    // handlers that hide row 0 and skip it in the totals keep every line.
                    ds.Tables[1].Rows.InsertAt(ds.Tables[1].NewRow(), 0);
                    grdPurchaseReturn.DataSource = ds.Tables[1];
                    grdPurchaseReturn.DataBind();
                    grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;
                    // The loaded lines replace the session table, so later grid commands and saves
                    // work on them.
                    Session["Dt"] = ds.Tables[1];
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    Common.ShowMessage("No purchase return found against Return No. " + ID + " !", Common.MessageType.Error, this);
                    ClearForm();
                    ViewState["FormMode"] = FindMode;
                    SetFormMode();
                }
            }
            else
            {
                Common.ShowMessage("Please enter purchase return number !", Common.MessageType.Error, this);
            }
        }

       
        /// <summary>
        /// Loads return lines for the given order and return type into the grid and session table
        /// behind a placeholder row, recomputes the totals and puts the form in Add mode, so saving
        /// creates a new return from these lines. An empty result leaves the form unchanged; an
        /// empty ID only shows a message.
        /// </summary>
        private void LoadPurchaseReturnfromPO(string ID, string ReturnType)
        {
            if(!String.IsNullOrEmpty(ID)){
                

                DataTable x = bllPurchaseReturn.LoadPurchaseReturnfromPO(ID, ReturnType);
                

                if (x.Rows.Count > 0)
            {
                // A placeholder row goes in front of the loaded lines, as in LoadPO's table, so
                // the handlers that hide Rows[0] and skip index 0 in totals keep every line.
                x.Rows.InsertAt(x.NewRow(), 0);
                        grdPurchaseReturn.DataSource = x;
                        grdPurchaseReturn.DataBind();
                grdPurchaseReturn.Rows[0].Visible = grdPurchaseReturn.PageIndex > 0;
                BindFooterProducts();

                Session["Dt"] = x;  
                Calculations();
                        ViewState["FormMode"] = AddMode;
                        SetFormMode();


               }
            }
            else
            {
                Common.ShowMessage(
                                                "Please enter purchase Order number !",
                                                Common.MessageType.Error, this);
            }
            



           
        }

        protected void lblShow_Click(object sender, EventArgs e)
        {
             
                 


             // The report data for the shown ID is stored in the session under "PurchaseReturn",
             // the same value the viewer's GetReport query parameter carries.
             Session["PurchaseReturn"] = Common.ShowReport(txtPRID.Text, "GetReport", "[stp_POReturn_CRUD]");
             Response.Redirect("~/Reports/Viewer.aspx?GetReport=PurchaseReturn");
            
        }

        protected void txtReturnType_TextChanged(object sender, EventArgs e)
        {

            try
            {

               // The order list is refilled for the newly selected return type, so a change of
               // type changes which orders can be chosen.
               BllCommon.BindReturnType(txtPOID, txtReturnType.SelectedValue);
                

            }
            catch (Exception ex)
            {
                BllCommon.LogException(
                    new[]
                    {
                        ex.Message, Session[SessionManager.UserID].ToString(), "PurchaseReturn",
                        "txtReturnType_TextChanged"
                    });
            }

        }   

        protected void txtPRID_TextChanged(object sender, EventArgs e)
        {
             

            // An empty ID gives ShowData's "Please enter purchase return number" message.
            ShowData(txtPRID.Text   );
        }

        protected void txtPOID_TextChanged(object sender, EventArgs e)
        {
            // The return type is passed as the dropdown's selected value, read through Text.
            LoadPurchaseReturnfromPO(txtPOID.Text  ,txtReturnType.Text);
        }
    }


}
