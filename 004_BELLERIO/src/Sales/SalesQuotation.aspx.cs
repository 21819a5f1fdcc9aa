/*
 * Runs a sales quotation entry page that creates new quotations, browses saved ones by number,
 * edits and saves them, and sends one to a report viewer. The line items live in a DataTable kept
 * in Session["DtQuotation"]. Grid commands add, change and remove rows in that table, rebind the
 * grid from it and call Calculations to refresh the totals, and SetValues hands the same table to
 * the save call. The current mode (Add, Edit, Select or Find) is kept in ViewState["FormMode"] and
 * applied to the controls by SetFormMode. A new quotation starts from the one-row table returned
 * by LoadQuotation, whose row is hidden, so the grid's footer, where lines are typed in, still
 * renders.
 */
using System;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BELLERIO.AppSettings;
using BLL;

namespace BELLERIO.Sales
{
    public partial class SalesQuotation : System.Web.UI.Page
    {
        #region Declaration Section
        const string AddMode = "Add";       // 'Set mode for adding record
        const string EditMode = "Edit";     // 'Set mode for editing record

        const string SelectMode = "Select"; // 'Set mode for selecting record

        const string FindMode = "Find";     // 'Set mode for finding record
        private string FormMode = string.Empty;

        private readonly DataTable dtFormRights = new DataTable();
        /// <summary>
        /// Scratch reference to the grid's current source table. The page object is rebuilt on
        /// every request, so the copy that survives postbacks is the one stored in
        /// Session["DtQuotation"].
        /// </summary>
        DataTable dt = new DataTable();
        #endregion
        #region PageLoad
        /// <summary>
        /// Checks login and rights on every request, but fills the controls only on the first GET.
        /// Postbacks return early so the posted values and the session line table are not
        /// overwritten.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                // The current path and query are URL-encoded and appended to the login address, so
                // the user can be sent back here after signing in.
                string strRedirectPath = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + strRedirectPath);
            }
            else
            {
                if (Session[SessionManager.UserRights] != null)
                {
                    try
                    {
                        if (Common.CheckUserRights("SalesQuotation", Common.Permission.CanView))
                        {
                            if (IsPostBack)
                            {
                                return;
                            }
                            // GetMaxId gives the number the next saved quotation will take.
                            // Previous, Next and Last treat that value minus one as the newest
                            // saved quotation.
                            txtQuotationID.Text = BllCommon.GetMaxId("M_SaleQuotation", "QuotationID");

                            // Table 0 of the result feeds the POS dropdown and table 1 seeds the
                            // line grid. The blank item inserted at index 0 makes "no POS chosen"
                            // the default.
                            var dsLoad = BLL.bllSalesQuotation.LoadQuotation();
                            txtPOS.DataSource = dsLoad.Tables[0];
                            txtPOS.DataTextField = "Name";
                            txtPOS.DataValueField = "Code";
                            txtPOS.DataBind();
                            txtPOS.Items.Insert(0, string.Empty);

                            grdSalesQuotation.DataSource = dsLoad.Tables[1];
                            grdSalesQuotation.DataBind();
                            txtQuotationID.Enabled = false;

                            // The footer row holds the product entry controls. It exists only
                            // after DataBind, and a GridView bound to an empty source creates no
                            // footer, so this lookup depends on table 1 having a row.
                            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                            productsList.DataSource = BllCommon.LoadProducts("1=1");
                            productsList.DataTextField = "Name";
                            productsList.DataValueField = "Code";
                            productsList.DataBind();
                            productsList.Items.Insert(0, string.Empty);

                            // When the seed table has exactly one row, that row is hidden and the
                            // table becomes the session line table. Every later grid rebind in Add
                            // mode hides row 0 again, so this row is never shown as a line.
                            if (((DataTable)grdSalesQuotation.DataSource).Rows.Count == 1)
                            {
                                grdSalesQuotation.Rows[0].Visible = false;
                                dt = (DataTable)grdSalesQuotation.DataSource;
                                Session["DtQuotation"] = dt;
                                // The mode is set here only inside the one-row branch.
                                ViewState["FormMode"] = AddMode;
                                SetFormMode();
                            }
                        }
                        else
                        {
                            Response.Redirect(AppKeys.UrlNotFound);
                        }
                    }
                    catch (Exception ex) when (!(ex is ThreadAbortException))
                    {
                        BLL.BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "SalesQuotation", "PageLoad" });
                    }
                }
                else
                {
                    string strRedirectPath = Server.UrlEncode(Request.Url.PathAndQuery);
                    Response.Redirect(AppKeys.ReturnToLogin + strRedirectPath);
                }
            }
        }
        #endregion
        #region Button Events
        /// <summary>
        /// Saves or updates the quotation, depending on the mode kept in ViewState. The button is
        /// disabled while the work runs and enabled again at the end. Modes other than Add and Edit
        /// match no case, so a click in Select or Find mode does nothing here.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] != null)
            {
                btnAdd.Enabled = false;
                if (Session[SessionManager.UserRights] == null)
                {
                    string strRedirectPath = Server.UrlEncode(Request.Url.PathAndQuery);
                    Response.Redirect(AppKeys.ReturnToLogin + strRedirectPath);
                    return;
                }
                else
                {
                    try
                    {
                        switch (ViewState["FormMode"].ToString())  /// 'Check form mode
                        {
                            case AddMode:
                                if (Common.CheckUserRights("SalesQuotation", Common.Permission.CanAdd))  /// 'Check the access righta
                                {
                                    // In Add mode, row 0 of the session table is the hidden seed
                                    // row. A count above 1 therefore means at least one real line
                                    // was added. For example, a seed row plus two products gives 3
                                    // and the save goes ahead.
                                    if (((DataTable)Session["DtQuotation"]).Rows.Count > 1)
                                    {
                                        // SetValues reads the header fields and the session line
                                        // table. "SaveMaster" is the action string for a new
                                        // record, and "Update" is used in the Edit branch below.
                                        if (BLL.bllSalesQuotation.SaveSaleQuotation(SetValues(), "SaveMaster"))
                                        {
                                            // After a successful save, the form is reset the same
                                            // way Page_Load does it: the next ID, a fresh seed
                                            // table and a rebound product list. This leaves the
                                            // page ready for the next new quotation.
                                            ClearForm();
                                            txtQuotationID.Text = BllCommon.GetMaxId("M_SaleQuotation", "QuotationID");
                                            txtQuotationID.Enabled = false;

                                            var dsLoad = bllSalesQuotation.LoadQuotation();
                                            grdSalesQuotation.DataSource = dsLoad.Tables[1];
                                            grdSalesQuotation.DataBind();

                                            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                                            productsList.DataSource = BllCommon.LoadProducts("1=1");
                                            productsList.DataTextField = "Name";
                                            productsList.DataValueField = "Code";
                                            productsList.DataBind();
                                            productsList.Items.Insert(0, string.Empty);

                                            if (((DataTable)grdSalesQuotation.DataSource).Rows.Count == 1)
                                            {
                                                grdSalesQuotation.Rows[0].Visible = false;
                                                dt = (DataTable)grdSalesQuotation.DataSource;
                                                Session["DtQuotation"] = dt;
                                            }
                                            Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                        }
                                        else
                                        {
                                            Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                        }
                                    }
                                    else
                                    {
                                        Common.ShowMessage("No products in Sale Quotation. Please add atleast one product!", Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Error, this);
                                }
                                break;

                            case EditMode:   /// 'Check form mode
                                if (Common.CheckUserRights("SalesQuotation", Common.Permission.CanEdit))  /// 'Check the access righta
                                {
                                    // Edit mode works on the lines loaded by ShowData, where no
                                    // row is hidden. One row is therefore enough to be a real
                                    // line.
                                    if (((DataTable)Session["DtQuotation"]).Rows.Count >= 1)
                                    {
                                        if (BLL.bllSalesQuotation.SaveSaleQuotation(SetValues(), "Update"))
                                        {
                                            ClearForm();
                                            txtQuotationID.Text = BllCommon.GetMaxId("M_SaleQuotation", "QuotationID");
                                            txtQuotationID.Enabled = false;

                                            var dsLoad = bllSalesQuotation.LoadQuotation();
                                            grdSalesQuotation.DataSource = dsLoad.Tables[1];
                                            grdSalesQuotation.DataBind();

                                            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                                            productsList.DataSource = BllCommon.LoadProducts("1=1");
                                            productsList.DataTextField = "Name";
                                            productsList.DataValueField = "Code";
                                            productsList.DataBind();
                                            productsList.Items.Insert(0, string.Empty);

                                            if (((DataTable)grdSalesQuotation.DataSource).Rows.Count == 1)
                                            {
                                                grdSalesQuotation.Rows[0].Visible = false;
                                                dt = (DataTable)grdSalesQuotation.DataSource;
                                                Session["DtQuotation"] = dt;
                                            }
                                            // After an update, the page goes back to Add mode,
                                            // because the form now shows a blank new quotation.
                                            ViewState["FormMode"] = AddMode;
                                            SetFormMode();
                                            Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);
                                        }
                                        else
                                        {
                                            Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                                        }
                                    }
                                    else
                                    {
                                        Common.ShowMessage("No products in Sale Quotation. Please add atleast one product!",
                                                           Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("You are not authorized to perform edit operation",
                                                       Common.MessageType.Warning, this);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "SalesQuotation", Common.FormMode });
                    }
                }
                btnAdd.Enabled = true;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Applies the mode in ViewState to the controls. Add and Edit unlock the input fields and
        /// differ only in the button caption. Select and Find lock them and unlock the ID box so a
        /// number can be typed. Only Select shows Print, because only a loaded quotation can be
        /// printed.
        /// </summary>
        private void SetFormMode()
        {
            switch (ViewState["FormMode"].ToString()) // Check form mode
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    txtQuotationID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;

                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    txtQuotationID.Enabled = false;
                    btnPrint.Visible = false;
                    break;

                // The Select caption is set to the Find text, so the main button reads "Find"
                // while a saved quotation is on screen.
                case SelectMode:
                    EnableDisableFields(false);
                    txtQuotationID.Enabled = true;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = true;
                    break;

                case FindMode:
                    EnableDisableFields(false);
                    txtQuotationID.Enabled = true;
                    txtQuotationID.Focus();
                    // Find empties the ID box so the typed number triggers
                    // txtQuotationID_TextChanged and then ShowData.
                    txtQuotationID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Locks or unlocks the header inputs and the whole grid together. The css classes for the
        /// select2 dropdown and the date picker are set again on each call.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            txtQuotationDate.Enabled = value;
            grdSalesQuotation.Enabled = value;
            txtCustomer.Enabled = value;
            txtPOS.Enabled = value;
            txtPOS.CssClass = "select2 form-control";
            txtRefNo.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value; 
        }

        /// <summary>
        /// Clears the header fields and totals only. The quotation ID, the grid and the session
        /// line table are left alone, so callers reset those themselves.
        /// </summary>
        private void ClearForm()
        {
            txtPOS.Text = string.Empty;
            txtCustomer.Text = string.Empty;
            txtGrandTotal.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtTax.Text = string.Empty;
            txtDiscount.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            txtRefDate.Text = string.Empty;
            txtQuotationDate.Text = string.Empty;
            txtTax.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;
        }

        #endregion

        private MDL.mdlSaleQuotation SetValues()
        {
            MDL.mdlSaleQuotation mdlEntity = new MDL.mdlSaleQuotation()
            {
                QuotationID = txtQuotationID.Text,
                AddUser = Session["UserID"].ToString(),
                QuotationDate = Common.ToMDY(txtQuotationDate.Text),
                dtSaleQuotation = (DataTable)Session["DtQuotation"],
                Status = "Save",
                POSID = txtPOS.Text,
                Customer = txtCustomer.Text,
                RefNo = txtRefNo.Text,
                RefDate = Common.ToMDY(txtRefDate.Text),
                Remarks = txtRemarks.Text,
                TotalAmount = Common.ToDouble(txtGrandTotal.Text),
                TotalDiscount = Common.ToDouble(txtDiscount.Text),
                TotalTax = Common.ToDouble(txtTax.Text),
            };
            return mdlEntity;
        }

        /// <summary>
        /// Returns the full product list, meaning the same "1=1" filter used to fill the footer
        /// dropdown.
        /// </summary>
        public DataTable GetItems()
        {
            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
            return BLL.BllCommon.LoadProducts("1=1");
        }

        /// <summary>
        /// Leaves grid row-edit mode and redraws from the session table. Row 0 is hidden outside
        /// Edit mode for the same seed-row reason used elsewhere.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdSalesQuotation.EditIndex = -1;
            grdSalesQuotation.DataSource = (DataTable)Session["DtQuotation"];
            grdSalesQuotation.DataBind();
            if (ViewState["FormMode"].ToString() != EditMode)
                grdSalesQuotation.Rows[0].Visible = false;
        }

        /// <summary>
        /// Loads one saved quotation by its number. Table 0 gives the header and table 1 gives the
        /// lines, which become the new session line table so grid commands act on them. Then the
        /// page switches to Select mode. An empty ID or an ID that is not found only shows a
        /// message and leaves the form as it was.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                var dsSearch = bllSalesQuotation.SearchSaleQuotation(ID);
                if (dsSearch.Tables[0].Rows.Count > 0)
                {
                    txtQuotationID.Text = ID;
                    txtQuotationDate.Text = dsSearch.Tables[0].Rows[0]["QuotationDate"].ToString();
                    txtRefNo.Text = dsSearch.Tables[0].Rows[0]["RefNo"].ToString();
                    txtRefDate.Text = dsSearch.Tables[0].Rows[0]["RefDate"].ToString();
                    txtCustomer.Text = dsSearch.Tables[0].Rows[0]["Customer"].ToString();
                    txtRemarks.Text = dsSearch.Tables[0].Rows[0]["Remarks"].ToString();
                    txtPOS.Text = dsSearch.Tables[0].Rows[0]["POSID"].ToString();
                    txtTax.Text = dsSearch.Tables[0].Rows[0]["TotalTax"].ToString();
                    txtDiscount.Text = dsSearch.Tables[0].Rows[0]["TotalDiscount"].ToString();
                    txtGrandTotal.Text = dsSearch.Tables[0].Rows[0]["TotalAmount"].ToString();
                    // Rebuilds the pre-tax amount by undoing the grand-total formula in
                    // Calculations. For example, a grand total of 1100 with tax 150 and discount
                    // 50 gives 1100 - 150 + 50 = 1000.
                    txtRunningBalance.Text = (Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTax.Text) + Common.ToDouble(txtDiscount.Text)).ToString() ;
                    grdSalesQuotation.DataSource = dsSearch.Tables[1];
                    grdSalesQuotation.DataBind();
                    Session["DtQuotation"] = dsSearch.Tables[1]; //Sales Quotation table
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    // The ID is HTML-encoded and then JavaScript-string-encoded, because the
                    // message is placed inside script output.
                    Common.ShowMessage("No Sale Quotation found against Quotation. " + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(ID)) + " !",
                                       Common.MessageType.Error, this);
                }
            }
            else
            {
                Common.ShowMessage("Please enter Sale Quotation number !", Common.MessageType.Error, this);
            }
        }

        /// <summary>
        /// Fills the footer fields for the chosen product. The dropdown value (the product code) is
        /// passed to LoadProducts as the filter, where "1=1" elsewhere returns all products. The
        /// product's discount percent comes from the PurchaseDiscper column. When nothing matches,
        /// the price, tax, discount, quantity and amount fields are cleared. Calculations then
        /// refreshes the footer amount.
        /// </summary>
        protected void txtName_SelectedIndexChanged(object sender, EventArgs e)
        {
            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
            DataTable dtProducts = BLL.BllCommon.LoadProducts(productsList.SelectedValue);
            if (dtProducts.Rows.Count > 0)
            {
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtCode")).Text = dtProducts.Rows[0]["Code"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtBrand")).Text = dtProducts.Rows[0]["Brand"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtBatchNo")).Text = dtProducts.Rows[0]["BatchNo"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtUnitPrice")).Text = dtProducts.Rows[0]["UnitPrice"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtTax")).Text = dtProducts.Rows[0]["TaxPer"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtDiscount")).Text = dtProducts.Rows[0]["PurchaseDiscper"].ToString();
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtQty")).Focus();
            }
            else
            {
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtBrand")).Text = string.Empty;
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtTax")).Text = string.Empty;
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtQty")).Text = string.Empty;
                ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtAmount")).Text = string.Empty;
            }
            Calculations();
        }

        /// <summary>
        /// Sets the footer amount to price times quantity and recomputes the page totals from the
        /// session table. A blank price or quantity counts as zero. The footer line is not part of
        /// the totals until InsertRow adds it to the table.
        /// </summary>
        private void Calculations()
        {
            double dblGrand = 0;
            double dblAmount = 0;
            double dblTax = 0;
            double dblDiscount = 0;

            DataTable dt = (DataTable)Session["DtQuotation"];
            string strUnitPrice = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtUnitPrice")).Text;
            string strQuantity = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtQty")).Text;

            if (string.IsNullOrEmpty(strQuantity))
            {
                strQuantity = "0.0000";
            }

            if (string.IsNullOrEmpty(strUnitPrice))
            {
                strUnitPrice = "0.0000";
            }
            //Amount excluding tax
            ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtAmount")).Text =
                (Common.ToDouble(strUnitPrice) * Common.ToDouble(strQuantity)).ToString(CultureInfo.InvariantCulture);

            // Tax and Discount hold percentages of each line's Amount. For example, a line with
            // amount 200, tax 15 and discount 5 adds 30 tax and 10 discount, so the running
            // balance is 200 and the grand total is 200 + 30 - 10 = 220.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dblAmount += Common.ToDouble(dt.Rows[i]["Amount"].ToString());
                dblTax += Common.ToDouble(dt.Rows[i]["Amount"].ToString()) * Common.ToDouble(dt.Rows[i]["Tax"].ToString()) / 100;
                dblDiscount += Common.ToDouble(dt.Rows[i]["Amount"].ToString()) * Common.ToDouble(dt.Rows[i]["Discount"].ToString()) / 100;
            }
            txtRunningBalance.Text = dblAmount.ToString(CultureInfo.InvariantCulture);
            txtTax.Text = dblTax.ToString(CultureInfo.InvariantCulture);
            txtDiscount.Text = dblDiscount.ToString(CultureInfo.InvariantCulture);
            dblGrand = dblAmount + dblTax - dblDiscount;
            txtGrandTotal.Text = dblGrand.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Recomputes the totals after a quantity change, then moves focus to the footer save
        /// button so the line can be added next.
        /// </summary>
        protected void txtQty_TextChanged(object sender, EventArgs e)
        {
            Calculations();
            ((Button)grdSalesQuotation.FooterRow.FindControl("lblSave")).Focus();
        }

        /// <summary>
        /// Handles grid commands against the session line table. After each change, the grid is
        /// rebound from that table. Rebinding recreates the footer, so the product dropdown has to
        /// be filled again before focus goes back to it.
        /// </summary>
        protected void grdSalesQuotation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "InsertRow":
                case "UpdateRow":
                    if (e.CommandName == "UpdateRow")
                    {
                        // The grid is bound directly to the session table, so a grid row index is
                        // also the table row index. Only the quantity can change, and the amount
                        // is recomputed from the stored unit price.
                        DataRow line = ((DataTable)Session["DtQuotation"]).Rows[((GridViewRow)((Control)e.CommandSource).NamingContainer).RowIndex];
                        line["Qty"] = ((TextBox)((Control)e.CommandSource).NamingContainer.FindControl("txtQty")).Text;
                        line["Amount"] = (Common.ToDouble(line["UnitPrice"].ToString()) * Common.ToDouble(line["Qty"].ToString())).ToString(CultureInfo.InvariantCulture);
                        grdSalesQuotation.EditIndex = -1;
                    }
                    else
                    {
                    //Code di to get non-database field values.
                    string strCode = ((DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName")).Text;
                    // The dropdown's Text is its selected value, which is the product code. The
                    // display name is read from the selected item.
                    string strName = ((DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName")).SelectedItem.Text;
                    string strBrand = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtBrand")).Text;
                    string strBatchNo = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtBatchNo")).Text;
                    string strUnitPrice = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtUnitPrice")).Text;
                    string strQuantity = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtQty")).Text;
                    string strTax = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtTax")).Text;
                    string strDiscount = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtDiscount")).Text;
                    string strAmount = ((TextBox)grdSalesQuotation.FooterRow.FindControl("txtAmount")).Text;
                    ((DataTable)Session["DtQuotation"]).Rows.Add(txtQuotationID.Text, strCode, strName, strUnitPrice, strQuantity, strBatchNo, strBrand, strTax, strDiscount, strAmount);
                    }
                    grdSalesQuotation.DataSource = (DataTable)Session["DtQuotation"];
                    grdSalesQuotation.DataBind();
                    
                    // Outside Edit mode, row 0 is the seed row and is hidden again after every
                    // rebind.
                    if(ViewState["FormMode"].ToString()!=EditMode)
                      grdSalesQuotation.Rows[0].Visible = false;

                    var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                    productsList.DataSource = BllCommon.LoadProducts("1=1");
                    productsList.DataTextField = "Name";
                    productsList.DataValueField = "Code";
                    productsList.DataBind();
                    productsList.Items.Insert(0, string.Empty);

                    Calculations();
                    ((DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName")).Focus();
                    break;
                
                case "EditRow":
                    // Setting EditIndex and rebinding shows that row's edit template. The session
                    // table itself is not changed.
                    int index = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;
                    grdSalesQuotation.EditIndex = index;
                    grdSalesQuotation.DataSource = (DataTable)Session["DtQuotation"];
                    grdSalesQuotation.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesQuotation.Rows[0].Visible = false;
                    break;

                case "DeleteRow":
                    // The row is removed from the session table by its grid index, which matches
                    // the table index because the grid is bound directly to that table.
                    int rowID = ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                    ((DataTable)Session["DtQuotation"]).Rows.RemoveAt(rowID);
                    grdSalesQuotation.DataSource = (DataTable)Session["DtQuotation"];
                    grdSalesQuotation.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesQuotation.Rows[0].Visible = false;
                    // When no rows remain, a fresh seed table from LoadQuotation is bound and its
                    // row hidden, so the footer still exists for the product list setup below.
                    if (grdSalesQuotation.Rows.Count == 0)
                    {
                        var dsLoad = bllSalesQuotation.LoadQuotation();
                        grdSalesQuotation.DataSource = dsLoad.Tables[1];
                        grdSalesQuotation.DataBind();
                        grdSalesQuotation.Rows[0].Visible = false;
                    }
                    var productsListDelete = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                    productsListDelete.DataSource = BllCommon.LoadProducts("1=1");
                    productsListDelete.DataTextField = "Name";
                    productsListDelete.DataValueField = "Code";
                    productsListDelete.DataBind();
                    productsListDelete.Items.Insert(0, string.Empty);

                    Calculations();
                    ((DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName")).Focus();
                    break;

                case "CancelRow":
                    grdSalesQuotation.EditIndex = -1;
                    grdSalesQuotation.DataSource = (DataTable)Session["DtQuotation"];
                    grdSalesQuotation.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesQuotation.Rows[0].Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Switches to Find mode with an empty, editable ID box. Typing a number then loads it
        /// through txtQuotationID_TextChanged.
        /// </summary>
        protected void Find(object sender, EventArgs e)
        {
            
            ClearForm();
            txtQuotationID.Text = string.Empty;
            txtQuotationID.Enabled = true;
            txtQuotationID.Focus();
            btnAdd.Text = FindMode;
            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }

        /// <summary>
        /// Starts a new quotation. It repeats the first-load setup from Page_Load, but runs on a
        /// postback and always ends in Add mode. It does not redirect when the rights entry is
        /// missing from the session.
        /// </summary>
        protected void Add(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string strRedirectPath = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + strRedirectPath);
            }
            else
            {
                if (Session[SessionManager.UserRights] != null)
                {
                    try
                    {
                        if (Common.CheckUserRights("SalesQuotation", Common.Permission.CanView))
                        {
                            ClearForm();
                            txtQuotationID.Text = BllCommon.GetMaxId("M_SaleQuotation", "QuotationID");

                            var dsLoad = BLL.bllSalesQuotation.LoadQuotation();
                            txtPOS.DataSource = dsLoad.Tables[0];
                            txtPOS.DataTextField = "Name";
                            txtPOS.DataValueField = "Code";
                            txtPOS.DataBind();
                            txtPOS.Items.Insert(0, string.Empty);

                            grdSalesQuotation.DataSource = dsLoad.Tables[1];
                            grdSalesQuotation.DataBind();
                            txtQuotationID.Enabled = false;

                            var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                            productsList.DataSource = BllCommon.LoadProducts("1=1");
                            productsList.DataTextField = "Name";
                            productsList.DataValueField = "Code";
                            productsList.DataBind();
                            productsList.Items.Insert(0, string.Empty);

                            if (((DataTable)grdSalesQuotation.DataSource).Rows.Count == 1)
                            {
                                grdSalesQuotation.Rows[0].Visible = false;
                                dt = (DataTable)grdSalesQuotation.DataSource;
                                Session["DtQuotation"] = dt;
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
                        BLL.BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "SalesQuotation", "PageLoad" });
                    }
                }
            }
        }

        /// <summary>
        /// Only a quotation loaded in Select mode can be edited. The product list is filled again
        /// because the footer may have been recreated by earlier binds. In Find mode a warning is
        /// shown, and other modes are ignored.
        /// </summary>
        protected void Edit(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode) // Check form mode
            {
                var productsList = (DropDownList)grdSalesQuotation.FooterRow.FindControl("txtName");
                productsList.DataSource = BllCommon.LoadProducts("1=1");
                productsList.DataTextField = "Name";
                productsList.DataValueField = "Code";
                productsList.DataBind();
                productsList.Items.Insert(0, string.Empty);
                ViewState["FormMode"] = EditMode;
                SetFormMode();
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select Sales Quotation to edit.", Common.MessageType.Warning, this);
                txtQuotationID.Focus();
            }
        }

        /// <summary>
        /// From a new quotation or an empty ID, this shows the newest saved one: GetMaxId minus
        /// one, so "12" shows 11. Otherwise it shows the current number minus one. Convert.ToInt32
        /// expects an integer ID. Going below 1 asks for "0", which ShowData reports as not found.
        /// </summary>
        protected void Previous(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == AddMode || (txtQuotationID.Text == ""))
            {
                string strMAXID = (Convert.ToInt32(BllCommon.GetMaxId("M_SaleQuotation", "QuotationID")) - 1).ToString();
                ShowData(strMAXID);
            }
            else
            {
                string quotationId = (Convert.ToInt32(txtQuotationID.Text) - 1).ToString();
                ShowData(quotationId);
            }
        }

        /// <summary>
        /// Always shows the newest saved quotation, GetMaxId minus one, from any mode.
        /// </summary>
        protected void Last(object sender, EventArgs e)
        {
            string strMAXID = (Convert.ToInt32(BllCommon.GetMaxId("M_SaleQuotation", "QuotationID")) - 1).ToString();
            ShowData(strMAXID);
        }

        /// <summary>
        /// Always asks for quotation "1". If that number does not exist, ShowData only shows its
        /// not-found message.
        /// </summary>
        protected void First(object sender, EventArgs e)
        {
            ShowData("1");
        }

        /// <summary>
        /// Works like Previous but steps forward. Moving past the newest quotation requests a
        /// number that ShowData reports as not found, so the current one stays on screen.
        /// </summary>
        protected void Next(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == AddMode || (txtQuotationID.Text == ""))
            {
                string strMAXID = (Convert.ToInt32(BllCommon.GetMaxId("M_SaleQuotation", "QuotationID")) - 1).ToString();
                ShowData(strMAXID);
            }
            else
            {
                string quotationId = (Convert.ToInt32(txtQuotationID.Text) + 1).ToString();
                ShowData(quotationId);
            }
        }

        /// <summary>
        /// Printing needs a loaded quotation. The report result is stored under Session["SQ"], and
        /// the query value passed to the viewer is that same key.
        /// </summary>
        protected void lblShow_Click(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                Session["SQ"] = Common.ShowReport(txtQuotationID.Text, "GetReport", "[stp_SaleQuotation_CRUD]");
                Response.Redirect("~/Reports/Viewer.aspx?GetReport=SQ");
            }
            else
            {
                Common.ShowMessage("Please select Sales Quotation to Print.", Common.MessageType.Warning, this);
                txtQuotationID.Focus();
            }
        }

        /// <summary>
        /// Fires when a number is typed into the ID box, which is editable only in Select and Find
        /// modes, and loads that quotation.
        /// </summary>
        protected void txtQuotationID_TextChanged(object sender, EventArgs e)
        {
            ShowData(txtQuotationID.Text);
        }

        /// <summary>
        /// Picks the next reference number for the chosen POS from the named stored procedure,
        /// replacing whatever was in the box.
        /// </summary>
        protected void txtPOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtRefNo.Text = BLL.BllCommon.LoadRefNo(txtPOS.Text, "stp_RefNo_MaxID_SaleQuotation");
        }
    }
}
