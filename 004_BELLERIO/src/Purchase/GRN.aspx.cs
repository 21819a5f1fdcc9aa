/*
 * Runs a goods receipt note form that shows, adds, updates and steps through receipt documents
 * whose lines come from either a purchase order ("PO") or an inventory transfer ("Inventory"). The
 * current lines live in the session key DtGRN: BindGrid, ShowData and the row commands replace or
 * edit that table, and SetValues hands it to the save call. ViewState "FormMode" holds Add, Edit,
 * Select or Find. SetFormMode turns that value into enabled fields and a button caption, and
 * btnAdd_OnClick branches on it to save or update. Page_Load and btnAdd_OnClick send a user with
 * no session or no rights back to login.
 */
using System;
using System.Threading;
using System.Data;
using System.Web.UI.WebControls;
using BELLERIO.AppSettings;
using BLL;
using MDL;
using BELLERIO;
using System.Web.Services;




namespace BELLERIO.Purchase
{
    public partial class GRN : System.Web.UI.Page
    {
        /// <summary>
        /// Assigned only in the update branch of btnAdd_OnClick; the row command handlers work on
        /// their own local tables taken from DtGRN.
        /// </summary>
        private DataTable dt = new DataTable();
        /// <summary>
        /// These are the four values that ViewState FormMode takes. FindMode is also the main
        /// button's caption in both Select and Find.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        int QTY;


        protected void Page_Load(object sender, EventArgs e)
        {
            // The current path and query are URL-encoded and appended to the login address, so
            // login can return here.
            if (Session[SessionManager.UserID] == null)
            {
                var r = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + r);
                return;
            }
            if (Session[SessionManager.UserRights] != null)
            {
                try
                {
                    if (Common.CheckUserRights("GRN", Common.Permission.CanView))
                    {
                        // On a postback nothing below runs again, so the form keeps its view state
                        // and the lines already in DtGRN.
                        if (IsPostBack) return;


                        // A new document shows the value GetMaxId returns for the GRN table and
                        // column, and the field is locked against typing.
                        txtGRNID.Text = BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID");
                        txtGRNID.Enabled = false;
                        // An empty table rather than null, so the Rows.Count check in
                        // btnAdd_OnClick reads zero before any lines are loaded.
                        Session["DtGRN"] = new DataTable();

                        // The loader fills two dropdowns; only the warehouse list is kept, and the
                        // second is a throwaway instance.
                        BllCommon.LoadSupplierAndWh(new DropDownList[] { txtWareHouse, new DropDownList() });

                        ViewState["FormMode"] = AddMode;
                        SetFormMode();
                    }
                    else
                    {
                        Response.Redirect(AppKeys.UrlNotFound);
                    }
                }

                catch (Exception exc) when (!(exc is ThreadAbortException))
                {
                    // The filter skips ThreadAbortException, which Response.Redirect(url) raises
                    // to end the response. Any other error is logged with the user, page and step.
                    BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "GRN", "PageLoad" });

                }
            }
            else
            {
                var r = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + r);
            }
        }


        /// <summary>
        /// Toggles the header inputs and the PO line grid together. Each call resets the CSS
        /// classes so the select2 and date-picker styling stays.
        /// </summary>
        private void EnableDisableFields(bool value)
        {
            txtGRNDate.Enabled = value;
            txtPORefNo.Enabled = value;
            txtWareHouse.Enabled = value;
            txtRemarks.Enabled = value;
            txtGRNType.Enabled = value;
            txtPORefNo.Enabled = value;
            grd.Enabled = value;
            // Grid column 10 is shown only when fields are editable, that is in Add and Edit.
            grd.Columns[10].Visible = value;
            txtGRNType.CssClass = "select2 form-control";
            txtPORefNo.CssClass = "select2 form-control";
            txtWareHouse.CssClass = "select2 form-control";
            txtGRNDate.CssClass = "date-picker myInput";
        }

        /// <summary>
        /// Select and Find both lock the form and caption the button Find, but only Select offers
        /// printing.
        /// </summary>
        private void SetFormMode()
        {
            // Relies on Page_Load having set FormMode on the first request; a value outside the
            // four cases leaves the controls unchanged.
            switch (ViewState["FormMode"].ToString())
            {
                case AddMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Save";
                    btnPrint.Visible = false;
                    break;

                case SelectMode:
                    EnableDisableFields(false);
                    btnPrint.Visible = true;
                    btnAdd.Text = FindMode;
                    break;

                case EditMode:
                    EnableDisableFields(true);
                    btnAdd.Text = "Update";
                    btnPrint.Visible = false;
                    break;

                case FindMode:
                    EnableDisableFields(false);
                    btnPrint.Visible = false;
                    btnAdd.Text = FindMode;
                    break;
            }
        }



        protected void grdGRN_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {




        }

        /// <summary>
        /// Loads the lines of a purchase order or an inventory transfer into the grid for that
        /// type. The loaded table becomes DtGRN.
        /// </summary>
        private void BindGrid(string POID, string GRNType)
        {
            try
            {

                // Tables[0] carries the base document header and Tables[1] its lines; each branch
                // below reads them that way.
                DataSet ds = bllGoodsReceiptNote.LoadGRNfromPO(POID, GRNType);
                if(GRNType == "Inventory")

                {
                    grdINV.DataSource = ds.Tables[1];
                    grdINV.DataBind();
                    grdINV.Visible = true;
                    grd.Visible = false;

                    // Header fields are read from Tables[0] row 0 only when at least one line came
                    // back.
                    if (ds.Tables[1].Rows.Count > 0 )
                    {
                        txtBaseDocDate.Text = ds.Tables[0].Rows[0]["TransferDate"].ToString();
                        txtWareHouse.Text = ds.Tables[0].Rows[0]["WHName"].ToString();
                        txtWareHouse.Enabled = false;
                    }
                    // Session DtGRN always takes the loaded lines, so an empty result (Add) leaves
                    // no earlier document's lines for the save check to count.
                    Session["DtGRN"] = (DataTable)grdINV.DataSource;

                }
                // A GRNType other than "Inventory" or "PO" binds nothing and leaves DtGRN as it
                // was.
                if (GRNType == "PO")
                {
                    grd.DataSource = ds.Tables[1];
                    grd.DataBind();
                    grdINV.Visible = false;
                    grd.Visible = true;
                    

                    if (ds.Tables[1].Rows.Count > 0 )
                    {
                        txtBaseDocDate.Text = ds.Tables[0].Rows[0]["PODate"].ToString();

                        // For a PO, the header totals come from the first line row's total columns
                        // rather than from ShowTotals.
                        txtTotalTax.Text = ds.Tables[1].Rows[0]["TotalTax"].ToString();
                        txtDiscount.Text = ds.Tables[1].Rows[0]["TotalDiscount"].ToString();
                        txtTotalAmount.Text = ds.Tables[1].Rows[0]["TotalAmount"].ToString();
                        txtWareHouse.Text = ds.Tables[0].Rows[0]["WHName"].ToString();
                        txtWareHouse.Enabled = false;

                    }

                    Session["DtGRN"] = (DataTable)grd.DataSource;

                }
                
            }
            catch (Exception exc)
            {
                // A failure is only logged, and the grids keep whatever they showed before.
                BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "GRN", "BindGrid" });
            }
        }





        protected void grd_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }
        protected void grd_OnRowEditing(object sender, GridViewEditEventArgs e)
        {
        }
        protected void grd_OnRowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }
        protected void grd_OnRowCancelingEdit(object sender, GridViewCancelEditEventArgs e)

        {
        }



        protected void grd_OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void txtName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Each case finds the grid row from the clicked control's NamingContainer. It uses that
        /// RowIndex as the index into the DtGRN table, then rebinds the grid from that table.
        /// </summary>
        protected void grd_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "EditRow":
                    // Setting EditIndex and rebinding from DtGRN renders that row with its edit
                    // textboxes, and focus then goes to the quantity box.
                    int rIndex = ((GridViewRow)((LinkButton)e.CommandSource).NamingContainer).RowIndex;
                    grd.EditIndex = rIndex;
                    grd.DataSource = (DataTable)Session["DtGRN"];
                    grd.DataBind();
                    ((TextBox)grd.Rows[rIndex].FindControl("txtQty")).Focus();
                    break;
                case "UpdateRow":
                    int urowIndex = ((GridViewRow)((LinkButton)e.CommandSource).NamingContainer).RowIndex;
                    // The textboxes are read before any rebind, because DataBind recreates the row
                    // controls and the typed values would be lost.
                    string qty = ((TextBox)grd.Rows[urowIndex].FindControl("txtQty")).Text;
                    DataTable dt = (DataTable)Session["DtGRN"];
                    // The typed text goes into the row as is, with no range check on quantity.
                    dt.Rows[urowIndex]["Qty"] = qty;
                    dt.Rows[urowIndex]["BatchNo"] = ((TextBox)grd.Rows[urowIndex].FindControl("txtBatchNo")).Text;
                    // The line amount and the header totals follow the quantity received.
                    dt.Rows[urowIndex]["Amount"] = (Common.ToDouble(qty) * Common.ToDouble(dt.Rows[urowIndex]["UnitPrice"].ToString())).ToString();
                    ShowTotals(dt);
                    grd.DataSource = dt;
                    grd.EditIndex = -1;
                    grd.DataBind();

                    break;
                case "DeleteRow":
                    // DeleteRow removes the line from DtGRN; the header totals follow the lines left.
                    int drowIndex = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;
                    DataTable ddt = (DataTable)Session["DtGRN"];
                    ddt.Rows.RemoveAt(drowIndex);
                    ShowTotals(ddt);
                    grd.EditIndex = -1;
                    grd.DataSource = ddt;
                    grd.DataBind();

                    break;
                // CancelRow leaves DtGRN untouched and only clears the edit row.
                case "CancelRow":

                    grd.EditIndex = -1;
                    grd.DataSource = (DataTable)Session["DtGRN"];
                    grd.DataBind();
                    break;

            }

        }



        protected void txtQty_OnTextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds the save model from the header controls and the DtGRN lines. Status is always
        /// "Save"; btnAdd_OnClick passes "Save" or "Update" to SaveGRN as a separate argument.
        /// </summary>
        private mdlGoodsReceiptNote SetValues()
        {

            return new mdlGoodsReceiptNote
              {
                  GRNID = txtGRNID.Text,
                  POID = txtPORefNo.Text,
                  AddUser = Session[SessionManager.UserID].ToString(),
                  GRNDate = Common.ToMDY(txtGRNDate.Text),
                  dtGRN = (DataTable)Session["DtGRN"],
                  Status = "Save",
                  WarehouseID = txtWareHouse.Text,
                  GRNType = txtGRNType.SelectedValue,
                  BaseDocDate = Common.ToMDY(txtBaseDocDate.Text),
                  Remarks = txtRemarks.Text,
                  TotalAmount = Common.ToDouble(txtTotalAmount.Text),
                  TotalTax = Common.ToDouble(txtTotalTax.Text),
                  TotalDiscount = Common.ToDouble(txtDiscount.Text)
              };

        }

        /// <summary>
        /// The header totals of the lines: tax and discount are percents of each line's amount.
        /// </summary>
        private void ShowTotals(DataTable dt)
        {
            // Worked example: one line with Amount 62.5, Tax 10 and Discount 4 gives tax 6.25 and
            // discount 2.5, so the total is 62.5 + 6.25 − 2.5 = 66.25.
            double amount = 0, tax = 0, disc = 0;
            foreach (DataRow r in dt.Rows)
            {
                amount += Common.ToDouble(r["Amount"].ToString());
                tax += Common.ToDouble(r["Amount"].ToString()) * Common.ToDouble(r["Tax"].ToString()) / 100;
                disc += Common.ToDouble(r["Amount"].ToString()) * Common.ToDouble(r["Discount"].ToString()) / 100;
            }
            txtTotalTax.Text = tax.ToString();
            txtDiscount.Text = disc.ToString();
            // The amount shown is the sum of line amounts plus tax less discount, not the bare
            // line sum.
            txtTotalAmount.Text = (amount + tax - disc).ToString();
        }

        /// <summary>
        /// Resets the header controls only. DtGRN and the grids are left for the callers to reload.
        /// </summary>
        private void ClearForm()
        {
            txtWareHouse.Text = string.Empty;
            txtGRNID.Text = string.Empty;
            txtTotalAmount.Text = string.Empty;
            txtRemarks.Text = string.Empty;

            txtRemarks.Text = string.Empty;
            // SelectedIndex -1 clears the selection instead of picking the first item.
            txtPORefNo.SelectedIndex = -1;
            txtGRNDate.Text = string.Empty;
            txtTotalTax.Text = string.Empty;
            txtDiscount.Text = string.Empty;
            txtGRNType.SelectedIndex = -1;

        }


        /// <summary>
        /// Returns true for the blocking case: the base document is more than 60 days old and the
        /// user is not an administrator. The caller saves only when it returns false.
        /// </summary>
        private bool FormValidate()
        {
            bool Flag = false;

            // Convert.ToDateTime throws on an empty or unparsable base doc date, and
            // btnAdd_OnClick catches and logs it and shows its error message.
            double days = (DateTime.Now - Convert.ToDateTime(txtBaseDocDate.Text)).TotalDays;
            // Worked example: a base date 75 days back gives days = 75, which is rejected for a
            // non-administrator. At exactly 60.0 days the check passes, because the test is
            // strictly greater.
            if (days > 60 && Common.GetUserCategory() != (int)Common.UserCategory.Administrator)
            {
                Flag = true;
            }
            else
            {
                Flag = false;
            }
         
            return Flag;
        }

        protected void btnAdd_OnClick(object sender, EventArgs e)
        {
            // The button is disabled while the request runs and re-enabled at the end; the
            // redirect branches return before that.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                var r = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + r);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var r = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + r);
                return;

            }

            try
            {
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("GRN", Common.Permission.CanAdd))
                        {
                            // A save needs at least one line in DtGRN; deleting every row with
                            // DeleteRow brings this to zero.
                            if (((DataTable)Session["DtGRN"]).Rows.Count >= 1)
                            {
                                if (!FormValidate())
                                {
                                    if (bllGoodsReceiptNote.SaveGRN(SetValues(), "Save"))
                                    {


                                        Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                        // After a save, the form shows the GRN whose id is
                                        // GetMaxId less one, and ShowData switches the form to
                                        // Select mode.
                                        ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());

                                       
                                    }
                                    else
                                    {
                                        Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                                    }
                                }
                                else
                                {
                                    Common.ShowMessage("Record can not be saved because PO/INV is more then 60 days old", Common.MessageType.Error, this);
                                }







                            }
                            else
                            {
                                Common.ShowMessage("No products in GRN. Please add atleast one product!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        }

                        break;

                    case EditMode:
                        if (Common.CheckUserRights("GRN", Common.Permission.CanEdit))
                        {
                            if (((DataTable)Session["DtGRN"]).Rows.Count >= 1)
                            {

                                if (bllGoodsReceiptNote.SaveGRN(SetValues(), "Update"))
                                {
                                    // The type is read before ClearForm resets the type dropdown,
                                    // so BindGrid below still gets it.
                                    string grnType = txtGRNType.Text;
                                    ClearForm();
                                    txtGRNID.Text = BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID");
                                    txtGRNID.Enabled = false;
                                    // An Inventory GRN never binds grd, so it has no footer row then.
                                    DropDownList ddlProducts = (DropDownList)grd.FooterRow?.FindControl("txtName") ?? new DropDownList();
                                    // The product list is loaded with the filter "1=1", and a
                                    // blank first item is inserted so no product is preselected.
                                    ddlProducts.DataSource = BllCommon.LoadProducts("1=1");
                                    ddlProducts.DataTextField = "Name";
                                    ddlProducts.DataValueField = "Code";
                                    ddlProducts.DataBind();
                                    ddlProducts.Items.Insert(0, String.Empty);

                                    // A single row bound here is hidden, and the table is kept in
                                    // session as the current lines; nothing is bound after an update.
                                    if (grd.DataSource != null && ((DataTable)grd.DataSource).Rows.Count == 1)
                                    {
                                        grd.Rows[0].Visible = false;

                                        dt = (DataTable)grd.DataSource;
                                        Session["DtGRN"] = dt;
                                    }
                                    // Back to Add mode as after Add: no line of the updated GRN is
                                    // left in the grid or in session for the next save.
                                    BindGrid("", grnType);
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
                                Common.ShowMessage("No products in GRN. Please add atleast one product!", Common.MessageType.Error, this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                        }
                        break;
                }

            }

            catch (Exception exc)
            {
                // Common.FormMode is logged here, not the ViewState value this method switches on.
                BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "GRN", "btnAdd_OnClick", Common.FormMode });
                // The user sees an update or save failure message according to the current mode.
                Common.ShowMessage(ViewState["FormMode"].ToString() == EditMode ? "A problem has occurred while updating data!" : "A problem has occurred while saving data!", Common.MessageType.Error, this);
            }
            btnAdd.Enabled = true;

        }


        protected void txtGRNID_OnTextChanged(object sender, EventArgs e)
        {
            // Looks up whatever id was typed; an empty box gets the "Please enter GRN number"
            // message from ShowData.
            ShowData(txtGRNID.Text);
        }

        protected void txtPORefNo_OnTextChanged(object sender, EventArgs e)
        {
            // Changing the base document reloads its lines and header values for the selected GRN
            // type.
            BindGrid(txtPORefNo.Text, txtGRNType.Text);
        }

        public void Find(object sender, EventArgs e)
        {
            // Find clears the header and unlocks the id box for typing. DtGRN keeps its lines
            // until a document is shown.
            ClearForm();
            txtGRNID.Text = string.Empty;
            txtGRNID.Enabled = true;
            txtGRNID.Focus();

            ViewState["FormMode"] = FindMode;
            SetFormMode();
        }
        public void Add(object sender, EventArgs e)
        {


            if (Session[SessionManager.UserID] == null)
            {
                var r = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppKeys.ReturnToLogin + r);

            }

            try
            {

                // BindGrid runs before ClearForm, because ClearForm resets the type dropdown that
                // supplies the type here.
                BindGrid("", txtGRNType.Text);
                
                ClearForm();

               


                // Like Page_Load, a new document takes GetMaxId's value as its locked id.
                txtGRNID.Text = BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID");
                txtGRNID.Enabled = false;
                txtPORefNo.Enabled = false;
                txtWareHouse.Enabled = false;
                txtPORefNo.Focus();

                ViewState["FormMode"] = AddMode;
                SetFormMode();
            }
            catch (Exception exc)
            {
                BllCommon.LogException(new[] { exc.Message, Session["UserID"].ToString(), "GoodsReceiptNote", AddMode });

            }
        }



        public void Post()
        {
        }



        public void Edit(object sender, EventArgs e)
        {
            // Editing is allowed only from Select, after a document has been shown. Add and Edit
            // modes fall through with no action.
            if (ViewState["FormMode"].ToString() == SelectMode)
            {
                ViewState["FormMode"] = EditMode;
                SetFormMode();
            }
            else if (ViewState["FormMode"].ToString() == FindMode)
            {
                Common.ShowMessage("Please select inventory transfer to edit.", Common.MessageType.Warning, this);
                txtGRNID.Focus();
            }
        }

        public void First(object sender, EventArgs e)
        {
            // Always asks for id "1"; if no such GRN exists, the not-found message appears.
            ShowData("1");
        }

        /// <summary>
        /// Loads one GRN with its header in Tables[0] and lines in Tables[1]. It shows the grid
        /// matching the type, stores the lines in DtGRN and switches to Select mode.
        /// </summary>
        private void ShowData(string ID)
        {
            if (!string.IsNullOrEmpty(ID))

            {

                DataSet ds = bllGoodsReceiptNote.SearchGRN(ID);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The mode is set first because BindGRNType below receives it.
                    ViewState["FormMode"] = SelectMode;
                    txtGRNID.Text = ID;
                    txtGRNDate.Text = ds.Tables[0].Rows[0]["GRNDate"].ToString();
                    txtWareHouse.Text = ds.Tables[0].Rows[0]["Warehouse"].ToString();
                    txtRemarks.Text = ds.Tables[0].Rows[0]["Remarks"].ToString();
                    txtGRNType.Text = ds.Tables[0].Rows[0]["GRNType"].ToString();
                    txtTotalAmount.Text = ds.Tables[0].Rows[0]["TotalAmount"].ToString();
                    txtTotalTax.Text = ds.Tables[0].Rows[0]["TotalTax"].ToString();
                    txtDiscount.Text = ds.Tables[0].Rows[0]["TotalDiscount"].ToString();
                    // The PO or transfer list is rebuilt for this type before the stored POID is
                    // selected, so that value is among its items.
                    BllCommon.BindGRNType(txtPORefNo, txtGRNType.SelectedValue, ViewState["FormMode"].ToString());
                    txtPORefNo.Text = ds.Tables[0].Rows[0]["POID"].ToString();
                    txtBaseDocDate.Text = ds.Tables[0].Rows[0]["BaseDocDate"].ToString();
                    if (txtGRNType.Text == "PO")
                    {
                        grd.DataSource = ds.Tables[1];
                        grd.DataBind();

                        grdINV.Visible = false;
                        grd.Visible = true;
                    }
                    if (txtGRNType.Text == "Inventory")
                    {
                        grdINV.DataSource = ds.Tables[1];
                        grdINV.DataBind();
                        grd.Visible = false;
                        grdINV.Visible = true;
                    }

                    // DtGRN takes the lines for either type, so an edit and save work on the shown
                    // document's lines.
                    Session["DtGRN"] = ds.Tables[1];

                    SetFormMode();

                }
                else
                {
                    // When nothing is found, mode and DtGRN stay as they were.
                    Common.ShowMessage("No GRN found against PO No. " + txtGRNID.Text + " !", Common.MessageType.Error, this);
                }
            }
            else
            {
                Common.ShowMessage("Please enter GRN number !", Common.MessageType.Error, this);
            }
        }

        public void Previous(object sender, EventArgs e)
        {
            // In Add mode, or with an empty id box, Previous jumps to GetMaxId less one. Otherwise
            // it steps down one, for example from id 7 to 6.
            if (ViewState["FormMode"].ToString() == AddMode  )
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());
            }
            
            else if(txtGRNID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());
            }
            else
            {
                ShowData((Convert.ToInt32(txtGRNID.Text) - 1).ToString());
            }
        }

        public void Next(object sender, EventArgs e)
        {
            // Next also jumps to GetMaxId less one in Add mode or with an empty id. Otherwise it
            // steps up one, for example from 7 to 8.
            if (ViewState["FormMode"].ToString() == AddMode )
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());
            }
            else if (txtGRNID.Text == "")
            {
                ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());
            }
            else
            {
                ShowData((Convert.ToInt32(txtGRNID.Text) + 1).ToString());
            }
        }

        public void Last(object sender, EventArgs e)
        {
            ShowData((Convert.ToInt32(BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID")) - 1).ToString());
        }

        protected void lblShow_Click(object sender, EventArgs e)
        {
            // The report data goes into the session under "GRN", the same name the viewer receives
            // in its GetReport query value.
            Session["GRN"] = Common.ShowReport(txtGRNID.Text, "GetReport", "[stp_GRN_CRUD]");
            Response.Redirect("~/Reports/Viewer.aspx?GetReport=GRN");
        }
        protected void txtGRNType_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds the PO or transfer reference list for the chosen type and the current
                // form mode. Errors are logged and leave the list as it was.
                BllCommon.BindGRNType(txtPORefNo, txtGRNType.SelectedValue, ViewState["FormMode"].ToString());

            }
            catch (Exception exc)
            {
                BllCommon.LogException(new[] { exc.Message, Session[SessionManager.UserID].ToString(), "GRN", "txtGRNType_TextChanged" });
            }

        }
        protected void txtWareHouse_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        protected void grdINV_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }
        protected void grdINV_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }
        protected void grdINV_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)

        {
        }
        protected void grdINV_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void txtBalanceQty_TextChanged(object sender, EventArgs e)
        {

        }

        protected void txtTransferQty_TextChanged(object sender, EventArgs e)
        {

        }


    }



}
