/*
 * Drives the Administration pages through a logged-in WebClient and checks each outcome twice:
 * once in the returned HTML or messages, and once straight through the BLL. The helpers find a
 * grid row by an exact cell text, then post back that row's command or link button. Fixture
 * records such as countries, designations and users are made through the BLL with names that carry
 * a tick-based suffix, so each test works on rows of its own. Rights for a restricted user are
 * written with SaveUserRights before that user logs in; the delete and view-right tests depend on
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BLL;
using DAL;
using MDL;
using Xunit;

namespace BELLERIO.Tests
{
    // The Administration jobs, done over HTTP as the administrator (and as a user the tests create).
    public class AdministrationTests
    {
        /// <summary>
        /// Keeps the last ten decimal digits of the current tick count. For example, ticks ending
        /// in 1234567890123 give prefix + "4567890123", so names made at different ticks differ
        /// from one another and from earlier runs.
        /// </summary>
        static string Unique(string prefix) => prefix + (DateTime.Now.Ticks % 10000000000L);

        // The HTML of the grid row that has a cell with exactly this text.
        static string Row(WebClient c, string cellText)
        {
            // Takes every <tr> body in the page, then returns the first one that has a <td> whose
            // whole content, apart from surrounding whitespace, equals cellText. "Cat5" therefore
            // does not match a cell holding "Cat5R". Regex.Escape makes dots and other signs in
            // the text count literally. It returns null when no row matches, and the tests use
            // that to prove a delete.
            return Regex.Matches(c.Html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Groups[1].Value)
                .FirstOrDefault(r => Regex.IsMatch(r, "<td[^>]*>\\s*" + Regex.Escape(cellText) + "\\s*</td>"));
        }

        // Posts back a grid command link (Select$n, Delete$n) of the row that shows this text.
        static void RowCommand(WebClient c, string cellText, string command)
        {
            var row = Row(c, cellText);
            Assert.NotNull(row);
            // ASP.NET writes the quotes of a grid link as &#39; inside __doPostBack. Group 1 holds
            // the event target, the grid's name, and group 2 the argument, such as Select$3. The
            // command is put into the pattern unescaped, so only plain words like Select or Delete
            // should be passed.
            var m = Regex.Match(row, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;(" + command + "\\$\\d+)&#39;\\)");
            Assert.True(m.Success, command + " link in row " + cellText);
            c.PostBack(m.Groups[1].Value, m.Groups[2].Value);
        }

        // Posts back a link button of the row that shows this text (its __doPostBack target ends with linkId).
        static void RowLink(WebClient c, string cellText, string linkId)
        {
            var row = Row(c, cellText);
            Assert.NotNull(row);
            // The link button's own unique name, ending in $linkId, is the event target. The
            // postback therefore carries no argument.
            c.PostBack(Regex.Match(row, "__doPostBack\\(&#39;([^&]+\\$" + linkId + ")&#39;").Groups[1].Value);
        }

        // A check the browser makes before it posts the form (the page's own code has none): the field's validator in the page's script.
        static void Checks(WebClient c, string validator, string field, string message)
        {
            // Client IDs of controls on content pages carry this prefix from the master page's
            // placeholder. The validator script assigns controltovalidate and errormessage as
            // properties, and these two assertions match those assignments word for word.
            const string p = "ctl00_ContentPlaceHolder1_";
            Assert.Contains(p + validator + ".controltovalidate = \"" + p + field + "\"", c.Html);
            Assert.Contains(p + validator + ".errormessage = \"" + message + "\"", c.Html);
        }

        static string NewDesignation(string categoryId)
        {
            // GetMaxId gives the next free ID, which is 1 on an empty table and otherwise max + 1,
            // before the save. The same string is returned so that callers can find or choose the
            // designation by ID.
            var id = BllCommon.GetMaxId("M_Designations", "[DesignationID]");
            Assert.True(BllUserDesignation.SaveUpdateDesignation(id, Unique("Des"), "1", categoryId, true));
            return id;
        }

        static string NewCountry()
        {
            var id = BllCommon.GetMaxId("Country", "CountryId");
            Assert.True(BllCountry.SaveUpdateCountry(id, Unique("Land"), true));
            return id;
        }

        /// <summary>
        /// Each call creates a new country and a new designation of category "1", so the user's
        /// lookups are fresh. The password is stored as the SHA1 hex, and the plain text is what
        /// WebClient.LoggedIn later sends. The tests take the user name as the handle for the user.
        /// </summary>
        internal static string NewUser(string password, string email = "e@x", string mobile = "1", int category = 1)
        {
            var name = Unique("usr");
            Assert.True(BllUser.AddUser(new mdlUser { Username = name, Password = Sha1(password), FirstName = "F", LastName = "L",
                Email = email, Mobile = mobile, Country = NewCountry(), UserCategoryID = category, DesignationID = int.Parse(NewDesignation("1")), AddUser = "test" }, true));
            return name;
        }

        // Common.Encrypt's hash: upper-case hex SHA1 of the UTF-8 bytes.
        static string Sha1(string text) => string.Concat(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));

        /// <summary>
        /// Table 1 of LoadUserDetails is the user listing, matched on its "User Name" column. A
        /// null result means the user does not exist, which is how the tests check refused saves
        /// and deletes.
        /// </summary>
        static DataRow UserRow(string name) => BllUser.LoadUserDetails().Tables[1].Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["User Name"] == name);

        // A new user (password "pw", of this category) who may view and edit on these forms, add where canAdd, but delete nowhere.
        internal static string UserWithoutDelete(string[] forms, bool canAdd = true, int category = 1)
        {
            // Creates the user first, so that the rights table can be loaded under the new "User
            // ID". That table has one row per form, keyed by "Name".
            var name = NewUser("pw", category: category);
            var userId = UserRow(name)["User ID"].ToString();
            var rights = BllUser.LoadUserRightsData(userId).Tables[1];
            foreach (DataRow r in rights.Rows)
            {
                // CanView and CanEdit are both set from the same list. CanDelete is never written,
                // so it is saved as it was loaded.
                r["CanView"] = r["CanEdit"] = forms.Contains((string)r["Name"]);
                r["CanAdd"] = canAdd && forms.Contains((string)r["Name"]);
            }
            // SaveUserRights writes the whole edited table in one call, with "admin" as the acting
            // user.
            Assert.True(BllUser.SaveUserRights(rights, userId, "admin"));
            return name;
        }

        [Fact]
        public void AddCountry_AddThenRename_NameRequired()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Administration/AddCountry.aspx");
            Checks(c, "rfvCountryName", "txtCountryName", "Enter the country name");
            // The page shows the next ID before saving. It is kept so that the later update can be
            // checked against that exact row.
            var id = c.Value("txtCountryID");
            var name = Unique("Land");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCountryName"] = name });
            Assert.Contains("Record has been saved successfully!", c.Messages);
            // Selecting the row loads it into the form. The same btnAdd then updates instead of
            // inserting, which the "updated" message confirms.
            RowCommand(c, name, "Select");
            Assert.Equal(name, c.Value("txtCountryName"));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCountryName"] = name + "R" });
            Assert.Contains("Record has been updated successfully!", c.Messages);
            var rows = BllCountry.LoadGridData().Rows.Cast<DataRow>();
            Assert.Equal(name + "R", rows.Single(r => r["Country ID"].ToString() == id)["Country Name"]);
        }

        [Fact]
        public void City_SaveUpdateListDelete()
        {
            var country = NewCountry();
            // Next city ID, computed as max + 1 from the grid. DefaultIfEmpty(0) makes it 1 when
            // there are no cities.
            var id = (BllCity.LoadGridData().Tables[0].Rows.Cast<DataRow>().Select(r => (int)r["City ID"]).DefaultIfEmpty(0).Max() + 1).ToString();
            var name = Unique("Town");
            Assert.True(BllCity.SaveUpdateCity(id, name, country, true));
            // The same ID saved again with the insert flag set must be refused, because a
            // duplicate ID is not inserted.
            Assert.False(BllCity.SaveUpdateCity(id, name, country, true));
            // A false flag makes this an update of the existing ID, here renaming the city.
            Assert.True(BllCity.SaveUpdateCity(id, name + "R", country, false));
            var ds = BllCity.LoadGridData();
            var row = ds.Tables[0].Rows.Cast<DataRow>().Single(r => r["City ID"].ToString() == id);
            Assert.Equal(name + "R", row["City Name"]);
            // Tables[1] of the grid data is the country lookup. The grid's Country column must
            // show the country's name, not its ID.
            Assert.Equal(ds.Tables[1].Rows.Cast<DataRow>().Single(r => r["ID"].ToString() == country)["Name"], row["Country"]);
            // The country was just created, so the renamed city is its only city and sits in
            // Rows[0].
            Assert.Equal(name + "R", DalCommon.BindCity(country).Rows[0]["CityName"]);
            // DeleteCity returns the remaining grid rows, which must no longer include this ID.
            Assert.DoesNotContain(BllCity.DeleteCity(id).Rows.Cast<DataRow>(), r => r["City ID"].ToString() == id);
        }

        [Fact]
        public void UserCategory_AddRenameDelete_NameRequired()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Administration/UserCategory.aspx");
            Checks(c, "rfvCategoryName", "txtCategoryName", "Enter the category name");
            var name = Unique("Cat");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCategoryName"] = name });
            Assert.Contains("Record has been saved successfully!", c.Messages);
            RowCommand(c, name, "Select");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCategoryName"] = name + "R" });
            Assert.Contains("Record has been updated successfully!", c.Messages);
            Assert.NotNull(Row(c, name + "R"));
            RowCommand(c, name + "R", "Delete");
            Assert.Null(Row(c, name + "R"));
            // Categories are listed by BllUser.LoadGridData under "Category Name", so the database
            // is checked there after the page delete.
            Assert.DoesNotContain(BllUser.LoadGridData().Rows.Cast<DataRow>(), r => (string)r["Category Name"] == name + "R");
        }

        [Fact]
        public void UserDesignation_AddEditCancelDelete_NameRequired()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Administration/UserDesignation.aspx");
            Checks(c, "rfvDesignationName", "txtDesignationName", "Enter the designation name");
            // The ID shown before the first save belongs to the name saved first. That is the row
            // selected and renamed below.
            var id = c.Value("txtDesignationID");
            var name = Unique("Des");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtDesignationName"] = name, ["txtDepartment"] = "1", ["txtTierID"] = "2" });
            Assert.Contains("Record has been saved successfully!", c.Messages);
            // A second designation, so that the grid still has a row to show after the delete.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtDesignationName"] = name + "K", ["txtDepartment"] = "1", ["txtTierID"] = "2" });
            RowCommand(c, name, "Select");
            Assert.Equal("2", c.Value("txtTierID"));
            Assert.Equal("1", c.Value("txtDepartment"));
            // Department is not sent here. The test expects the value the Select loaded to be
            // kept, and only the name and tier to change.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtDesignationName"] = name + "R", ["txtTierID"] = "3" });
            Assert.Contains("Record has been updated successfully!", c.Messages);
            var row = BllUserDesignation.LoadGridData().Tables[0].Rows.Cast<DataRow>().Single(r => r["Designation ID"].ToString() == id);
            Assert.Equal(name + "R", row["Designation Name"]);
            // The grid's "User Tier" comes back as the integer 3, not as text.
            Assert.Equal(3, row["User Tier"]);
            // Cancel leaves edit mode and shows the grid again, with its "User Tier" heading.
            c.Click("btnCancel");
            Assert.Contains("<th scope=\"col\">User Tier</th>", c.Html);
            Assert.NotNull(Row(c, name + "R"));
            RowCommand(c, name + "R", "Delete");
            Assert.Null(Row(c, name + "R"));
            // Only the selected designation is removed, and its sibling remains.
            Assert.NotNull(Row(c, name + "K"));
            Assert.DoesNotContain(BllUserDesignation.LoadGridData().Tables[0].Rows.Cast<DataRow>(), r => r["Designation ID"].ToString() == id);
        }

        [Fact]
        public void Dalreza_DeletesALogEntry()
        {
            // The unique message is the text used to find the logged row on the page.
            var message = Unique("Logged ");
            BllCommon.LogException(new[] { message, "admin", "AdministrationTests", "Dalreza" });
            var c = WebClient.LoggedIn();
            c.Get("/Administration/Dalreza.aspx");
            // The third value passed to LogException shows up as its own cell in the row of this
            // message.
            Assert.Contains("<td>AdministrationTests</td>", Row(c, message));
            RowLink(c, message, "btnDelete");
            Assert.Null(Row(c, message));
            Assert.DoesNotContain(BllDalreza.LoadException().Rows.Cast<DataRow>(), r => r["ErrorMessage"].ToString() == message);
        }

        [Fact]
        public void ModulesList_Opens()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Administration/ModulesList.aspx");
            // An unchanged path shows the administrator was not redirected away from the page.
            Assert.EndsWith("/Administration/ModulesList.aspx", c.Url.AbsolutePath);
            Assert.Contains("<h2>Modules</h2>", c.Html);
        }

        [Fact]
        public void AddUser_CreateAfterCancel_ThenLogIn()
        {
            var country = NewCountry();
            var designation = NewDesignation("1");
            var c = WebClient.LoggedIn();
            c.Get("/Administration/AddUser.aspx");
            // With an existing user selected, the password field is not rendered, so Value gives
            // null. Cancel brings it back for a new user.
            RowCommand(c, "admin", "Select");
            Assert.Null(c.Value("txtPassword"));
            c.Click("btnCancel");
            Assert.NotNull(c.Value("txtPassword"));
            var name = Unique("usr");
            // Choosing category "1" posts back and refills the designation list. The designation
            // made above for category "1" must be among the options.
            c.PostBack("txtUserCategory", "", new Dictionary<string, string> { ["txtUserCategory"] = "1" });
            Assert.Contains(c.Options("txtDesignation"), o => o.Key == designation);
            var form = new Dictionary<string, string> { ["txtUsername"] = name, ["txtPassword"] = "Pw-1", ["txtConfirmPassword"] = "Pw-1",
                ["txtFirstName"] = "Ann", ["txtLastName"] = "Lee", ["txtEmail"] = "ann@x", ["txtMobile"] = "555", ["txtCountry"] = country,
                ["txtDesignation"] = "" };
            c.Click("btnAdd", form);                     // no designation chosen: not saved
            Assert.Null(UserRow(name));
            form["txtDesignation"] = designation;
            c.Click("btnAdd", form);
            Assert.Contains("Record has been saved successfully!", c.Messages);
            // The new user appears in the page grid and not only in the database.
            Assert.NotNull(Row(c, name));
            // The listing holds a string in "Designation" for the new user, not a database null.
            Assert.IsType<string>(UserRow(name)["Designation"]);
            // Logging in with the password typed on the page reaching Default.aspx proves the
            // stored hash matches the login's.
            var user = WebClient.LoggedIn(name, "Pw-1");
            Assert.EndsWith("/Default.aspx", user.Url.AbsolutePath);
        }

        [Fact]
        public void AddUser_ChecksTheNameAndThatBothPasswordsMatch()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Administration/AddUser.aspx");
            // These are client-side validator scripts only. The server code of the page is not
            // exercised by these asserts.
            Checks(c, "rfvUsername", "txtUsername", "Enter the user name");
            Checks(c, "cvConfirmPassword", "txtConfirmPassword", "The passwords do not match");
            // The compare validator compares the confirm box against the password box.
            Assert.Contains("ctl00_ContentPlaceHolder1_cvConfirmPassword.controltocompare = \"ctl00_ContentPlaceHolder1_txtPassword\"", c.Html);
        }

        [Fact]
        public void AddUser_EditThenDelete()
        {
            // The e-mail has an apostrophe and an ampersand and the mobile is empty. The update
            // must carry such values through unchanged, as checked below.
            var name = NewUser("pw", "o'neil & co@x", "");
            var before = UserRow(name);
            var c = WebClient.LoggedIn();
            c.Get("/Administration/AddUser.aspx");
            RowCommand(c, name, "Select");
            Assert.Equal("F", c.Value("txtFirstName"));
            // Only the first name is sent, and the other fields are expected to keep the values
            // the Select loaded.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtFirstName"] = "Changed" });
            Assert.Contains("Record has been updated successfully!", c.Messages);
            var after = UserRow(name);
            Assert.Equal("Changed", after["First Name"]);
            Assert.Equal(new[] { before["Last Name"], before["Email"], before["Mobile"], before["Designation"], before["Country"] },
                new[] { after["Last Name"], after["Email"], after["Mobile"], after["Designation"], after["Country"] });
            RowCommand(c, name, "Delete");
            Assert.Null(Row(c, name));
            Assert.Null(UserRow(name));
        }

        [Fact]
        public void Delete_WithoutTheDeleteRight_KeepsTheRow()
        {
            // The user may view, edit and add on all three pages, so each page opens and lists its
            // rows. Only the delete is refused.
            var user = UserWithoutDelete(new[] { "AddUser", "UserCategory", "UserDesignation" });
            var category = Unique("Cat");
            // The category is made through the BLL under the next free CategoryID.
            Assert.True(BllUser.AddUserCategory(BllCommon.GetMaxId("M_UserCategory", "[CategoryID]"), category, true));
            var id = NewDesignation("1");
            var designation = BllUserDesignation.LoadGridData().Tables[0].Rows.Cast<DataRow>().Single(r => r["Designation ID"].ToString() == id)["Designation Name"].ToString();
            var c = WebClient.LoggedIn(user, "pw");

            // The user deletes their own row on AddUser, and a fresh category and designation on
            // the other pages.
            foreach (var (page, name) in new[] { ("AddUser", user), ("UserCategory", category), ("UserDesignation", designation) })
            {
                c.Get("/Administration/" + page + ".aspx");
                RowCommand(c, name, "Delete");
                // The whole message must be exactly the warning, with no success text.
                Assert.Equal("Warning: You are not authorized to perform delete operation", c.Messages);
                Assert.NotNull(Row(c, name));
            }
            // The database check confirms nothing was removed behind the unchanged grid.
            Assert.NotNull(UserRow(user));
            Assert.Contains(BllUser.LoadGridData().Rows.Cast<DataRow>(), r => (string)r["Category Name"] == category);
            Assert.Contains(BllUserDesignation.LoadGridData().Tables[0].Rows.Cast<DataRow>(), r => r["Designation ID"].ToString() == id);
        }

        [Fact]
        public void UserSecurity_ViewRightDecidesWhetherAFormOpens()
        {
            // A fresh user, whose rights on every form start without view, as the final assertion
            // relies on.
            var name = NewUser("pw");
            var userId = UserRow(name)["User ID"].ToString();
            var admin = WebClient.LoggedIn();

            void Save(bool view)
            {
                // Reloads the page each time, picks the user by posting back the user list, and
                // opens the AddCountry rights row for editing.
                admin.Get("/Administration/UserSecurity.aspx");
                admin.PostBack("txtUser", "", new Dictionary<string, string> { ["txtUser"] = userId });
                RowLink(admin, "AddCountry", "lnkEdit");
                var row = Row(admin, "AddCountry");
                // Takes the first checkbox in the edited row, with name before or after type, and
                // treats it as the view box.
                var viewBox = Regex.Match(row, "<input[^>]*name=\"([^\"]+)\"[^>]*type=\"checkbox\"|<input[^>]*type=\"checkbox\"[^>]*name=\"([^\"]+)\"");
                var box = viewBox.Groups[1].Success ? viewBox.Groups[1].Value : viewBox.Groups[2].Value;
                var update = Regex.Match(row, "__doPostBack\\(&#39;([^&]+\\$lnkUpdate)&#39;").Groups[1].Value;
                // Sending null for the box leaves it unchecked. The row's update link then posts
                // the changed flag.
                admin.PostBack(update, "", new Dictionary<string, string> { [box] = view ? "on" : null });
                // The row update alone is not enough, and btnAdd must follow to write the rights.
                admin.Click("btnAdd");
                Assert.Contains("Record has been saved successfully!", admin.Messages);
            }

            // Grant, revoke and grant again, so the result follows the saved right each time
            // rather than a first state.
            Save(true);
            Assert.Equal("in menu, opens /Administration/AddCountry.aspx", OpenAs(name, "/Administration/AddCountry.aspx"));
            Save(false);
            // Without the view right, the link leaves the menu and the page leads to
            // NotFound.aspx.
            Assert.Equal("opens /NotFound.aspx", OpenAs(name, "/Administration/AddCountry.aspx"));
            Save(true);
            Assert.Equal("in menu, opens /Administration/AddCountry.aspx", OpenAs(name, "/Administration/AddCountry.aspx"));
            // Only the AddCountry row was edited, so every other form must still lack the view
            // right.
            Assert.All(BllUser.LoadUserRightsData(userId).Tables[1].Rows.Cast<DataRow>().Where(r => (string)r["Name"] != "AddCountry"),
                r => Assert.False((bool)r["CanView"]));
        }

        // Logs in as the user: whether their menu links to the page, and where opening it leads.
        static string OpenAs(string user, string path)
        {
            var c = WebClient.LoggedIn(user, "pw");
            // Checks the page shown right after login for a link with exactly this href.
            var inMenu = c.Html.Contains("href=\"" + path + "\"");
            c.Get(path);
            // For example, with the view right the result is "in menu, opens
            // /Administration/AddCountry.aspx".
            return (inMenu ? "in menu, " : "") + "opens " + c.Url.AbsolutePath;
        }

        [Fact]
        public void UserSecurity_SaveWithoutAUserChangesNothing()
        {
            var admin = WebClient.LoggedIn();
            admin.Get("/Administration/UserSecurity.aspx");
            // Saving before any user is picked must fail with the error message.
            admin.Click("btnAdd");
            Assert.Contains("A problem has occurred while saving data!", admin.Messages);
            // The failed save must not have touched the administrator's own rights. Admin keeps
            // the view right on UserSecurity itself.
            Assert.Contains(BllUser.LoadRights("admin").Rows.Cast<DataRow>(), r => (string)r["Name"] == "UserSecurity" && (bool)r["CanView"]);
        }
    }
}
