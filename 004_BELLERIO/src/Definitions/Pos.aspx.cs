/*
 * Runs a page for keeping point-of-sale records, each with a name, a country, a city chosen from a
 * list that depends on the country, and an address. Like the brand page, one button saves or
 * updates depending on ViewState["FormMode"]: Page_Load sets Add on the first request, selecting a
 * grid row sets Edit, and a successful save or a cancel returns to Add. SetValues turns the form
 * into an MdlPOS model for BllPOS.SaveUpdatePos, and ClearForm empties the inputs afterwards. The
 * grid is always bound from the third table of the dataset that BllPOS.LoadGridData returns, and
 * the grid's row commands delete records.
 */
using System.Web.Services;
using BELLERIO.AppSettings;
#region Import Namespaces
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
#endregion

namespace BELLERIO.Definitions
{
    public partial class Pos : Page
    {
        /// <summary>
        /// "Add" and "Edit" are the values the switch in btnAdd_OnClick tests.
        /// </summary>
        private const string AddMode = "Add";
        private const string EditMode = "Edit";
        private const string SelectMode = "Select";
        private const string FindMode = "Find";
        protected void Page_Load(object sender, EventArgs e)
        {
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
                if (!Common.CheckUserRights("Pos", Common.Permission.CanView))
                    Response.Redirect(AppKeys.UrlNotFound);
                else
                {
                    if (IsPostBack) return;
                    
                    // The next ID is shown in the disabled ID box; SetValues later converts this
                    // text with Convert.ToInt16.
                    txtPosID.Text = BLL.BllCommon.GetMaxId("M_Pos", "[PK_POSID]");

                    var ds = BLL.BllPOS.LoadGridData();
                    // The grid uses table index 2 of the dataset; LoadGridData below reads the
                    // same index, so the two must stay in step.
                    GridView1.DataSource = ds.Tables[2];
                    GridView1.DataBind();

                    // Only countries are bound on the first request; the city list is filled once
                    // a country is chosen or a row is selected.
                    BLL.BllCommon.BindCountry(txtPosCountry);

                    ViewState["FormMode"] = AddMode;

                    txtPosID.Enabled = false;
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "Pos", "PageLoad" });
            }
            
        }

        /// <summary>
        /// Rebinds the grid from table 2 and logs any error without rethrowing it, so the caller's
        /// remaining steps still run.
        /// </summary>
        private void LoadGridData()
        {
            try
            {
                GridView1.DataSource = BLL.BllPOS.LoadGridData().Tables[2];
                GridView1.DataBind();
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "LoadGridData" });
            }
        }

        protected void btnAdd_OnClick(object sender, EventArgs e)
        {
            btnAdd.Enabled = false;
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
                switch (ViewState["FormMode"].ToString())
                {
                    case AddMode:
                        if (Common.CheckUserRights("Pos", Common.Permission.CanAdd))
                        {
                            // true asks SaveUpdatePos for an insert; the Edit branch below passes
                            // false for an update of the same model.
                            if (BLL.BllPOS.SaveUpdatePos(SetValues(), true))
                            {
                                ClearForm();

                                txtPosID.Text = BLL.BllCommon.GetMaxId("M_Pos", "[PK_POSID]");

                                Common.ShowMessage("Record has been saved successfully!", Common.MessageType.Success, this);
                                LoadGridData();


                                // The country list is bound again after ClearForm has cleared its
                                // selection.
                                BLL.BllCommon.BindCountry(txtPosCountry);
                                ViewState["FormMode"] = AddMode;

                                txtPosID.Enabled = false;
                                btnAdd.Text = "Save";
                            }
                            else
                                Common.ShowMessage("A problem has occurred while saving data!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform add operation", Common.MessageType.Warning, this);
                        break;
                    case EditMode:
                        if (Common.CheckUserRights("Pos", Common.Permission.CanEdit))
                        {
                            if (BLL.BllPOS.SaveUpdatePos(SetValues(), false))
                            {
                                // On success the inputs are cleared and the form goes back to Add
                                // mode with a fresh ID and a reloaded grid.
                                ClearForm();
                                Common.ShowMessage("Record has been updated successfully!", Common.MessageType.Success, this);

                                txtPosID.Text = BLL.BllCommon.GetMaxId("M_Pos", "[PK_POSID]");

                                Common.CancelButton(btnAdd);
                                LoadGridData();

                                BLL.BllCommon.BindCountry(txtPosCountry);
                                ViewState["FormMode"] = AddMode;

                                btnAdd.Text = "Save";
                            }
                            else
                                Common.ShowMessage("A problem has occurred while updating data!", Common.MessageType.Error, this);
                        }
                        else
                            Common.ShowMessage("You are not authorized to perform edit operation", Common.MessageType.Warning, this);
                        break;
                }

            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "Pos", ViewState["FormMode"].ToString() });
            }

            btnAdd.Enabled = true;
        }

        /// <summary>
        /// Builds the model from the form and the session user. On a conversion error the exception
        /// is logged, and the model is returned with only the fields set before that point.
        /// </summary>
        private MDL.MdlPOS SetValues()
        {
            MDL.MdlPOS md = new MDL.MdlPOS();
            try
            {
                md.AddUser = Session[SessionManager.UserID].ToString();
                // Convert.ToInt16 accepts -32768 to 32767, so an ID text of "40000" throws an
                // OverflowException, which is caught and logged below.
                md.PK_POSID = Convert.ToInt16(txtPosID.Text);
                md.POSName = txtPosName.Text;
                md.Country = txtPosCountry.Text;
                md.City = txtPosCity.Text;
                md.Address = txtAddress.Text;
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "SetValues" });
            }
            return md;
        }

        /// <summary>
        /// Clears the inputs only; setting SelectedIndex to -1 removes the dropdown selections. The
        /// ID box is left for the caller to set.
        /// </summary>
        private void ClearForm()
        {
            txtPosName.Text = string.Empty;
            txtPosCountry.SelectedIndex = -1;
            txtPosCity.SelectedIndex = -1;
            txtAddress.Text = string.Empty;
        }

        protected void GridView1_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Row cells are read by position: 1 is the ID, 2 the name, 3 the country, 4 the
                // city and 5 the address. Text cells are HTML-decoded and trimmed so that "&nbsp;"
                // becomes "".
                txtPosID.Text = GridView1.Rows[GridView1.SelectedIndex].Cells[1].Text;
                txtPosName.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[2].Text).Trim();
                
                txtAddress.Text = Server.HtmlDecode(GridView1.Rows[GridView1.SelectedIndex].Cells[5].Text).Trim();

                // Both lists are emptied before they are rebound for the selected row.
                txtPosCountry.Items.Clear();
                txtPosCity.Items.Clear();

                BLL.BllCommon.BindCountry(txtPosCountry);
                Common.CheckWhiteSpaceCharacter(GridView1, 3, txtPosCountry);

                // The city list is bound from the country's SelectedValue, so this has to come
                // after the country list is bound and column 3 is applied to it.
                BLL.BllCommon.BindCity(txtPosCity, txtPosCountry.SelectedValue);
                Common.CheckWhiteSpaceCharacter(GridView1, 4, txtPosCity);

                

                BLL.BllPOS.LoadGridData();

                txtPosID.Enabled = false;
                ViewState["FormMode"] = EditMode;
                btnAdd.Text = "Update";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "GridView1_OnSelectedIndexChanged" });
            }
        }

        /// <summary>
        /// Clears the form and returns it to Add mode with a new ID, a reloaded grid and a rebound
        /// country list.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            try
            {
                ClearForm();

                txtPosID.Text = BLL.BllCommon.GetMaxId("M_Pos", "[PK_POSID]");

                LoadGridData();

                txtPosID.Enabled = false;
                
                BLL.BllCommon.BindCountry(txtPosCountry);

                txtPosName.Focus();

                ViewState["FormMode"] = AddMode;
                btnAdd.Text = "Save";
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "btnCancel_Click" });
            }
            btnCancel.Enabled = true;
        }

        protected void GridView1_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                // Only the "Delete" command is handled. Its CommandArgument is the row's index
                // within the rows shown, and cell 1 of that row supplies the ID.
                if (e.CommandName != "Delete") return;
                if (Common.CheckUserRights("Pos", Common.Permission.CanDelete))
                {
                    // The value that DeletePos returns becomes the grid's new data source
                    // directly.
                    GridView1.DataSource = BLL.BllPOS.DeletePos(GridView1.Rows[Convert.ToInt16(e.CommandArgument)].Cells[1].Text);
                    GridView1.DataBind();
                }
                else
                {
                    Common.ShowMessage("You are not authorized to perform delete operation", Common.MessageType.Warning, this);
                }
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "GridView1_OnRowCommand" });
            }
        }

        protected void GridView1_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void GridView1_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                // LoadGridData resets the data source; the new page index is then set before the
                // final DataBind so that page is the one shown.
                LoadGridData();
                GridView1.PageIndex = e.NewPageIndex;
                GridView1.DataBind();
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "GridView1_OnPageIndexChanging" });
            }
        }

        protected void txtPosCountry_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebinds the city list for the newly chosen country value.
                BLL.BllCommon.BindCity(txtPosCity, txtPosCountry.SelectedValue);
            }
            catch (Exception ex)
            {
                BLL.BllCommon.LogException(new List<string>() { ex.Message, Session[SessionManager.UserID].ToString(), "POS", "txtPosCountry_OnSelectedIndexChanged" });
            }
        }
    }
}
