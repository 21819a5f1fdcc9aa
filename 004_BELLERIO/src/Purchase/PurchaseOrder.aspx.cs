/*
 * Runs the purchase order screen: a header form plus a GridView of order lines, where the lines
 * live in a DataTable kept in Session["DtPO"] and row 0 of that table is treated as a blank
 * placeholder that is hidden on the first grid page and skipped in the totals. The grid footer
 * collects a new line, and grdPurchaseOrder_RowCommand adds, replaces or removes rows in the
 * session table, rebinds the grid and calls Calculations to refresh the header totals.
 * ViewState["FormMode"] holds Add, Edit, Select or Find, and SetFormMode turns it into which
 * fields are editable and what btnAdd shows. ShowData loads a saved order into the form and the
 * session table, and btnSave_OnClick sends the model built by SetValues to
 * bllPurchase.SavePurchaseOrder.
 */
using System;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using System.Data.SqlClient;
using BELLERIO.AppSettings;

namespace BELLERIO.Purchase
{
    public partial class PurchaseOrder : System.Web.UI.Page
    {
        /// <summary>
        /// These four values are the states stored in ViewState["FormMode"]; SetFormMode and
        /// btnSave_OnClick switch on them, so a new state needs a case in both.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";

        /// <summary>
        /// A page instance is built fresh for each request, so this field holds nothing between
        /// postbacks. The line table that survives is the copy in Session["DtPO"], which every grid
        /// handler rebinds from.
        /// </summary>
        private DataTable dt = new DataTable();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both the user id and the rights table must be in session. The rights table is read
            // later by CheckUserRights and directly in the edit branch of btnSave_OnClick.
            if (Session[SessionManager.UserID] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            try
            {
                // Without view rights the user is sent to the not-found page. That redirect ends
                // the response with a ThreadAbortException, which the filter on the catch below
                // lets pass unlogged.
                if (Common.CheckUserRights("PurchaseOrder", Common.Permission.CanView))
                {
                    if (!IsPostBack)
                    {
                        // The textbox shows the value GetMaxId returns, and it stays disabled so a
                        // new order keeps that number.
                        txtPOID.Text = BllCommon.GetMaxId("M_purchaseOrder", "POID");
                        grdPurchaseOrder.DataSource = bllPurchase.LoadPO();
                        grdPurchaseOrder.DataBind();
                        txtPOID.Enabled = false;
                        BllCommon.BindCOACode(txtCOACODE, "");
                        BllCommon.LoadSupplierAndWh(txtWareHouse, txtSupplier);
                        BllCommon.FillBrandCombo(grdPurchaseOrder);
                        // The session table is stored, with its single row hidden, only when
                        // LoadPO returns exactly one row. In that case the row is the placeholder
                        // that later lines are appended after.
                        if (((DataTable)grdPurchaseOrder.DataSource).Rows.Count == 1)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                            dt = (DataTable)grdPurchaseOrder.DataSource;
                            Session["DtPO"] = dt;
                        }
                        ViewState["FormMode"] = AddMode;
                        SetFormMode();
                    }
                }
                else
                {
                    Response.Redirect(BELLERIO.AppSettings.AppKeys.UrlNotFound);
                }

            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PO", "PageLoad" });
            }
        }

        /// <summary>
        /// Every case rebinds from Session["DtPO"] and hides grid row 0 on the first page. All
        /// except CancelRow then refill the brand lists, because a rebind rebuilds the rows.
        /// </summary>
        protected void grdPurchaseOrder_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // If multiple buttons are used in a GridView control, use the
            // CommandName property to determine which button was clicked.
            switch (e.CommandName)
            {
                case "InsertRow":
                    {
                        // The footer's txtName list carries the product code as its value and the
                        // product name as its text. Both are stored in the new line.
                        var ddlCode = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
                        string Code = ddlCode.Text;
                        string Name = ddlCode.SelectedItem.Text;
                        var brnd = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand");
                        string brand = brnd.Text;
                        string BatchNo = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtBatchNo")).Text;
                        string UnitPrice = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtUnitPrice")).Text;
                        string Qty = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtQty")).Text;
                        double Tax = Common.ToDouble(((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtTax")).Text);
                        double Disc = Common.ToDouble(((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtDiscount")).Text);
                        string Amount = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtAmount")).Text;
                        DataTable dt = (DataTable)Session["DtPO"];
                        // Values are added by position, so the session table's columns must be in
                        // this order: POID, code, name, unit price, quantity, batch number, brand,
                        // tax, discount, amount. Calculations later reads the Amount, Tax and
                        // Discount columns by name.
                        dt.Rows.Add(txtPOID.Text, Code, Name, UnitPrice, Qty, BatchNo, brand, Tax,
                            Disc, Amount);
                        grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
                        grdPurchaseOrder.DataBind();
                        if (grdPurchaseOrder.PageIndex == 0)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                        }
                        BllCommon.FillBrandCombo(grdPurchaseOrder);
                        // The footer amount is recomputed, and the header totals are recomputed
                        // from the table, which now includes the new line.
                        Calculations();
                        ((DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand")).Focus();
                        break;
                    }
                case "UpdateRow":
                    {
                        var ddlCode = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
                        string Code = ddlCode.Text;
                        string Name = ddlCode.SelectedItem.Text;
                        var brnd = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand");
                        string brand = brnd.Text;
                        string BatchNo = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtBatchNo")).Text;
                        string UnitPrice = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtUnitPrice")).Text;
                        string Qty = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtQty")).Text;
                        double Tax = Common.ToDouble(((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtTax")).Text);
                        double Disc = Common.ToDouble(((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtDiscount")).Text);
                        string Amount = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtAmount")).Text;
                        // EditIndex counts rows within the current page, so the page offset is
                        // added to reach the table row. For example, page index 1 with page size
                        // 10 and edit row 2 gives table row 12.
                        DataTable dt = (DataTable)Session["DtPO"];
                        // The footer values replace the row being edited.
                        dt.Rows[grdPurchaseOrder.PageIndex * grdPurchaseOrder.PageSize + grdPurchaseOrder.EditIndex].ItemArray = new object[] { txtPOID.Text, Code, Name, UnitPrice, Qty, BatchNo, brand, Tax,
                            Disc, Amount };
                        // Setting the edit index to -1 takes the grid out of edit mode before the
                        // rebind, so the edited row shows as a plain row again.
                        grdPurchaseOrder.EditIndex = -1;

                        grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
                        grdPurchaseOrder.DataBind();
                        if (grdPurchaseOrder.PageIndex == 0)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                        }
                        BllCommon.FillBrandCombo(grdPurchaseOrder);
                        Calculations();
                        ((DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand")).Focus();
                        break;
                    }
                case "EditRow":
                    {
                        // The clicked image button's naming container is its GridViewRow. That
                        // row's index within the page becomes the edit index, which UpdateRow
                        // later turns into a table position.
                        int index = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;

                        grdPurchaseOrder.EditIndex = index;
                        grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
                        grdPurchaseOrder.DataBind();
                        if (grdPurchaseOrder.PageIndex == 0)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                        }
                        BllCommon.FillBrandCombo(grdPurchaseOrder);
                        break;
                    }
                case "DeleteRow":
                    {
                        DataTable dDataTable = (DataTable)Session["DtPO"];
                        // The table position is worked out as in UpdateRow, here from the delete
                        // button's row. For example, page index 2 with page size 10 and row 3
                        // removes table row 23.
                        int dIndex = grdPurchaseOrder.PageIndex * grdPurchaseOrder.PageSize + ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                        dDataTable.Rows.RemoveAt(dIndex);
                        // If the table becomes empty, a blank row is put back. The grid then still
                        // has a row 0 to hide and Calculations still has a row to skip.
                        // AcceptChanges marks that blank row as unchanged.
                        if (dDataTable.Rows.Count == 0)
                        {
                            dDataTable.Rows.InsertAt(dDataTable.NewRow(), dIndex);
                            dDataTable.AcceptChanges();

                        }
                        grdPurchaseOrder.DataSource = dDataTable;

                        grdPurchaseOrder.DataBind();
                        if (grdPurchaseOrder.PageIndex == 0)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                        }
                        BllCommon.FillBrandCombo(grdPurchaseOrder);
                        Calculations();
                        DropDownList txt = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand");
                        txt.Focus();
                        break;
                    }

                // Leaves edit mode without changing the table, exactly as lblCancel_OnClick does.
                case "CancelRow":
                    {
                        // Reset the edit index.
                        grdPurchaseOrder.EditIndex = -1;

                        // Bind data to the GridView control.
                        grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
                        grdPurchaseOrder.DataBind();
                        if (grdPurchaseOrder.PageIndex == 0)
                        {
                            grdPurchaseOrder.Rows[0].Visible = false;
                        }
                        break;
                    }
            }
        }

        #region Events

        #region Methods

        /// <summary>
        /// Returns true when the save must be blocked: the PO date lies more than four days in the
        /// past and the user is not an administrator. For example, a date six days ago entered by a
        /// non-administrator returns true, while the same date entered by an administrator returns
        /// false. The date text is parsed with Convert.ToDateTime, so text that is not a date
        /// throws.
        /// </summary>
        private bool FormValidate()
        {
            bool validate = false;


            if ((System.DateTime.Now - Convert.ToDateTime(txtPODate.Text)).TotalDays > 4)
            {
                if (Common.GetUserCategory() != (int)Common.UserCategory.Administrator)
                {
                    validate = true;
                }
            }
            return validate;
        }

        /// <summary>
        /// Looks up the product chosen in the footer txtName list and copies the first matching
        /// row's code, batch number, unit price, tax percent and discount percent into the footer.
        /// When nothing matches, the footer fields are cleared, and Calculations then writes an
        /// amount of 0.
        /// </summary>
        protected void txtCode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            DataTable dt = BllCommon.LoadProducts(((DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName")).SelectedValue);
            if (dt.Rows.Count > 0)
            {
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtCode")).Text = dt.Rows[0]["Code"].ToString();
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtBatchNo")).Text = dt.Rows[0]["BatchNo"].ToString();
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtUnitPrice")).Text = dt.Rows[0]["UnitPrice"].ToString();
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtTax")).Text = dt.Rows[0]["TaxPer"].ToString();
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtDiscount")).Text = dt.Rows[0]["PurchaseDiscper"].ToString();
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtQty")).Focus();
                Calculations();

            }
            else
            {
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtCode")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtBatchNo")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtTax")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtQty")).Text = string.Empty;
                ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtAmount")).Text = string.Empty;
                Calculations();

            }


        }
        /// <summary>
        /// btnAdd is disabled while the save runs and enabled again after the try block. That also
        /// happens after a logged exception, but not after the login redirects, which return early.
        /// </summary>
        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + returnUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + returnUrl);
                return;
            }

            try
            {


                // Only Add and Edit save. In Select and Find modes nothing happens here.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("PurchaseOrder", Common.Permission.CanAdd))
                        {
                            // More than one row is required because row 0 is the placeholder, so a
                            // count of 1 means no products were entered.
                            if (((DataTable)Session["DtPO"]).Rows.Count > 1)
                            {
                                if (!FormValidate())
                                {
                                    if (bllPurchase.SavePurchaseOrder(SetValues(), "SaveMaster"))
                                    {
                                        Common.ShowMessage("Record has been saved successfully!",Common.MessageType.Success , this);
                                        // After a successful insert, the form shows the order one
                                        // below the value GetMaxId now returns, which is the same
                                        // order the Last button opens.
                                        ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseOrder", "POID")) - 1).ToString());
                                    }
                                    else
                                    {
                                        Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                    }

                                    // This break leaves the switch after any save attempt, so the
                                    // closing break below is reached only after a warning.
                                    break;
                                }
                                else
                                {
                                    Common.ShowMessage("Record can not be saved because Doc Date is more then 4 days old", Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("No products in purchase order. Please add atleast one product!", Common.MessageType.Warning, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        }
                        break;

                    case EditMode:
                        // Reads the edit right straight from the session rights table. It takes
                        // the single row whose trimmed Name is PurchaseOrder and indexes its
                        // column by the CanEdit enum value, cast to bool. No matching row, or more
                        // than one, makes this line throw into the catch below.
                        if ((bool)((DataTable)Session[SessionManager.UserRights]).Rows.Cast<DataRow>()
                         .Select(x => x)
                          .Where(x => x.Field<string>("Name").Trim() == "PurchaseOrder")
                           .SingleOrDefault()[(int)Common.Permission.CanEdit])
                        {
                            if (((DataTable)Session["DtPO"]).Rows.Count > 1)
                            {
                                if (bllPurchase.SavePurchaseOrder(SetValues(), "Update"))
                                {

                                    // After an update, the form returns to a blank new order,
                                    // repeating the first-load setup from Page_Load and refilling
                                    // the footer product list with all products.
                                    ClearForm();
                                    txtPOID.Text = BllCommon.GetMaxId("M_purchaseOrder", "POID");
                                    txtPOID.Enabled = false;
                                    BllCommon.BindCOACode(txtCOACODE, "");
                                    var ddlCode = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
                                    ddlCode.DataSource = BllCommon.LoadProducts("1=1");
                                    ddlCode.DataTextField = "Name";
                                    ddlCode.DataValueField = "Code";
                                    ddlCode.DataBind();
                                    ddlCode.Items.Insert(0, string.Empty);
                                    if (((DataTable)grdPurchaseOrder.DataSource).Rows.Count == 1)
                                    {
                                        grdPurchaseOrder.Rows[0].Visible = false;
                                        dt = (DataTable)grdPurchaseOrder.DataSource;
                                        Session["DtPO"] = dt;
                                    }
                                    ViewState["FormMode"] = AddMode;
                                    SetFormMode();
                                    Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                }
                                else
                                {
                                    Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                                }
                                break;
                            }
                            else
                            {
                                Common.ShowMessage("No products in purchase order. Please add atleast one product!", Common.MessageType.Error, this);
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
                // Errors are logged rather than shown, so the user sees no message when a save
                // throws.
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseOrder", Common.FormMode });
            }
            btnAdd.Enabled = true;
        }

        /// <summary>
        /// Clears the header inputs and rebinds the grid to a fresh LoadPO table. Session["DtPO"]
        /// and txtPOID are left alone, so callers that start a new order set those themselves.
        /// </summary>
        private void ClearForm()
        {
            txtCOACODE.SelectedIndex = -1;
            txtSupplier.SelectedIndex = -1;
            txtWareHouse.SelectedIndex = -1;
            txtGrandTotal.Text = string.Empty;
            txtPODate.Text = string.Empty;
            txtTotalTax.Text = string.Empty;
            txtRefDate.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;
            grdPurchaseOrder.DataSource = bllPurchase.LoadPO();
            grdPurchaseOrder.DataBind();
        }


        /// <summary>
        /// Builds the save model from the header controls and the session line table, placeholder
        /// row included. The totals are read from the textboxes as Calculations or ShowData last
        /// filled them. The same model serves both the "SaveMaster" and the "Update" calls in
        /// btnSave_OnClick.
        /// </summary>
        private MDL.mdlPurchase SetValues()
        {

            MDL.mdlPurchase mdl = new MDL.mdlPurchase
            {
                COA = txtCOACODE.Text,
                POID = txtPOID.Text,
                AddUser = Session["UserID"].ToString(),
                PODate = txtPODate.Text,
                dtPO = (DataTable)Session["DtPO"],
                Status = "Save",
                SupplierID = txtSupplier.Text,
                WarehouseID = txtWareHouse.Text,
                RefNo = txtRefNo.Text,
                RefDate = Common.ToMDY(txtRefDate.Text),
                Remarks = txtRemarks.Text,
                TotalAmount = Common.ToDouble(txtGrandTotal.Text),
                TotalTax = Common.ToDouble(txtTotalTax.Text),
                TotalDiscount = Common.ToDouble(txtTotalDiscount.Text)

            };
            return mdl;
        }

        /// <summary>
        /// Returns the full product list, through the same "1=1" call that fills the footer product
        /// lists elsewhere in this page.
        /// </summary>
        public DataTable GetItems()
        {
            return BllCommon.LoadProducts("1=1");
        }
        /// <summary>
        /// The footer is read before the rebind and again after it. After DataBind the footer's
        /// product list is rebound to all products, with an empty first item, and the totals are
        /// recomputed.
        /// </summary>
        protected void grdPurchaseOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
            var ddlCode = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
            ddlCode.Focus();
            grdPurchaseOrder.PageIndex = e.NewPageIndex;
            grdPurchaseOrder.DataBind();
            if (grdPurchaseOrder.PageIndex == 0)
            {
                grdPurchaseOrder.Rows[0].Visible = false;
            }
            var ddl = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
            ddl.DataSource = BllCommon.LoadProducts("1=1");
            ddl.DataTextField = "Name";
            ddl.DataValueField = "Code";
            ddl.DataBind();
            ddl.Items.Insert(0, string.Empty);
            Calculations();
        }

        /// <summary>
        /// Enters edit mode for the row given by the event and rebinds from the session table.
        /// Unlike the EditRow command, it does not refill the brand lists.
        /// </summary>
        protected void grdPurchaseOrder_RowEditing(object sender, GridViewEditEventArgs e)
        {
            grdPurchaseOrder.EditIndex = e.NewEditIndex;
            grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
            grdPurchaseOrder.DataBind();
            if (grdPurchaseOrder.PageIndex == 0)
            {
                grdPurchaseOrder.Rows[0].Visible = false;
            }
        }

        protected void grdPurchaseOrder_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void grdPurchaseOrder_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }


        /// <summary>
        /// A quantity change recomputes the footer amount and totals, then moves focus to the batch
        /// number for quick entry.
        /// </summary>
        protected void txtQty_OnTextChanged(object sender, EventArgs e)
        {
            Calculations();
            var txt = (TextBox)grdPurchaseOrder.FooterRow.FindControl("txtBatchNo");
            txt.Focus();
        }

        /// <summary>
        /// The footer amount is unit price times quantity, with an empty field counting as 0; for
        /// example, 12.5 and 4 give 50. The header totals come only from the session table rows
        /// after row 0, so a footer line counts only once it has been added. For each row, tax and
        /// discount are Amount times the percent over 100.
        /// </summary>
        private void Calculations()
        {
            double GrandTotal = 0;
            double TaxTotal = 0;
            double Running = 0;
            double DiscTotal = 0;
            string UnitPrice = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtUnitPrice")).Text;
            string Qty = ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtQty")).Text;


            if (string.IsNullOrEmpty(Qty))
            {
                Qty = "0.0000";
            }
            if (string.IsNullOrEmpty(UnitPrice))
            {
                UnitPrice = "0.0000";
            }
            ((TextBox)grdPurchaseOrder.FooterRow.FindControl("txtAmount")).Text =
                (Convert.ToDouble(UnitPrice) * Convert.ToDouble(Qty)).ToString(CultureInfo.InvariantCulture);

            DataTable dt = (DataTable)Session["DtPO"];
            // Example: rows after the placeholder with amount 100, tax 10, discount 5, and amount
            // 200, tax 0, discount 10 give running 300, tax 10 and discount 25. The grand total is
            // then 300 + 10 - 25 = 285.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i != 0)
                {
                    Running = Running + Convert.ToDouble(dt.Rows[i]["Amount"].ToString());
                    TaxTotal = TaxTotal + (Convert.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100);
                    DiscTotal = DiscTotal + (Convert.ToDouble(dt.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dt.Rows[i]["Discount"].ToString()) / 100);
                }
            }
            txtRunningBalance.Text = Running.ToString(CultureInfo.InvariantCulture);
            txtTotalTax.Text = (TaxTotal).ToString(CultureInfo.InvariantCulture);
            txtTotalDiscount.Text = (DiscTotal).ToString(CultureInfo.InvariantCulture);
            GrandTotal = Running + TaxTotal - DiscTotal;
            txtGrandTotal.Text = GrandTotal.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Leaves edit mode and rebinds from the session table, exactly as the CancelRow command
        /// does.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdPurchaseOrder.EditIndex = -1;

            // Bind data to the GridView control.
            grdPurchaseOrder.DataSource = (DataTable)Session["DtPO"];
            grdPurchaseOrder.DataBind();
            if (grdPurchaseOrder.PageIndex == 0)
            {
                grdPurchaseOrder.Rows[0].Visible = false;
            }
        }

        protected void lblEdit_OnClick(object sender, ImageClickEventArgs e)
        {
        }

        /// <summary>
        /// For each data row with a brand list, the brand lists are filled and the row's stored
        /// Brand is selected. A DropDownList throws if SelectedValue is set to a value that is not
        /// among its items, so the stored brand must appear in the filled list.
        /// </summary>
        protected void grdPurchaseOrder_OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = e.Row.DataItem as DataRowView;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlBrand = (DropDownList)e.Row.FindControl("txtBrand");
                if (ddlBrand != null)
                {
                    BllCommon.FillBrandCombo(grdPurchaseOrder);
                    ddlBrand.SelectedValue = drv["Brand"].ToString();
                }

            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Switches the form to looking up an order by number. The header is cleared and locked,
        /// and only txtPOID is left open for input; txtPOID_OnTextChanged then loads the order
        /// through ShowData.
        /// </summary>
        public void Find(object sender, EventArgs e)
        {
            ClearForm();
            txtPOID.Text = string.Empty;
            txtPOID.Enabled = true;
            txtPOID.Focus();
            txtSupplier.Enabled = false;
            grdPurchaseOrder.Enabled = false;
            txtPODate.Enabled = false;
            txtCOACODE.Enabled = false;
            txtCOACODE.CssClass = "select2 form-control";
            txtSupplier.CssClass = "select2 form-control";
            txtPODate.CssClass = "date-picker myInput";
            btnAdd.Text = FindMode;
            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }


        /// <summary>
        /// Starts a new order the same way the first page load does, after checking only the user
        /// id in session.
        /// </summary>
        public void Add(object sender, EventArgs e)
        {
            if (Session["UserID"] == null)
            {
                var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + returnUrl);
                return;
            }



            try
            {
                ClearForm();
                txtPOID.Text = BllCommon.GetMaxId("M_purchaseOrder", "POID");
                grdPurchaseOrder.DataSource = bllPurchase.LoadPO();
                grdPurchaseOrder.DataBind();
                txtPOID.Enabled = false;
                BllCommon.FillBrandCombo(grdPurchaseOrder);
                if (((DataTable)grdPurchaseOrder.DataSource).Rows.Count == 1)
                {
                    grdPurchaseOrder.Rows[0].Visible = false;
                    dt = (DataTable)grdPurchaseOrder.DataSource;
                    Session["DtPO"] = dt;
                }
                ViewState["FormMode"] = AddMode;
                SetFormMode();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "PurchaseOrder", AddMode });
            }
        }



        public void Post()
        {
        }
        /// <summary>
        /// Editing is allowed only from Select mode, that is, after an order has been loaded. The
        /// footer product list is filled because it is needed for adding lines. In Find mode the
        /// user is asked to load an order first; in Add or Edit mode nothing happens.
        /// </summary>
        public void Edit(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                ViewState["FormMode"] = EditMode;
                SetFormMode();

                var ddlCode = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
                ddlCode.DataSource = BllCommon.LoadProducts("1=1");
                ddlCode.DataTextField = "Name";
                ddlCode.DataValueField = "Code";
                ddlCode.DataBind();
                ddlCode.Items.Insert(0, string.Empty);
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select Purchase Order to edit.", Common.MessageType.Warning, this);
                txtPOID.Focus();
            }
        }

        public void First(object sender, EventArgs e)
        {
            // Order number 1 is taken as the first order.
            ShowData("1");
        }

        public void Previous(object sender, EventArgs e)
        {

            // In Add mode, or with no number entered, there is no current order to step from, so
            // the newest saved order is shown. Otherwise the number steps down by one; for
            // example, order 7 leads to 6. A number with no order shows a message and switches the
            // form to Find mode.
            if (ViewState["FormMode"].ToString() == AddMode || txtPOID.Text=="")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseOrder", "POID")) - 1).ToString());
            }
            else
            {
                ShowData((Convert.ToInt32(txtPOID.Text) - 1).ToString());
            }
        }

        public void Next(object sender, EventArgs e)
        {

            // Same rule as Previous, stepping up by one instead; for example, order 7 leads to 8.
            if (ViewState["FormMode"].ToString() == AddMode || txtPOID.Text=="")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseOrder", "POID")) - 1).ToString());
            }
            else
            {
                ShowData((Convert.ToInt32(txtPOID.Text) + 1).ToString());
            }
        }

        public void Last(object sender, EventArgs e)
        {
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_purchaseOrder", "POID")) - 1).ToString());
        }

        protected void txtPOID_OnTextChanged(object sender, EventArgs e)
        {
            ShowData(txtPOID.Text);
        }

        /// <summary>
        /// Table 0 of the result holds the order header and table 1 its lines. The lines table
        /// becomes the new Session["DtPO"], and the form switches to Select mode.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                DataSet ds = bllPurchase.SearchPO(ID);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    txtPOID.Text = ID;

                    txtPODate.Text = ds.Tables[0].Rows[0]["PODate"].ToString();
                    txtSupplier.Text = ds.Tables[0].Rows[0]["SupplierID"].ToString();
                    txtWareHouse.Text = ds.Tables[0].Rows[0]["WarehouseID"].ToString();
                    txtRefNo.Text = ds.Tables[0].Rows[0]["RefNo"].ToString();
                    txtRefDate.Text = ds.Tables[0].Rows[0]["RefDate"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();
                    txtCOACODE.Text = ds.Tables[0].Rows[0]["COAID"].ToString();
                    txtTotalTax.Text = ds.Tables[0].Rows[0]["TotalTax"].ToString();
                    txtGrandTotal.Text = ds.Tables[0].Rows[0]["TotalAmount"].ToString();
                    txtTotalDiscount.Text = ds.Tables[0].Rows[0]["TotalDiscount"].ToString();
                    // The running balance is rebuilt by reversing Calculations: grand total minus
                    // tax plus discount. For example, 285 - 10 + 25 = 300.
                    txtRunningBalance.Text = ((Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTotalTax.Text)) + Common.ToDouble(txtTotalDiscount.Text)).ToString();
                    // A placeholder row goes in front of the lines, as in LoadPO's table, so the
                    // handlers that hide row 0 and skip it in the totals keep every line.
                    ds.Tables[1].Rows.InsertAt(ds.Tables[1].NewRow(), 0);
                    grdPurchaseOrder.DataSource = ds.Tables[1];
                    grdPurchaseOrder.DataBind();
                    if (grdPurchaseOrder.PageIndex == 0)
                    {
                        grdPurchaseOrder.Rows[0].Visible = false;
                    }
                    Session["DtPO"] = ds.Tables[1];
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    Common.ShowMessage("No purchase order found against PO No. " + ID + " !", Common.MessageType.Error, this);
                    ClearForm();
                    ViewState["FormMode"] = FindMode;
                    SetFormMode();
                }
            }
            else
            {
                Common.ShowMessage("Please enter purchase order number !", Common.MessageType.Error, this);
            }
        }

        /// <summary>
        /// Maps the current FormMode to field states, the btnAdd text and print visibility.
        /// Printing is offered only in Select mode, when a saved order is on screen.
        /// </summary>
        private void SetFormMode()
        {
            string mode = ViewState["FormMode"].ToString();
            switch (mode)
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    txtPOID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;

                case SelectMode:
                    EnableDisableFields(false);
                    txtPOID.Enabled = true;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = true;
                    break;

                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    txtPOID.Enabled = false;
                    btnPrint.Visible = false;
                    break;

                // Find mode also empties txtPOID, so the number is typed fresh.
                case FindMode:
                    EnableDisableFields(false);
                    txtPOID.Enabled = true;
                    txtPOID.Focus();
                    txtPOID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Turns the header inputs and the grid on or off together. txtPOID is not included; each
        /// caller sets it for its own mode.
        /// </summary>
        private void EnableDisableFields(bool value)
        {

            txtSupplier.Enabled = value;
            txtWareHouse.Enabled = value;
            grdPurchaseOrder.Enabled = value;
            txtPODate.Enabled = value;
            txtCOACODE.Enabled = value;
            txtCOACODE.CssClass = "select2 form-control";
            txtSupplier.CssClass = "select2 form-control";
            txtRefNo.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value;
        }
        #endregion
        #region Other Events

        /// <summary>
        /// The report result is stored in Session["PO"] before the redirect, and the viewer page is
        /// opened with GetReport=PO.
        /// </summary>
        protected void lblShow_Click(object sender, EventArgs e)
        {
            Session["PO"] = Common.ShowReport(txtPOID.Text, "GetReport", "[stp_PurchaseOrder_CRUD]");
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=PO");
        }
        #endregion
        protected void PointodSale12_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        protected void txtWareHouse_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected void txtCOACODE_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// After the batch number, focus moves to the footer's lblSave button so the line can be
        /// added next.
        /// </summary>
        protected void txtBatchNo_TextChanged(object sender, EventArgs e)
        {
            var lblSave = (Button)grdPurchaseOrder.FooterRow.FindControl("lblSave");
            lblSave.Focus();
        }

        /// <summary>
        /// Choosing a brand narrows the footer product list to that brand's products. An empty
        /// first item is inserted, so no product is preselected.
        /// </summary>
        protected void txtBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            var txt = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtBrand");
            string Brand = txt.Text;
            var txt1 = (DropDownList)grdPurchaseOrder.FooterRow.FindControl("txtName");
            txt1.Items.Clear();
            txt1.DataSource = BllCommon.LoadProductsBrandWise(Brand);
            txt1.DataTextField = "Name";
            txt1.DataValueField = "Code";
            txt1.DataBind();
            txt1.Items.Insert(0, string.Empty);
        }
    }
}
