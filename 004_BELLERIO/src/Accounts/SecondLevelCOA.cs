/*
 * Lists sub-category records from BllCoaSubCategory in a grid and lets a signed-in user add or
 * edit them; each record has an ID, a name and a parent category chosen from a drop-down list.
 * Page_Load redirects requests without a session user or rights, enforces view permission, and on
 * the first load binds the grid and the list from the two tables of one DataSet. Choosing a grid
 * row copies its cells into the form and sets ViewState["FormMode"] to Edit. btnAdd_Click uses
 * that mode to check CanAdd or CanEdit and to pass the insert or update flag. A successful save
 * and a cancel both return the form to Add mode.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BELLERIO.Accounts
{
    public class SecondLevelCOA : System.Web.UI.Page
    {
        /// <summary>
        /// These values are stored in ViewState["FormMode"] and matched as case labels in
        /// btnAdd_Click; any other stored value leaves the click doing nothing.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";

        protected TextBox txtSubCategoryID;
        protected TextBox txtSubCategoryName;
        protected DropDownList txtCOACategory;
        protected Button btnAdd;
        protected Button btnCancel;
        protected TextBox search_textbox;
        protected GridView grdSubCategory;

        protected void Page_Load(object sender, EventArgs e)
        {
            // These checks run on every request, and Page_Load runs before control event handlers,
            // so they also cover the grid and button handlers. The redirects sit outside the try,
            // so the ThreadAbortException from Response.Redirect is not logged.
            if (Session[SessionManager.UserID] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            try
            {
                // Because this check comes before the IsPostBack return, a user who loses view
                // rights is redirected on the next postback too.
                if (Common.CheckUserRights("SecondLevelCOA", Common.Permission.CanView))
                {
                    if (IsPostBack)
                        return;

                    // GetMaxId reads table m_coasubcategory and column SubCategoryID; its result
                    // fills the disabled ID box and becomes the ID that the next add sends.
                    txtSubCategoryID.Text = BLL.BllCommon.GetMaxId("m_coasubcategory", "SubCategoryID");

                    // Table 0 of the result feeds the grid and table 1 feeds the category list
                    // through its Name and ID columns, so one query serves both controls.
                    var ds = BLL.BllCoaSubCategory.LoadGridData();
                    grdSubCategory.DataSource = ds.Tables[0];
                    grdSubCategory.DataBind();

                    txtCOACategory.DataSource = ds.Tables[1];
                    txtCOACategory.DataTextField = "Name";
                    txtCOACategory.DataValueField = "ID";
                    txtCOACategory.DataBind();
                    // The blank entry at index 0 has empty text and value, so saving with no
                    // category chosen passes an empty string as the category value.
                    txtCOACategory.Items.Insert(0, string.Empty);

                    // The browser does not post a disabled text box, so the ID is carried through
                    // view state and the user cannot overwrite it.
                    txtSubCategoryID.Enabled = false;
                    txtSubCategoryName.Focus();
                    ViewState["FormMode"] = AddMode;
                }
                else
                {
                    Response.Redirect(AppSettings.AppKeys.UrlNotFound);
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Session[SessionManager.UserID] is non-null here because the checks at the top
                // returned earlier when it was missing.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"SecondLevelCOA","PageLoad"
                        });
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // The button is disabled for the length of the handler and enabled again after the
            // try/catch, including when an exception was logged.
            btnAdd.Enabled = false;
            if (Session[SessionManager.UserID] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            if (Session[SessionManager.UserRights] == null)
            {
                var targetUrl = Server.UrlEncode(Request.Url.PathAndQuery);
                Response.Redirect(AppSettings.AppKeys.ReturnToLogin + targetUrl);
                return;
            }
            try
            {
                // Example: with the mode at Add, this click checks CanAdd and sends the GetMaxId
                // value, the typed name, the chosen category value and true. After a row is
                // selected the mode is Edit, and the same inputs go out with false.
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("SecondLevelCOA", Common.Permission.CanAdd))
                        {
                            if (BLL.BllCoaSubCategory.SaveUpdateCoaSubCategory(txtSubCategoryID.Text,
                                    txtSubCategoryName.Text, txtCOACategory.SelectedValue, true))
                            {
                                txtSubCategoryName.Text = string.Empty;
                                // A SelectedIndex of -1 clears the list's selection, which brings
                                // the blank first item back into view.
                                txtCOACategory.SelectedIndex = -1;
                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success,
                                    this);
                                txtSubCategoryID.Text = BLL.BllCommon.GetMaxId("m_coasubcategory", "SubCategoryID");
                                // Binding the whole DataSet shows its first table when no
                                // DataMember is set, the same rows that Page_Load binds from
                                // Tables[0]. The category list is left as it is, with its items
                                // kept in view state.
                                grdSubCategory.DataSource = BLL.BllCoaSubCategory.LoadGridData();
                                grdSubCategory.DataBind();
                                ViewState["FormMode"] = AddMode;
                            }
                            else
                            {
                                // A failed save keeps the inputs and the mode, so the same add or
                                // edit can be tried again.
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error,
                                    this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform add operation",
                                Common.MessageType.Warning, this);
                        }
                        break;
                    case EditMode:
                        if (Common.CheckUserRights("SecondLevelCOA", Common.Permission.CanEdit))
                        {
                            if (BLL.BllCoaSubCategory.SaveUpdateCoaSubCategory(txtSubCategoryID.Text,
                                txtSubCategoryName.Text,
                                txtCOACategory.SelectedValue, false))
                            {
                                txtSubCategoryName.Text = string.Empty;
                                txtCOACategory.SelectedIndex = -1;
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success,
                                    this);
                                txtSubCategoryID.Text = BLL.BllCommon.GetMaxId("m_coasubcategory", "SubCategoryID");
                                grdSubCategory.DataSource = BLL.BllCoaSubCategory.LoadGridData();
                                grdSubCategory.DataBind();
                                // A successful edit resets the mode to Add and the label to Save,
                                // so the next click inserts a new record.
                                ViewState["FormMode"] = AddMode;
                                btnAdd.Text = "Save";
                            }
                            else
                            {
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error,
                                    this);
                            }
                        }
                        else
                        {
                            Common.ShowMessage("You are not authorized to perform edit operation",
                                Common.MessageType.Warning, this);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The last entry logs the current mode, telling a failed add apart from a failed
                // edit.
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"SecondLevelCOA",ViewState["FormMode"].ToString()
                        });
            }
            btnAdd.Enabled = true;
        }


        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel abandons any selected row: the name and category are cleared, the ID and
                // grid are reloaded, and the mode and label return to Add and Save.
                txtSubCategoryName.Text = string.Empty;
                txtCOACategory.SelectedIndex = -1;

                txtSubCategoryID.Text = BLL.BllCommon.GetMaxId("m_coasubcategory", "SubCategoryID");
                grdSubCategory.DataSource = BLL.BllCoaSubCategory.LoadGridData();
                grdSubCategory.DataBind();
                txtSubCategoryID.Enabled = false;
                txtSubCategoryName.Focus();
                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"SecondLevelCOA","btnCancel_Click"
                        });
            }
        }

        protected void grdSubCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Cells are read by position: cell 1 holds the ID, cell 2 the name and cell 3 the
                // category's display text, so a change to the grid's column order shifts what the
                // form receives. The name and category are HTML-decoded, so "Tax &amp; Duty"
                // becomes "Tax & Duty".
                this.txtSubCategoryID.Text = grdSubCategory.Rows[grdSubCategory.SelectedIndex].Cells[1].Text;
                txtSubCategoryName.Text = Server.HtmlDecode(grdSubCategory.Rows[grdSubCategory.SelectedIndex].Cells[2].Text);

                // Rebinding the list from table 1 replaces its items and so clears any earlier
                // selection; the blank item is then put back at index 0. This keeps the next line
                // from leaving two items selected.
                var ds = BLL.BllCoaSubCategory.LoadGridData();
                txtCOACategory.DataSource = ds.Tables[1];
                txtCOACategory.DataTextField = "Name";
                txtCOACategory.DataValueField = "ID";
                txtCOACategory.DataBind();
                txtCOACategory.Items.Insert(0, string.Empty);
                // The matching is done on the category's text rather than its ID. If no item
                // matches, FindByText returns null and this line throws into the catch, which logs
                // it. The ID and name are already filled, but the mode and label keep their
                // earlier values because those lines come after.
                txtCOACategory.Items.FindByText(Server.HtmlDecode(grdSubCategory.Rows[grdSubCategory.SelectedIndex].Cells[3].Text)).Selected = true;

                txtSubCategoryID.Enabled = false;
                // In Edit mode the next btnAdd_Click updates the record whose ID sits in the
                // disabled box instead of inserting.
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>()
                        {
                        ex.Message,Session[SessionManager.UserID].ToString(),"SecondLevelCOA","GridView1_OnSelectedIndexChanged"
                        });
            }
        }

        protected void grdSubCategory_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void grdSubCategory_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void grdSubCategory_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }
    }
}
