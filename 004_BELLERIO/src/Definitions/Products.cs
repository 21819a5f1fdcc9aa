/*
 * Maintains product records on one web page: a product list grid, an add/edit form, and a
 * per-warehouse opening-balance grid whose rows live in a DataTable kept in ViewState under
 * DtProductopening. Every load goes through BllProducts.LoadWHAndSupplier, and the page uses its
 * tables by position: table 1 is the product list, 2 the warehouse choices, 3 the opening rows and
 * 4 the brand list. ViewState FormMode switches btnAdd between insert and update. Selecting a list
 * row enters edit mode, and a successful save or a cancel returns to add mode. Row 0 of the
 * opening table is handled as a hidden placeholder, so rebinds hide it and the balance sum skips
 * it.
 */
using System;
using System.Threading;
using System.Data;
using System.Web.UI.WebControls;
using BLL;

namespace BELLERIO.Definitions
{
    /// <summary>
    /// ASP.NET code-behind page; the protected fields below are the controls it reads and binds on
    /// each request.
    /// </summary>
    public class Products : System.Web.UI.Page
    {
        #region Variable Declaration and modes

        /// <summary>
        /// These values are stored in ViewState FormMode, and btnAdd_OnClick switches on them, so
        /// the two strings must stay distinct.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";

        #endregion Variable Declaration and modes

        #region Controls

        /// <summary>
        /// Carries the key of the tab to show after a postback; the handlers set it to
        /// tab_addProduct or tab_productList to pick the visible tab.
        /// </summary>
        protected HiddenField hidtab;
        protected System.Web.UI.UpdatePanel upanel;
        protected TextBox txtProductID;
        protected TextBox txtProductName;
        protected TextBox txtUOMPurchase;
        protected TextBox txtUOMSale;
        protected TextBox txtMaxLimit;
        protected TextBox txtMinLimit;
        /// <summary>
        /// Despite the txt prefix this is a list of brands from table 4; its selected value is
        /// saved both as Brand text and as FkSupplier.
        /// </summary>
        protected DropDownList txtBrand;
        protected TextBox txtProductOpening;
        /// <summary>
        /// Bound to the ViewState DtProductopening table; its footer holds the txtWareHouseName
        /// list and the txtBatchNo and txtProductBalance boxes used to add rows.
        /// </summary>
        protected GridView grdProductOpening;
        protected Button btnAdd;
        protected Button btnCancel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected TextBox search_textbox;
        /// <summary>
        /// Product list bound to table 1; its row cells are read back by fixed position, so the
        /// column order in the markup matters to the edit and delete handlers.
        /// </summary>
        protected GridView GridView1;

        #endregion Controls

        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the page; postbacks rely on control state and on the
            // opening table kept in ViewState.
            if(IsPostBack) return;

            // A missing user or rights entry sends the browser to login, with the current path
            // URL-encoded as the return target.
            if (Session[SessionManager.UserID] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
            }
            else if (Session[SessionManager.UserRights] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
            }
            else
            {
                try
                {
                    // Without view permission the user is sent to the not-found page instead of
                    // seeing the form.
                    if (Common.CheckUserRights("Products", Common.Permission.CanView))
                    {
                        // One call supplies every list this page binds, and each table is picked
                        // by its index.
                        DataSet ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                        txtBrand.DataSource = ds.Tables[4];
                        txtBrand.DataTextField = "Name";
                        txtBrand.DataValueField = "ID";
                        txtBrand.DataBind();
                        // A blank first item leaves no brand preselected until the user chooses
                        // one.
                        txtBrand.Items.Insert(0, string.Empty);

                        GridView1.DataSource = ds.Tables[1];
                        GridView1.DataBind();

                        grdProductOpening.DataSource = ds.Tables[3];
                        grdProductOpening.DataBind();
                        // RowDataBound has already filled this footer list during the DataBind
                        // above; this fills it again from the same table 2.
                        DropDownList ddlwarehouse = (DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName");
                        ddlwarehouse.DataSource = ds.Tables[2];
                        ddlwarehouse.DataTextField = "Name";
                        ddlwarehouse.DataValueField = "ID";
                        ddlwarehouse.DataBind();
                        ddlwarehouse.Items.Insert(0, string.Empty);
                        // A single row is taken as the empty placeholder: it is hidden and the
                        // table is kept in ViewState for later row edits. With more rows, no
                        // ViewState entry is set here.
                        if (((DataTable)grdProductOpening.DataSource).Rows.Count == 1)
                        {
                            grdProductOpening.Rows[0].Visible = false;
                            ViewState["DtProductopening"] = (DataTable)grdProductOpening.DataSource;

                        }

                        // The page starts in add mode; btnAdd_OnClick reads this key on every
                        // save.
                        txtProductID.Focus();
                        ViewState["FormMode"] = AddMode;
                        
                    }
                    else
                    {
                         Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    // Response.Redirect ends the request by throwing ThreadAbortException, which
                    // the catch filter lets through so redirects still work; any other error is
                    // only logged.
                    BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "PageLoad" });
                }
            }
        }

        #endregion PageLoad

        #region Button events

        /// <summary>
        /// Loads the chosen list row into the form and switches to edit mode. Cell indexes follow
        /// the list's column order, for example cell 11 is the sale unit and cell 12 the purchase
        /// unit.
        /// </summary>
        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // HtmlDecode turns the grid's encoded cell text, such as &amp; or &nbsp;, back
                // into plain text before it reaches the boxes.
                txtProductID.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[1].Text);
                txtProductName.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[2].Text).Trim();
                txtUOMPurchase.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[12].Text).Trim();
                txtUOMSale.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[11].Text).Trim();
                txtMaxLimit.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[9].Text).Trim();
                txtMinLimit.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[10].Text).Trim();
                txtProductOpening.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[13].Text).Trim();
                // Reloads the lists for this product ID, so that table 3 holds the opening rows
                // for the selected product.
                var ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                txtBrand.Items.Clear();
                txtBrand.DataSource = ds.Tables[4];
                txtBrand.DataTextField = "Name";
                txtBrand.DataValueField = "ID";
                txtBrand.DataBind();
                txtBrand.Items.Insert(0, string.Empty);
                // Passes column 4 of the list and the brand dropdown to
                // Common.CheckWhiteSpaceCharacter after the list is rebound, so it works on the
                // fresh items.
                Common.CheckWhiteSpaceCharacter(GridView1, 4, txtBrand);
                // When the product has opening rows, they replace the grid and the ViewState
                // table, with row 0 hidden as the placeholder. With no rows, the previous table
                // stays.
                if (ds.Tables[3].Rows.Count >= 1)
                {
                    grdProductOpening.DataSource = ds.Tables[3];
                    grdProductOpening.DataBind();
                    grdProductOpening.Rows[0].Visible = false;
                    ViewState["DtProductopening"] = (DataTable)grdProductOpening.DataSource;

                }
                // In edit mode the key and the opening quantity are locked; the opening total is
                // checked against warehouse rows only when adding.
                txtProductID.Enabled = false;
                hidtab.Value = "tab_addProduct";
                ViewState["FormMode"] = EditMode;
                txtProductOpening.Enabled = false;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "GridView1_SelectedIndexChanged" });
            }
        }

        /// <summary>
        /// Sums ProductBalance over the ViewState opening table, skipping row 0, the hidden
        /// placeholder. For example, rows [placeholder, 5, 3] give 8, which must equal the opening
        /// quantity typed in the form. A non-integer balance makes Convert.ToInt32 throw, and
        /// btnAdd_OnClick catches and logs it.
        /// </summary>
        private int Calculations()
        {
            var dt = (DataTable)ViewState["DtProductopening"];
            var sum=0;
            for (var i = 0; i < dt.Rows.Count ;i++)
            {
                if (i != 0)
                {
                    sum = sum + Convert.ToInt32(dt.Rows[i]["ProductBalance"].ToString());
                }
            }
             return sum;   
        }

        /// <summary>
        /// Saves the form as a new or an updated product depending on ViewState FormMode, then on
        /// success resets the form and the lists to add mode.
        /// </summary>
        protected void btnAdd_OnClick(object sender, EventArgs e)
        {
            // The button stays disabled while the request runs and is re-enabled at the end, also
            // after a logged exception, because the catch does not rethrow.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            else if (Session[SessionManager.UserRights] == null)
            {
                var url = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + url);
                return;
            }
            try
            {

                // Decides insert versus update; the value comes from Page_Load,
                // GridView1_SelectedIndexChanged or an earlier save or cancel.
                var action = ViewState["FormMode"].ToString();

                switch (action)
                {
                    case AddMode:
                        if (Common.CheckUserRights("Products", Common.Permission.CanAdd))
                        {
                            // Adding requires the opening quantity to equal the warehouse rows'
                            // total. For example, opening 10 with rows 6 and 4 saves, while rows 6
                            // and 3 show the mismatch warning.
                            if (Common.ToInt(txtProductOpening.Text) == Calculations())
                            {
                                // SetValues reads the form before ClearForm empties it; the second
                                // argument is true in add mode and false in edit mode.
                                if (BllProducts.SaveUpdateProduct(SetValues(), true))
                                {
                                    ClearForm();
                                    Common.ShowMessage("Record has been saved successfully!",
                                                       Common.MessageType.Success,
                                                       this);


                                    // ClearForm has just emptied txtProductID, so the lists reload
                                    // for an empty ID before the brand list and the product grid
                                    // are rebound.
                                    var ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                                    txtBrand.Items.Clear();
                                    txtBrand.DataSource = ds.Tables[4];
                                    txtBrand.DataTextField = "Name";
                                    txtBrand.DataValueField = "ID";
                                    txtBrand.DataBind();
                                    GridView1.DataSource = ds.Tables[1];
                                    GridView1.DataBind();
                                    txtBrand.Items.Insert(0, string.Empty);
                                    txtProductID.Focus();
                                    ViewState["FormMode"] = AddMode;
                                    btnAdd.Text = "Save";
                                }
                                else
                                {
                                    Common.ShowMessage("A problem has occurred while saving data!",
                                                    Common.MessageType.Error,
                                                   this);
                                }
                            }
                            else
                            {
                                Common.ShowMessage("Product balance does not match.",
                                                    Common.MessageType.Warning,
                                                    this);
                            }

                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        }
                        break;

                    case EditMode:
                        if (Common.CheckUserRights("Products", Common.Permission.CanEdit))
                        {
                            if (BllProducts.SaveUpdateProduct(SetValues(), false))
                            {
                                ClearForm();
                                Common.ShowMessage("Record has been updated successfully!",
                                                   Common.MessageType.Success,
                                                   this);

                                // Edit success returns to add mode: the list tab shows, and the ID
                                // and opening boxes are unlocked again.
                                Common.CancelButton(btnAdd);
                                hidtab.Value = "tab_productList";
                               var ds= BllProducts.LoadWHAndSupplier(txtProductID.Text);
                                txtBrand.Items.Clear();
                                txtBrand.DataSource = ds.Tables[4];
                                txtBrand.DataTextField = "Name";
                                txtBrand.DataValueField = "ID";
                                txtBrand.DataBind();
                                GridView1.DataSource = ds.Tables[1];
                                GridView1.DataBind();
                                txtBrand.Items.Insert(0, string.Empty);
                                txtProductID.Enabled = true;
                                txtProductID.Focus();
                                ViewState["FormMode"] = AddMode;
                                btnAdd.Text = "Save";
                                txtProductOpening.Enabled = true;
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while updating data!",
                                                    Common.MessageType.Error,
                                                    this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                        }
                        
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                // The log entry is tagged with the current form mode name instead of the method
                // name.
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", ViewState["FormMode"].ToString() });
            }
            btnAdd.Enabled = true;
        }

        #endregion Button events

        #region Methods

        /// <summary>
        /// Empties every box and resets the opening table to a single blank placeholder row, which
        /// is hidden after binding. It needs DtProductopening in ViewState, and the added row
        /// guarantees that Rows[0] exists for the hide.
        /// </summary>
        private void ClearForm()
        {
            txtProductID.Text = string.Empty;
            txtProductName.Text = string.Empty;
            txtProductOpening.Text = string.Empty;
            txtBrand.Text = string.Empty;
            txtUOMPurchase.Text = string.Empty;
            txtUOMSale.Text = string.Empty;
            txtMaxLimit.Text = string.Empty;
            txtMinLimit.Text = string.Empty;
            txtBrand.SelectedIndex = -1;
            txtProductName.Focus();
            var dt = (DataTable)ViewState["DtProductopening"];
            dt.Rows.Clear();
            dt.Rows.Add(dt.NewRow());
            grdProductOpening.DataSource = dt;
            grdProductOpening.DataBind();
            grdProductOpening.Rows[0].Visible = false;
        }

        /// <summary>
        /// Copies the form values into a product model. If any conversion throws, the error is
        /// logged and the partly filled model is still returned to the save call.
        /// </summary>
        private MDL.MdlProducts SetValues()
        {
            var obj = new MDL.MdlProducts();
            try
            {
                obj.PkProductId = txtProductID.Text;
                obj.ProductName =txtProductName.Text;
                // Brand and FkSupplier both come from the brand list's selected value, one as text
                // and one converted to an integer.
                obj.Brand =txtBrand.Text;
                obj.UOMPurchase = txtUOMPurchase.Text;
                obj.UOMSale = txtUOMSale.Text;
                obj.MaxLimit = Common.ToInt(txtMaxLimit.Text);
                obj.MinLimit = Common.ToInt(txtMinLimit.Text);
                obj.FkSupplier = Common.ToInt(txtBrand.SelectedValue);
                obj.AddUser = Session[SessionManager.UserID].ToString();
                obj.ProductOpening = Common.ToDouble(txtProductOpening.Text);
                // Passes the ViewState opening table, placeholder row 0 included, to the save
                // call.
                obj.dtProductBalance = (DataTable)ViewState["DtProductopening"];
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "SetValues" });
            }

            return obj;
        }

        #endregion Methods

        #region ButtonEvents

        /// <summary>
        /// Abandons any edit: it clears the form, reloads the lists, unlocks the ID and opening
        /// boxes and restores add mode with the add tab shown.
        /// </summary>
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                ClearForm();
                var ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                txtBrand.Items.Clear();
                txtBrand.DataSource = ds.Tables[4];
                txtBrand.DataTextField = "Name";
                txtBrand.DataValueField = "ID";
                txtBrand.DataBind();
                GridView1.DataSource = ds.Tables[1];
                GridView1.DataBind();
                txtBrand.Items.Insert(0, string.Empty);
                txtProductID.Enabled = true;
                txtProductID.Focus();
                hidtab.Value = "tab_addProduct";
                ViewState["FormMode"] = AddMode;
                txtProductOpening.Enabled = true;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "btnCancel_OnClick" });
            }
            btnCancel.Enabled = true;
        }

        #endregion ButtonEvents

        #region GridView

        /// <summary>
        /// CommandArgument holds the clicked row index. Cell 1 of that row is the product ID passed
        /// to DeleteProduct, and its result rebinds the list.
        /// </summary>
        protected void GridView1_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Delete")
                {
                    if (Common.CheckUserRights("Products", Common.Permission.CanDelete))
                    {
                        GridView1.DataSource = BllProducts.DeleteProduct(Server.HtmlDecode(GridView1.Rows[Convert.ToInt16(e.CommandArgument)].Cells[1].Text));
                        GridView1.DataBind();
                    }
                    else
                    {
                        Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                    }
                }
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "GridView1_OnRowCommand" });
            }
          
        }

        /// <summary>
        /// GridView raises RowDeleting for a Delete command. Having a handler keeps GridView from
        /// throwing for an unhandled event, and this one switches to the list tab.
        /// </summary>
        protected void GridView1_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            hidtab.Value = "tab_productList";
        }

        /// <summary>
        /// Rebinds only the product list from table 1; errors are logged and the grid is left as it
        /// was.
        /// </summary>
        private void BindGrid()
        {
            try
            {
                var ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                GridView1.DataSource = ds.Tables[1];
                GridView1.DataBind();
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "BindGrid" });
            }
        }

        /// <summary>
        /// Rebinds fresh data first, then sets the new page index and binds again, so the displayed
        /// page uses the new index.
        /// </summary>
        protected void GridView1_OnPageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            try
            {

                BindGrid();
                GridView1.PageIndex = e.NewPageIndex;
                GridView1.DataBind();
                hidtab.Value = "1";
            }
            catch (Exception ex)
            {
                BllCommon.LogException(new[] { ex.Message, Session[SessionManager.UserID].ToString(), "Products", "GridView1_OnPageIndexChanging" });
            }
        }

        #endregion GridView

         protected void txtWareHouseName_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

         protected void txtProductBalance_TextChanged(object sender, EventArgs e)
         {
         }

         protected void txtProductBalance_TextChanged1(object sender, EventArgs e)
         {
         }
        /// <summary>
        /// Edits the ViewState opening table directly. Each command changes the DataTable, rebinds
        /// the grid and hides placeholder row 0 again.
        /// </summary>
        protected void grdProductOpening_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string strCommandName = e.CommandName;
            switch (strCommandName)
            {
                case "InsertRow":
                case "UpdateRow":
                    // Insert adds the footer values as a new row; update changes the batch and quantity
                    // of the row being edited, whose warehouse stays.
                    GridViewRow valueRow = strCommandName == "UpdateRow" ? grdProductOpening.Rows[grdProductOpening.EditIndex] : grdProductOpening.FooterRow;
                    // The warehouse is always read from the footer list: its Text gives the
                    // selected value and SelectedItem gives the shown name.
                    string warehousecode = ((DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName")).Text;
                    string warehousename = ((DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName")).SelectedItem.Text;
                    string productbalance = ((TextBox)valueRow.FindControl("txtProductBalance")).Text;
                    string batchno = ((TextBox)valueRow.FindControl("txtBatchNo")).Text;

                    // Update changes the edited row in place and leaves edit mode. Insert appends
                    // the four values in the table's column order: warehouse value, warehouse
                    // name, batch and balance.
                    if (strCommandName == "UpdateRow")
                    {
                        // The grid's EditIndex is used as the DataTable row index, which holds
                        // while grid rows and table rows line up one to one.
                        DataRow editedRow = ((DataTable)ViewState["DtProductopening"]).Rows[grdProductOpening.EditIndex];
                        editedRow["BatchNo"] = batchno;
                        editedRow["ProductBalance"] = productbalance;
                        grdProductOpening.EditIndex = -1;
                    }
                    else
                    {
                        ((DataTable)ViewState["DtProductopening"]).Rows.Add(new object[] { warehousecode, warehousename, batchno, productbalance });
                    }

                    // Rebinding recreates the footer, so the warehouse list is refilled below and
                    // focus returns to it for the next entry.
                    grdProductOpening.DataSource = (DataTable)ViewState["DtProductopening"];
                    grdProductOpening.DataBind();
                    grdProductOpening.Rows[0].Visible = false;
                    DropDownList ddlwarehouse = (DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName");
                    var ds = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                    ddlwarehouse.DataSource = ds.Tables[2];
                    ddlwarehouse.DataTextField = "Name";
                    ddlwarehouse.DataValueField = "ID";
                    ddlwarehouse.DataBind();
                    ddlwarehouse.Items.Insert(0, string.Empty);
                    ((DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName")).Focus();
                    break;
                case "EditRow":
                    // The row index comes from the grid row that contains the clicked image
                    // button.
                    int rowIndex = ((GridViewRow)((ImageButton)e.CommandSource).NamingContainer).RowIndex;
                    grdProductOpening.EditIndex = rowIndex;
                    grdProductOpening.DataSource = (DataTable)ViewState["DtProductopening"];
                    grdProductOpening.DataBind();
                    grdProductOpening.Rows[0].Visible = false;
                    break;
                case "DeleteRow":
                    // DeleteRow comes from a plain Button, and its row index removes the matching
                    // table row. Row 0 is hidden, so the placeholder is never offered for
                    // deletion.
                    int rowIndex1 = ((GridViewRow)((Button)e.CommandSource).NamingContainer).RowIndex;
                    ((DataTable)ViewState["DtProductopening"]).Rows.RemoveAt(rowIndex1);
                    grdProductOpening.DataSource = (DataTable)ViewState["DtProductopening"];
                    grdProductOpening.DataBind();
                    grdProductOpening.Rows[0].Visible = false;
                    DropDownList ddlwareHouse = (DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName");
                    var ds2 = BllProducts.LoadWHAndSupplier(txtProductID.Text);
                    ddlwareHouse.DataSource = ds2.Tables[2];
                    ddlwareHouse.DataTextField = "Name";
                    ddlwareHouse.DataValueField = "ID";
                    ddlwareHouse.DataBind();
                    ddlwareHouse.Items.Insert(0, string.Empty);
                    ((DropDownList)grdProductOpening.FooterRow.FindControl("txtWareHouseName")).Focus();
                    break;
                case "CancelRow":
                    // Leaving edit mode discards the typed values; the table itself was not
                    // changed.
                    grdProductOpening.EditIndex = -1;
                    grdProductOpening.DataSource = (DataTable)ViewState["DtProductopening"];
                    grdProductOpening.DataBind();
                    grdProductOpening.Rows[0].Visible = false;
                    break;
            }
        }
        protected void grdProductOpening_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }

        protected void grdProductOpening_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }
        protected void grdProductOpening_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void grdProductOpening_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void grdProductOpening_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Every rebind fills the footer's warehouse list, so the next InsertRow finds one.
            if (e.Row.RowType != DataControlRowType.Footer) return;
            // Loads the whole data set again on each footer bind, so a RowCommand rebind queries
            // the data layer once here and once for its own refill.
            var ddl = (DropDownList)e.Row.FindControl("txtWareHouseName");
            ddl.DataSource = BllProducts.LoadWHAndSupplier(txtProductID.Text).Tables[2];
            ddl.DataTextField = "Name";
            ddl.DataValueField = "ID";
            ddl.DataBind();
            ddl.Items.Insert(0, string.Empty);
        }



    }
}
