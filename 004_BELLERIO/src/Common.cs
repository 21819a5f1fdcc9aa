/*
 * Shared helpers for the web pages. They cover permission checks against the rights table stored
 * in session at login, client-side message pop-ups, the Save/Update form mode and password
 * hashing. They also convert text to numbers and dates. The rights helpers read the session entry
 * that the login page fills, so they work only after a successful login and inside a request. The
 * date helpers fail in different ways: some return DateTime.MinValue, one returns DateTime.Now for
 * empty text, and one returns a caller-supplied default.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Data;
using MDL;
using BLL;

namespace BELLERIO
{
    public class Common : System.Web.UI.Page
    {
        /// <summary>
        /// Values start at 1 and double as column indexes into a rights row, so CanView reads
        /// column 1 and CanPost reads column 5; reordering them changes which column is checked.
        /// </summary>
        public enum Permission
        {
            CanView = 1, CanAdd, CanEdit, CanDelete, CanPost
        }

        public enum UserCategory
        {
            /// <summary>
            /// Matches the CategoryID value that GetUserCategory returns.
            /// </summary>
            Administrator = 1,

        }

        public enum MessageType
        {
            /// <summary>
            /// The member name, not its number, is passed to the client script, so Error arrives as
            /// the text 'Error'.
            /// </summary>
            Success, Error, Info, Warning
        };
        public const string Save = "Record has been saved successfully!";
        public const string NotSave = "A problem has occurred while saving data!";
        public const string Update = "Record has been updated successfully!";
        public const string NotUpdate = "A problem has occurred while updating data!";
        public const string Delete = "Record has been deleted successfully!";
        public const string NotDelete = "Record cannot be deleted!";
        public const string CanView = "You are not authorized to View this form!";
        public const string Post = "Record has been posted successfully!";

        public const string btnSave = "Save";
        public const string btnUpdate = "Update";
        /// <summary>
        /// Static, so one value is shared by every page and user in the application rather than
        /// kept per session.
        /// </summary>
        public static string FormMode = "Save";

        /// <summary>
        /// Creates a throwaway Common page only to reach an instance Session, which resolves to the
        /// current request's session through the page context.
        /// </summary>
        public static bool CheckUserRights(string frmName, Permission permission)
        {
            Common user = new Common();
            return user.ReturnRights(frmName, permission);
        }

        public bool ReturnRights(string frmName, Permission permission)
        {

            // Requires the rights table saved at login; without that session entry the cast gives
            // null and reading Rows throws.
            var query = from DataRow rows in ((DataTable)Session[SessionManager.UserRights]).Rows
                        select rows;
            // Matches the form name after trimming padding from the stored name; no match gives
            // null, and more than one matching row makes SingleOrDefault throw.
            var rights = query.Where(x => x.Field<string>("Name").Trim() == frmName).SingleOrDefault();

            // Reads the permission flag by position, e.g. Permission.CanEdit (3) checks index 3,
            // the fourth column; a form with no row means no right.
            if (rights != null && (bool)rights[(int)permission] == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public static int GetUserCategory()
        {
            Common user = new Common();
            return user.ReturnCategory();
        }
        public int ReturnCategory()
        {
            // Takes CategoryID from the first rights row; an empty rights table makes Rows[0]
            // throw.
            return ((DataTable)Session[SessionManager.UserRights]).Rows[0].Field<int>("CategoryID");
        }

        public static void ShowMessage(string Message, MessageType type, Page thisPage)
        {
            // Queues a call to a client-side ShowMessage function. The text is escaped so it fits
            // inside a single-quoted JavaScript string. A new Guid key on every call stops several
            // messages in one postback from being dropped as duplicates.
            ScriptManager.RegisterStartupScript(thisPage, thisPage.GetType(), Guid.NewGuid().ToString(), "ShowMessage('" + HttpUtility.JavaScriptStringEncode(Message) + "','" + type + "');", true);
        }

        public static void CancelButton(Button btnButton)
        {
            // Puts the form back in save mode by resetting both the shared mode and the button
            // caption.
            FormMode = Common.btnSave;
            btnButton.Text = Common.btnSave;
        }

        public static string Encrypt(string password)
        {
            // Produces a SHA1 hash in hex, not reversible ciphertext, so stored values can be
            // compared but not turned back into the password.
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password, "SHA1");

        }
        internal static int ToInt(string value)
        {
            // Null or empty text gives 0; any other non-numeric text makes Convert.ToInt32 throw.
            if (!string.IsNullOrEmpty(value))
            {
                return Convert.ToInt32(value);
            }
            return 0;
        }

        internal static double ToDouble(string value)
        {
            double d = 0;
            // TryParse leaves d at 0 on failure, so bad text reads as 0; the current culture's
            // number format is used.
            double.TryParse(value, out d);
            return d;

        }

        /// <summary>
        /// For Display in a  GridView
        /// </summary>
        public static string ToStringDmy(DateTime input)
        {
            return input.ToString("dd/MM/yyyy");

        }

        /// <summary>
        /// For Saving in the DataBase
        /// </summary>
        public static DateTime ToDateDmy(string input)
        {
            try
            {
                System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
                // Exact day-first parse with the invariant culture, e.g. 05/03/2024 becomes 5
                // March 2024; any other shape returns MinValue.
                return DateTime.ParseExact(input, "dd/MM/yyyy", provider);
            }
            catch (Exception e)
            {
                return DateTime.MinValue;
            }

        }



        // convert dd/mm/yyyy to mm/dd/yyyy....system recognisable format for adding SPs for SQL
        public static string ToMDY(string input)
        {
            string[] _string = new string[3];
            string strSQLDate = "";
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    DateTime _timeCheck;

                    // This validity check uses the current culture, so which inputs get past it
                    // depends on the server's date settings.
                    if (DateTime.TryParse(input, out _timeCheck))
                    {
                        if (input.Contains("/"))
                        {
                            _string = input.Split('/');
                        }
                        else if (input.Contains("-"))
                        {
                            _string = input.Split('-');
                        }

                        // Swaps the first two parts, e.g. 05/03/2024 becomes 03/05/2024; input
                        // split on '-' is rejoined with '/'.
                        strSQLDate = _string[1] + "/" + _string[0] + "/" + _string[2];
                        return strSQLDate;
                    }
                    else
                        return DateTime.MinValue.ToShortDateString();
                }
                else
                    return DateTime.MinValue.ToShortDateString();
            }
            catch (Exception)
            {
                // Every failure path returns MinValue as text in the current culture's short date
                // pattern.
                return DateTime.MinValue.ToShortDateString();
            }


        }
        /// <summary>
        /// Converts a date given in dd/MM/yyyy format to DateTime
        /// </summary>
        public static DateTime ConvertFromDmy(string date)
        {
            try
            {

                System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
                // Same parse as ToDateDmy; null or mismatched text is caught and gives MinValue.
                return DateTime.ParseExact(date, "dd/MM/yyyy", provider);
            }
            catch (Exception e)
            {
                return DateTime.MinValue;
            }



        }

        /// <summary>
        /// Converts String to DateTime(dd/MM/yyyy) if string is not empty
        /// else return current Datetime
        /// </summary>
        public static DateTime ConvertStringToDate(string s)
        {
            try
            {
                // Only the exact empty string yields Now; null or unparseable text goes to
                // ConvertFromDmy, which returns MinValue instead of throwing.
                if (s == "")
                {
                    return DateTime.Now;
                }
                else
                {
                    return ConvertFromDmy(s);
                }
            }
            catch (Exception ex)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Gets the date given in string or returns defaultDate
        /// </summary>
        /// <param name="s">Date as text</param>
        /// <param name="defaultDate">Default date to be kept if date is not given</param>
        public static DateTime ConvertStandardDate(string s, DateTime defaultDate)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(s))
                {
                    return defaultDate;
                }
                else
                {
                    // Parses with the current culture's rules; text that cannot be parsed falls to
                    // the catch and returns defaultDate.
                    return Convert.ToDateTime(s);
                }
            }
            catch (Exception ex) { return defaultDate; }
        }

        /// <summary>
        /// Gets the date given in string
        /// </summary>
        /// <param name="s">Date as text</param>
        public static DateTime ConvertStandardDate(string s)
        {
            // Blank or unparseable text comes back as DateTime.MinValue.
            return ConvertStandardDate(s, DateTime.MinValue);
        }

        public static DataSet ShowReport(string SearchID, string Operation, string STPName)
        {
            // Passes the search id, operation and stored procedure name straight to the business
            // layer and returns its DataSet.
            return BllCommon.ShowReport(SearchID, Operation, STPName);


        }

        public static void CheckWhiteSpaceCharacter(GridView grd, int column, DropDownList list)
        {
            // GridView renders an empty cell as &nbsp;, so that text means no value and clears the
            // list selection.
            if (grd.Rows[grd.SelectedIndex].Cells[column].Text == "&nbsp;")
            {
                list.SelectedIndex = -1;
                return;
            }
            // Decodes entities the grid encoded so the text matches a list item; text with no
            // matching item makes FindByText return null and the next line throw.
            string value = System.Web.HttpUtility.HtmlDecode(grd.Rows[grd.SelectedIndex].Cells[column].Text);
            list.Items.FindByText(value).Selected = true;
        }
    }
}
