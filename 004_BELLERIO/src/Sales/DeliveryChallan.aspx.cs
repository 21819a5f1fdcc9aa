/*
 * Runs a web form for creating, browsing, editing and printing delivery challans: a header (point
 * of sale, customer, dates, reference and remarks) and a grid of product lines with tax, discount
 * and grand totals. The working product lines live in a DataTable kept in Session under
 * "DtDeliveryChallan", and every grid command edits that table and then rebinds the grid from it.
 * The current mode (Add, Select, Edit or Find) is kept in ViewState, and SetFormMode turns it into
 * field states and button captions. SetValues copies the form and the session table into a model
 * for saving, and ShowData fills the form back from a stored challan.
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
using BELLERIO.AppSettings;

namespace BELLERIO.Sales
{
    public class DeliveryChallan : Page
    {
        /// <summary>
        /// Mode names are stored in ViewState["FormMode"] and compared against these constants on
        /// every postback, so a change to any value must match every comparison below; FindMode is
        /// also used as the caption of btnAdd.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        string FormMode = string.Empty;
        readonly DataTable dtFormRights = new DataTable();
        /// <summary>
        /// Holds the line table only long enough to place it in Session; the grid handlers read
        /// Session, not this field.
        /// </summary>
        private DataTable dt = new DataTable();

        protected LinkButton lblAdd;
        protected LinkButton lblFind;
        protected LinkButton lblEdit;
        protected LinkButton lblFirst;
        protected LinkButton lblNext;
        protected LinkButton lblPrevious;
        protected LinkButton lblLast;
        protected TextBox txtDeliveryID;
        protected TextBox txtDeliveryDate;
        protected DropDownList txtPOS;
        protected TextBox txtRefNo;
        protected TextBox txtRefDate;
        protected DropDownList txtCustomer;
        protected TextBox txtRemarks;
        protected GridView grdSalesDelivery;
        protected TextBox txtRunningBalance;
        protected TextBox txtTax;
        protected TextBox txtDiscount;
        protected TextBox txtGrandTotal;
        protected Button btnAdd;
        protected Button btnPrint;

        /// <summary>
        /// On the first request this checks login and view rights, fills both header lists and the
        /// line grid, and stores the line table in Session; postbacks keep the controls from view
        /// state and skip the loading.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // With no user in Session, the encoded current path is appended to the login address,
            // which lets the login page send the user back here.
            if (Session[SessionManager.UserID] == null)
            {
                string strActivePage = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + strActivePage);
            }
            else
            {
                if (Session[SessionManager.UserRights] != null)
                {
                    try
                    {
                        // Without the CanView right the user is sent to the not-found page rather
                        // than shown an error.
                        if (Common.CheckUserRights("DeliveryChallan", Common.Permission.CanView))
                        {
                            if (!IsPostBack)
                            {

                                // GetMaxId is used as the ID a new challan will get, so the box
                                // shows it read-only.
                                txtDeliveryID.Text = BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID");
                                DataSet dsLoad =BLL.bllDeliveryChallan.LoadDeliveryChallan();
                                txtPOS.DataSource = dsLoad.Tables[0];
                                txtPOS.DataTextField = "Name";
                                txtPOS.DataValueField = "Code";
                                txtPOS.DataBind();
                                // A blank first item with an empty value makes "nothing chosen"
                                // the default, and lets ClearForm reset the list by setting Text
                                // to empty.
                                txtPOS.Items.Insert(0, string.Empty);
                                txtCustomer.DataSource = dsLoad.Tables[2];
                                txtCustomer.DataTextField = "Name";
                                // Customers use Name as both text and value, so the challan stores
                                // the customer name, and ShowData selects it again by that name.
                                txtCustomer.DataValueField = "Name";
                                txtCustomer.DataBind();
                                txtCustomer.Items.Insert(0, string.Empty);
                                grdSalesDelivery.DataSource = dsLoad.Tables[1];
                                grdSalesDelivery.DataBind();
                                txtDeliveryID.Enabled = false;
                                // The product list sits in the grid footer, which only exists
                                // after DataBind, so it must be refilled after every rebind of the
                                // grid.
                                DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                                ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                                ddlProducts.DataTextField = "Name";
                                ddlProducts.DataValueField = "Code";
                                ddlProducts.DataBind();
                                ddlProducts.Items.Insert(0, string.Empty);
                                // When the line table holds a single row, that row is hidden and
                                // the table becomes the session line table; later checks treat
                                // that first row as not a product (Add needs more than one row,
                                // and Calculations skips rows with an empty DeliveryID).
                                if (((DataTable)grdSalesDelivery.DataSource).Rows.Count == 1)
                                {
                                    grdSalesDelivery.Rows[0].Visible = false;
                                    dt = (DataTable)grdSalesDelivery.DataSource;
                                    Session["DtDeliveryChallan"] = dt;
                                }
                                // A fresh page starts in Add mode, which enables the header fields
                                // and captions the main button "Save".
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
                        // ThreadAbortException is filtered out above because Response.Redirect
                        // raises it to end the request; any other failure is logged with the user
                        // ID and stays on the page.
                        BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "DeliveryChallan", "PageLoad" });
                    }
                }
                else
                {
                    string strActivePage = Server.UrlEncode(Request.Url.PathAndQuery);
                    Response.Redirect(AppKeys.ReturnToLogin + strActivePage);
                }
            }

        }
        /// <summary>
        /// Saves the challan as new or as an update, depending on the mode in ViewState; in Find or
        /// Select mode the switch has no case and nothing is saved, as lookups go through the ID
        /// box's TextChanged handler.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] != null)
            {
                // The button is disabled while the save runs and enabled again at the end of the
                // method.
                btnAdd.Enabled = false;
                if (Session[SessionManager.UserRights] == null)
                {
                    string strActivePage = Server.UrlEncode(Request.Url.PathAndQuery);
                    Response.Redirect(AppKeys.ReturnToLogin + strActivePage);
                    return;
                }
                try
                {
                    // ViewState["FormMode"] is set on the first load and by each mode change, so
                    // it is present whenever this handler runs.
                    switch (ViewState["FormMode"].ToString())
                    {

                        case AddMode:

                            if (Common.CheckUserRights("DeliveryChallan", Common.Permission.CanAdd))
                            {
                                // More than one row is required because the first row of the
                                // session table is the hidden row; a table of one row means no
                                // product was added.
                                if (((DataTable)Session["DtDeliveryChallan"]).Rows.Count > 1)
                                {
                                    // "SaveMaster" tells the business layer to insert; the model
                                    // from SetValues carries the header fields, the totals and the
                                    // whole session line table.
                                    if (bllDeliveryChallan.SaveDeliveryChallan(SetValues(), "SaveMaster"))
                                    {
                                        ClearForm();
                                        // After a successful insert the form is reset the same way
                                        // as on the first load: a new ID, a fresh line table, and
                                        // a refilled footer product list.
                                        txtDeliveryID.Text = BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID");
                                        grdSalesDelivery.DataSource = bllDeliveryChallan.LoadDeliveryChallan().Tables[1];
                                        grdSalesDelivery.DataBind();
                                        txtDeliveryID.Enabled = false;
                                        // Rebinding rebuilt the footer, so its product list is
                                        // empty again and has to be refilled here.
                                        DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                                        ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                                        ddlProducts.DataTextField = "Name";
                                        ddlProducts.DataValueField = "Code";
                                        ddlProducts.DataBind();
                                        ddlProducts.Items.Insert(0, string.Empty);
                                        if (((DataTable)grdSalesDelivery.DataSource).Rows.Count == 1)
                                        {
                                            grdSalesDelivery.Rows[0].Visible = false;
                                            dt = (DataTable)grdSalesDelivery.DataSource;
                                            Session["DtDeliveryChallan"] = dt;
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
                                    Common.ShowMessage("No products in Sale Delivery. Please add atleast one product!", Common.MessageType.Error, this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Error, this);
                            }
                            break;
                        case EditMode:
                            if (Common.CheckUserRights("DeliveryChallan", Common.Permission.CanEdit))
                            {
                                // In Edit mode the table came from ShowData and holds only stored
                                // lines with nothing hidden, so one row is enough.
                                if (((DataTable)Session["DtDeliveryChallan"]).Rows.Count >= 1)
                                {
                                    // "Update" makes the business layer overwrite the challan
                                    // whose ID is in the read-only ID box.
                                    if (BLL.bllDeliveryChallan.SaveDeliveryChallan(SetValues(), "Update"))
                                    {
                                        ClearForm();
                                        txtDeliveryID.Text = BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID");
                                        grdSalesDelivery.DataSource = bllDeliveryChallan.LoadDeliveryChallan().Tables[1];
                                        grdSalesDelivery.DataBind();


                                        txtDeliveryID.Enabled = false;
                                        DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                                        ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                                        ddlProducts.DataTextField = "Name";
                                        ddlProducts.DataValueField = "Code";
                                        ddlProducts.DataBind();
                                        ddlProducts.Items.Insert(0, string.Empty);
                                        if (((DataTable)grdSalesDelivery.DataSource).Rows.Count == 1)
                                        {
                                            grdSalesDelivery.Rows[0].Visible = false;
                                            dt = (DataTable)grdSalesDelivery.DataSource;
                                            Session["DtDeliveryChallan"] = dt;
                                        }
                                        // After an update the form goes back to Add mode, ready
                                        // for the next new challan.
                                        ViewState["FormMode"] = AddMode;
                                        SetFormMode();
                                        Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                    }
                                    else
                                    {
                                        Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("No products in Delivery Challan. Please add atleast one product!", Common.MessageType.Error, this);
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
                    // Failures are logged with the shared Common.FormMode value rather than this
                    // page's ViewState mode.
                    BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "DeliveryChallan", Common.FormMode });
                }
                // Reached after both success and logged failure, so the button never stays
                // disabled.
                btnAdd.Enabled = true;
            }
        }

        /// <summary>
        /// Maps the mode in ViewState to control states: Add and Edit unlock the header and grid,
        /// Select and Find lock them and unlock only the ID box, and printing is offered only in
        /// Select mode.
        /// </summary>
        private void SetFormMode()
        {
            string viewStateValue = ViewState["FormMode"].ToString();
            switch (viewStateValue)
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    txtDeliveryID.Enabled = false;
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;

                case SelectMode:
                    EnableDisableFields(false);
                    txtDeliveryID.Enabled = true;
                    // In Select mode a record is on screen, so the ID is left in place and can be
                    // replaced to look up another challan.
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = true;
                    break;

                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    txtDeliveryID.Enabled = false;
                    btnPrint.Visible = false;
                    break;

                // Find empties and focuses the ID box; typing an ID then fires
                // txtDeliveryID_TextChanged, which loads that challan.
                case FindMode:
                    EnableDisableFields(false);
                    txtDeliveryID.Enabled = true;
                    txtDeliveryID.Focus();
                    txtDeliveryID.Text = string.Empty;
                    btnAdd.Text = FindMode;
                    btnPrint.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Turns editing on or off for the header fields and the whole line grid; the ID box and
        /// buttons are left to SetFormMode.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            txtDeliveryDate.Enabled = value;
            grdSalesDelivery.Enabled = value;
            txtCustomer.Enabled = value;
            txtPOS.Enabled = value;
            // The style classes are set the same way whether the fields are enabled or disabled.
            txtPOS.CssClass = "select2 form-control";
            txtCustomer.CssClass = "select2 form-control";
            txtRefNo.Enabled = value;
            txtRefDate.Enabled = value;
            txtRefDate.CssClass = "date-picker myInput";
            txtRemarks.Enabled = value;
        }

        /// <summary>
        /// Resets header text and totals only; the ID box and the session line table are left
        /// untouched, so callers reset those themselves.
        /// </summary>
        private void ClearForm()
        {
            // Setting Text on a list selects the item with that value, and the blank item inserted
            // at load has an empty value.
            txtPOS.Text = string.Empty;
            txtCustomer.Text = string.Empty;
            txtGrandTotal.Text = string.Empty;
            txtRemarks.Text = string.Empty;
            txtTax.Text = string.Empty;
            txtDiscount.Text = string.Empty;
            txtRefNo.Text = string.Empty;
            txtRefDate.Text = string.Empty;
            txtDeliveryDate.Text = string.Empty;
            txtTax.Text = string.Empty;
            txtRunningBalance.Text = string.Empty;
        }

        #region method
        /// <summary>
        /// This method returns an object of type mdlDeliveryChallan that is filled with form values
        /// </summary>
        /// <returns></returns>
        private MDL.mdlDeliveryChallan SetValues()
        {
            //Create object of model for holding form values
            return new MDL.mdlDeliveryChallan
            {
                DeliveryID = txtDeliveryID.Text,
                AddUser = Session["UserID"].ToString(),
                DeliveryDate = txtDeliveryDate.Text,
                dtDeliveryChallan = (DataTable)Session["DtDeliveryChallan"],
                Status = "Save",
                POSID = txtPOS.Text,
                Customer = txtCustomer.Text,
                RefNo = txtRefNo.Text,
                RefDate = txtRefDate.Text,
                Remarks = txtRemarks.Text,
                TotalAmount = Common.ToDouble(txtGrandTotal.Text),
                TotalDiscount = Common.ToDouble(txtDiscount.Text),
                TotalTax = Common.ToDouble(txtTax.Text)
            };
        }
        #endregion

        /// <summary>
        /// Returns the full product list; "1=1" is the filter other calls also pass to LoadProducts
        /// to get every product.
        /// </summary>
        public DataTable GetItems()
        {
            DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
            return BllCommon.LoadProducts("1=1");
        }

        /// <summary>
        /// Leaves row edit mode and rebinds from the session table, dropping any unsaved text in
        /// the edited row.
        /// </summary>
        protected void lblCancel_OnClick(object sender, EventArgs e)
        {
            grdSalesDelivery.EditIndex = -1;
            grdSalesDelivery.DataSource = (DataTable)Session["DtDeliveryChallan"];
            grdSalesDelivery.DataBind();
            // Outside Edit mode the first row is the hidden row and has to be hidden again after
            // each rebind.
            if (ViewState["FormMode"].ToString() != EditMode)
                grdSalesDelivery.Rows[0].Visible = false;
        }

        #region Show Data

        /// <summary>
        /// Loads a stored challan by ID: table 0 of the search result gives the header, table 1 the
        /// lines, which replace the session line table; the form then enters Select mode.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                DataSet ds = bllDeliveryChallan.SearchDeliveryChallan(ID);
                // With no header row for the ID, the form keeps its current content and only shows
                // a message.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    txtDeliveryID.Text = ID;
                    txtDeliveryDate.Text = ds.Tables[0].Rows[0]["DeliveryDate"].ToString();
                    txtRefDate.Text = ds.Tables[0].Rows[0]["RefDate"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();
                    txtRefNo.Text = ds.Tables[0].Rows[0]["RefNo"].ToString();
                    // The stored POS code and customer name select the matching list items, since
                    // those are the lists' value fields.
                    txtPOS.Text = ds.Tables[0].Rows[0]["POSID"].ToString();
                    txtCustomer.Text = ds.Tables[0].Rows[0]["Customer"].ToString();
                    txtTax.Text = ds.Tables[0].Rows[0]["TotalTax"].ToString();
                    txtDiscount.Text = ds.Tables[0].Rows[0]["TotalDiscount"].ToString();
                    txtGrandTotal.Text = ds.Tables[0].Rows[0]["TotalAmount"].ToString();
                    // Running balance is recovered from the stored totals as grand total minus tax
                    // plus discount, e.g. 210 - 20 + 10 = 200, the amount before tax and discount.
                    txtRunningBalance.Text = (Common.ToDouble(txtGrandTotal.Text) - Common.ToDouble(txtTax.Text) + Common.ToDouble(txtDiscount.Text)).ToString();
                    grdSalesDelivery.DataSource = ds.Tables[1];
                    grdSalesDelivery.DataBind();
                    // Grid commands in Select and Edit mode now work on the stored lines; this
                    // table has no hidden row.
                    Session["DtDeliveryChallan"] = ds.Tables[1];
                    // Loading a record always ends in Select mode, which locks editing and offers
                    // Print.
                    ViewState["FormMode"] = SelectMode;
                    SetFormMode();
                }
                else
                {
                    // The message repeats the ID box text, which ShowData has not changed in this
                    // case.
                    Common.ShowMessage("No Sale Delivery found against Delivery. " + txtDeliveryID.Text + " !", Common.MessageType.Error, this);
                }
            }
            else
            {
                Common.ShowMessage("Please enter Sale Delivery number !", Common.MessageType.Error, this);
            }

        }
        #endregion
        #region gridID

        /// <summary>
        /// Fires when a product is picked in the footer; fills the footer's code, brand, batch,
        /// price, tax and discount from that product, or clears them when nothing matches, then
        /// recalculates.
        /// </summary>
        protected void txtName_TextChanged(object sender, EventArgs e)
        {
            // The footer list's selected value (the product code) is used as the LoadProducts
            // filter here, instead of "1=1".
            DataTable dtProductsDetail = BllCommon.LoadProducts(((DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName")).SelectedValue);
            if (dtProductsDetail.Rows.Count > 0)
            {
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtCode")).Text = dtProductsDetail.Rows[0]["Code"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBrand")).Text = dtProductsDetail.Rows[0]["Brand"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBatchNo")).Text = dtProductsDetail.Rows[0]["BatchNo"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtUnitPrice")).Text = dtProductsDetail.Rows[0]["UnitPrice"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtTax")).Text = dtProductsDetail.Rows[0]["TaxPer"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtDiscount")).Text = dtProductsDetail.Rows[0]["PurchaseDiscper"].ToString();
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Focus();

                // Recomputes the footer amount and the challan totals with the new unit price, and
                // focus moves to the quantity box for the next entry.
                Calculations();
            }
            else
            {
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBrand")).Text = string.Empty;
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtUnitPrice")).Text = string.Empty;
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtTax")).Text = string.Empty;
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtDiscount")).Text = string.Empty;
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Text = string.Empty;
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtAmount")).Text = string.Empty;
                // An empty price and quantity make the footer amount 0 and leave the challan
                // totals to the stored lines.
                Calculations();
            }
        }

        /// <summary>
        /// Sets the footer amount to unit price times quantity, then sums every saved line of the
        /// session table to fill the running balance, tax, discount and grand total boxes; the
        /// footer line is not part of the totals until it is inserted.
        /// </summary>
        private void Calculations()
        {
            double totalamount = 0.00, totaltax = 0.0000, totaldiscount = 0.0000;//initializing
            string unitprice = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtUnitPrice")).Text;
            string strQty = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Text;
            // Empty price or quantity count as zero, so the footer amount becomes 0 instead of a
            // parse failure.
            if (string.IsNullOrEmpty(strQty))
            {
                strQty = "0.0000";
            }
            if (string.IsNullOrEmpty(unitprice))
            {
                unitprice = "0.0000";
            }
            ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtAmount")).Text = ((Convert.ToDouble(unitprice) * (Convert.ToDouble(strQty)))).ToString(CultureInfo.InvariantCulture);
            // Totals come from the session table, so a grid change must reach that table before
            // this runs.
            DataTable dtOrderDetail = (DataTable)Session["DtDeliveryChallan"];
            for (int i = 0; i < dtOrderDetail.Rows.Count; i++)
            {
                // Rows with an empty DeliveryID are left out, which keeps the hidden first row of
                // a new challan out of the totals.
                if (dtOrderDetail.Rows[i]["DeliveryID"].ToString() != "")
                {
                    totalamount = totalamount + Convert.ToDouble(dtOrderDetail.Rows[i]["Amount"].ToString());
                    // Tax and Discount are percentages of each line's Amount; for Amount 200, Tax
                    // 10 and Discount 5 the line adds 20 tax and 10 discount.
                    totaltax = totaltax + Convert.ToDouble(dtOrderDetail.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dtOrderDetail.Rows[i]["Tax"].ToString()) / 100;
                    totaldiscount = totaldiscount + Convert.ToDouble(dtOrderDetail.Rows[i]["Amount"].ToString()) * Convert.ToDouble(dtOrderDetail.Rows[i]["Discount"].ToString()) / 100;
                }
            }
            txtRunningBalance.Text = totalamount.ToString(CultureInfo.InvariantCulture);
            // Grand total is amount plus tax minus discount; with the line above, 200 + 20 - 10 =
            // 210, while the running balance shows 200.
            txtGrandTotal.Text = (totalamount + totaltax - totaldiscount).ToString(CultureInfo.InvariantCulture);
            txtTax.Text = totaltax.ToString(CultureInfo.InvariantCulture);
            txtDiscount.Text = totaldiscount.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Checks the typed footer quantity against the stock balance for this product, batch,
        /// price, point of sale and brand before recalculating.
        /// </summary>
        protected void txtQty_TextChanged(object sender, EventArgs e)
        {
            // The balance is looked up with the POS selected in the header, so the header POS
            // should be chosen before lines are entered.
            if (Convert.ToDouble(bllSales.LoadProductBalance(
               ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtCode")).Text,
               ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBatchNo")).Text,
               ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtUnitPrice")).Text,
               txtPOS.SelectedValue, ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBrand")).Text)) < Common.ToDouble(((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Text))
            {
                // When stock is short (balance 3, quantity 5) the quantity is cleared and the
                // method returns before Calculations, so the previous footer amount stays on
                // screen.
                Common.ShowMessage("Not Enough Stock for Sale ", Common.MessageType.Warning, this);
                ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Text = string.Empty;
                return;
            }
            // With enough stock the amount and totals are refreshed and focus moves to the footer
            // save button.
            Calculations();
            ((Button)grdSalesDelivery.FooterRow.FindControl("lblSave")).Focus();

        }
        /// <summary>
        /// Handles all line commands; each one edits the session line table, rebinds the grid from
        /// it, re-hides the first row outside Edit mode and, where the footer was rebuilt, refills
        /// the product list and recalculates totals.
        /// </summary>
        protected void grdSalesDelivery_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "InsertRow":
                case "UpdateRow":
                    // Insert and Update share the rebind and recalculation that follow; only the
                    // table change differs.
                    if (e.CommandName == "UpdateRow")
                    {
                        // The grid row index is used as the table row index, which holds because
                        // the grid is bound to this table in the same order, hidden row included.
                        DataRow line = ((DataTable)Session["DtDeliveryChallan"]).Rows[((GridViewRow)((Control)e.CommandSource).NamingContainer).RowIndex];
                        line["Qty"] = ((TextBox)((Control)e.CommandSource).NamingContainer.FindControl("txtQty")).Text;
                        // Only the quantity is editable in the row; the amount is recomputed from
                        // the row's unit price, e.g. 50 × 4 = 200.
                        line["Amount"] = (Common.ToDouble(line["UnitPrice"].ToString()) * Common.ToDouble(line["Qty"].ToString())).ToString(CultureInfo.InvariantCulture);
                        grdSalesDelivery.EditIndex = -1;
                    }
                    else
                    {
                    // Text on a list is its selected value, so this is the product code, and the
                    // next line takes the display name.
                    string ProductCode = ((DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName")).Text;
                    string ProductName = ((DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName")).SelectedItem.Text;
                    string ProductBrand = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBrand")).Text;
                    string BatchNo = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtBatchNo")).Text;
                    string Rate = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtUnitPrice")).Text;
                    string Quantity = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtQty")).Text;
                    string Tax = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtTax")).Text;
                    string Discount = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtDiscount")).Text;
                    string TotalAmount = ((TextBox)grdSalesDelivery.FooterRow.FindControl("txtAmount")).Text;

                    ((DataTable)Session["DtDeliveryChallan"]).Rows.Add(new object[] { txtDeliveryID.Text, ProductCode, ProductName, BatchNo, ProductBrand, Rate, Quantity, Tax, Discount, TotalAmount });
                    }

                    // The grid always shows the session table, so this rebind makes the new or
                    // changed row appear.
                    grdSalesDelivery.DataSource = (DataTable)Session["DtDeliveryChallan"];
                    grdSalesDelivery.DataBind();
                    // In Edit mode the table came from ShowData with no hidden row, so the first
                    // real line must stay visible.
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesDelivery.Rows[0].Visible = false;
                    if (grdSalesDelivery.DataSource != null)
                    {
                        // The rebind rebuilt the footer, so its product list is filled again with
                        // all products and a blank first item.
                        DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                        ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                        ddlProducts.DataTextField = "Name";
                        ddlProducts.DataValueField = "Code";
                        ddlProducts.DataBind();
                        ddlProducts.Items.Insert(0, string.Empty);
                    }

                    // Totals are refreshed from the changed session table; the footer was cleared
                    // by the rebind, so the footer amount becomes 0.
                    Calculations();
                    ((DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName")).Focus();
                    break;
                case "EditRow":
                    // The edit command must come from an ImageButton and the delete command from a
                    // Button, as each cast below requires.
                    GridViewRow gvEditRow = (GridViewRow)((ImageButton)e.CommandSource).NamingContainer;
                    int i = gvEditRow.RowIndex;
                    grdSalesDelivery.EditIndex = i;
                    grdSalesDelivery.DataSource = (DataTable)Session["DtDeliveryChallan"];
                    grdSalesDelivery.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesDelivery.Rows[0].Visible = false;
                    break;
                case "DeleteRow":
                    // Deletes by grid row index, which matches the session table index because the
                    // grid is bound to that table in order.
                    GridViewRow gvGrid = (GridViewRow)((Button)e.CommandSource).NamingContainer;

                    // In a new challan index 0 is the hidden row and has no visible delete button,
                    // so removals start at index 1.
                    int rowindex = gvGrid.RowIndex;

                    ((DataTable)Session["DtDeliveryChallan"]).Rows.RemoveAt(rowindex);

                    // After removal the grid is rebuilt from the session table, and later rows
                    // shift up one index.
                    grdSalesDelivery.DataSource = (DataTable)Session["DtDeliveryChallan"];
                    grdSalesDelivery.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesDelivery.Rows[0].Visible = false;
                    if (grdSalesDelivery.DataSource != null)
                    {
                        DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                        ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                        ddlProducts.DataTextField = "Name";
                        ddlProducts.DataValueField = "Code";
                        ddlProducts.DataBind();
                        ddlProducts.Items.Insert(0, string.Empty);
                    }
                    Calculations();
                    ((DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName")).Focus();
                    break;
                case "CancelRow":
                    // Same as lblCancel_OnClick: edit mode is left and any typed quantity is
                    // discarded.
                    grdSalesDelivery.EditIndex = -1;
                    grdSalesDelivery.DataSource = (DataTable)Session["DtDeliveryChallan"];
                    grdSalesDelivery.DataBind();
                    if (ViewState["FormMode"].ToString() != EditMode)
                        grdSalesDelivery.Rows[0].Visible = false;
                    break;


            }
        }

        /// <summary>
        /// Switches to Find mode: header fields are cleared and locked, and the ID box is emptied
        /// and focused so an ID can be typed for lookup.
        /// </summary>
        protected void Find(object sender, EventArgs e)
        {
            ClearForm();
            txtDeliveryID.Text = string.Empty;
            txtDeliveryID.Enabled = true;
            btnAdd.Text = FindMode;
            ViewState["FormMode"] = FindMode;
            SetFormMode();
            txtDeliveryID.Focus();
        }
        /// <summary>
        /// Starts a new challan from any mode, repeating the first-load steps: a new ID, refilled
        /// lists, a fresh line table in Session, and Add mode.
        /// </summary>
        protected void Add(object sender, EventArgs e)
        {
            if (Session[SessionManager.UserID] == null)
            {
                string strActivePage = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + strActivePage);
            }
            else
            {
                if (Session[SessionManager.UserRights] != null)
                {
                    try
                    {
                        // Reads the view right straight from the session rights table: the row
                        // named "DeliveryChallan", at the column given by the CanView value; if no
                        // such row exists, SingleOrDefault returns null and the indexer fails,
                        // which is logged below.
                        if ((bool)((DataTable)Session[SessionManager.UserRights]).Rows.OfType<DataRow>().Select(x => x).Where(x => x.Field<string>("Name").Trim() == "DeliveryChallan").SingleOrDefault()[(int)Common.Permission.CanView])
                        {
                            // Clearing first stops header values of a viewed challan from carrying
                            // over into the new one.
                            ClearForm();
                            txtDeliveryID.Text = BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID");
                            DataSet dsLoad = BLL.bllDeliveryChallan.LoadDeliveryChallan();
                            txtPOS.DataSource = dsLoad.Tables[0];
                            txtPOS.DataTextField = "Name";
                            txtPOS.DataValueField = "Code";
                            txtPOS.DataBind();
                            txtPOS.Items.Insert(0, string.Empty);
                            txtCustomer.DataSource = dsLoad.Tables[2];
                            txtCustomer.DataTextField = "Name";
                            txtCustomer.DataValueField = "Name";
                            txtCustomer.DataBind();
                            txtCustomer.Items.Insert(0, string.Empty);
                            grdSalesDelivery.DataSource = dsLoad.Tables[1];
                            grdSalesDelivery.DataBind();
                            txtDeliveryID.Enabled = false;
                            DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                            ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                            ddlProducts.DataTextField = "Name";
                            ddlProducts.DataValueField = "Code";
                            ddlProducts.DataBind();
                            ddlProducts.Items.Insert(0, string.Empty);
                            if (((DataTable)grdSalesDelivery.DataSource).Rows.Count == 1)
                            {
                                grdSalesDelivery.Rows[0].Visible = false;
                                dt = (DataTable)grdSalesDelivery.DataSource;
                                Session["DtDeliveryChallan"] = dt;
                            }
                            ViewState["FormMode"] = AddMode;
                            SetFormMode();
                        }
                        else
                        {
                            // Without view rights the user is redirected; that
                            // ThreadAbortException passes the filter below and is not logged.
                            Response.Redirect(AppKeys.UrlNotFound);
                        }
                    }
                    catch (Exception ex) when (!(ex is ThreadAbortException))
                    {
                        // Failures are logged under the "PageLoad" label, the same one Page_Load
                        // uses.
                        BllCommon.LogException(new[] { ex.Message, Session["UserID"].ToString(), "DeliveryChallan", "PageLoad" });
                    }
                }
            }
        }
        /// <summary>
        /// Allows editing only after a challan has been loaded (Select mode); from Find it asks for
        /// a challan first, and in other modes it does nothing.
        /// </summary>
        protected void Edit(object sender, EventArgs e)
        {
            // The footer product list is refilled before unlocking the grid so new lines can be
            // added to the loaded challan.
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                DropDownList ddlProducts = (DropDownList)grdSalesDelivery.FooterRow.FindControl("txtName");
                ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                ddlProducts.DataTextField = "Name";
                ddlProducts.DataValueField = "Code";
                ddlProducts.DataBind();
                ddlProducts.Items.Insert(0, string.Empty);
                ViewState["FormMode"] = EditMode;
                SetFormMode();
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select Delivery Challan to edit.", Common.MessageType.Warning, this);
                txtDeliveryID.Focus();
            }
        }
        /// <summary>
        /// Steps back one ID from the shown challan; in Add mode or with an empty ID box it jumps
        /// to the latest saved challan instead.
        /// </summary>
        protected void Previous(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == AddMode || txtDeliveryID.Text == "")
            {
                // GetMaxId supplies the ID a new challan would get, so one less is taken as the
                // latest saved one: if it returns 12, challan 11 is shown.
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID")) - 1).ToString());
            }
            else
            {
                // IDs are treated as consecutive integers: from challan 7 this asks ShowData for
                // "6", and a missing ID only shows a "not found" message.
                ShowData((Convert.ToInt32(txtDeliveryID.Text) - 1).ToString());
            }
        }
        /// <summary>
        /// Shows the latest saved challan, one below the ID a new challan would receive.
        /// </summary>
        protected void Last(object sender, EventArgs e)
        {
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID")) - 1).ToString());
        }
        /// <summary>
        /// Jumps to the challan with ID "1"; if none exists, ShowData reports it as not found.
        /// </summary>
        protected void First(object sender, EventArgs e)
        {
            ShowData("1");
        }
        /// <summary>
        /// Steps forward one ID; in Add mode or with an empty box it shows the latest saved
        /// challan, since the next ID has no record yet.
        /// </summary>
        protected void Next(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == AddMode || txtDeliveryID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID")) - 1).ToString());
            }
            else
            {
                // From challan 7 this requests "8"; past the latest saved challan ShowData only
                // shows a message and the form keeps its content.
                ShowData((Convert.ToInt32(txtDeliveryID.Text) + 1).ToString());
            }
        }

        /// <summary>
        /// Printing needs a loaded challan (Select mode); the report data is placed in Session and
        /// the viewer page is opened.
        /// </summary>
        protected void lblShow_Click(object sender, EventArgs e)
        {
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                // The report is built through the challan stored procedure with the "GetReport"
                // action for the shown ID.
                Session["DC"]= Common.ShowReport(txtDeliveryID.Text, "GetReport", "[stp_DeliveryChallan_CRUD]");
                // The query value "DC" matches the Session key set just above.
                Response.Redirect("~/Reports/Viewer.aspx?GetReport=DC");
            }
            else
            {
                Common.ShowMessage("Please select Sales Quotation to Print.", Common.MessageType.Warning, this);
                txtDeliveryID.Focus();
            }
        }

        /// <summary>
        /// Fires when the ID box changes, which is how Find and Select mode load a challan by typed
        /// ID.
        /// </summary>
        protected void txtDeliveryID_TextChanged(object sender, EventArgs e)
        {
            ShowData(txtDeliveryID.Text);
        }

        /// <summary>
        /// Choosing a point of sale fetches its next reference number through the given stored
        /// procedure and puts it in the reference box.
        /// </summary>
        protected void txtPOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtRefNo.Text = BllCommon.LoadRefNo(txtPOS.Text, "stp_RefNo_MaxID_DeliveryChallan");
        }
        #endregion gridID
    }
}
