/*
 * Drives the chart-of-accounts pages of the web application through a logged-in WebClient, and
 * checks what they save against the BLL and, in one test, against direct SQL through Db. Every
 * name a test creates carries Tag, so rows of this run can be told apart from older ones. The
 * level chain named Chain is made through NewLevels and is not deleted afterwards. The level pages
 * share AddAndRename and the refused-save theory, while the account tests start from
 * CoaPageWithLevels, whose chained lists must be posted back in level order. Most account tests
 * delete the accounts they add, either through the page or through bllCOA.DeleteCOA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BLL;
using MDL;
using Xunit;

namespace BELLERIO.Tests
{
    // The chart of accounts over HTTP, as a user keeps it: the four levels, each under a parent picked
    // from the level above, and the posting accounts under their four levels; the level deletes through
    // their BLL calls.
    public class AccountsTests
    {
        /// <summary>
        /// Ticks modulo one billion gives a number of up to nine digits, so ticks ending in
        /// 0123456789 give "123456789". Because it is static, it stays fixed for every test of the
        /// class in one run. Chain then reads "123456789 B&amp;B", and the level names run from "L1
        /// 123456789 B&amp;B" to "L4 123456789 B&amp;B".
        /// </summary>
        private static readonly string Tag = (DateTime.Now.Ticks % 1000000000).ToString();
        private static readonly string Chain = Tag + " B&B";

        // Every test may use the level chain named Chain (made once; its names hold an "&").
        public AccountsTests()
        {
            // xUnit builds a new instance for each test, so this check runs before every test.
            // Only the level-1 name is looked up; when it is found, the whole chain is taken as
            // present.
            if (!BllCoaCategory.LoadGridData().AsEnumerable().Any(r => r["CategoryName"].ToString() == "L1 " + Chain)) NewLevels(Chain);
        }

        /// <summary>
        /// Turns the text shown in a list into the value to post: the pairs are matched on Value
        /// and the matching Key is returned. First throws when no option shows that text, which
        /// fails the test at this point.
        /// </summary>
        private static string Option(WebClient c, string list, string text) => c.Options(list).First(o => o.Value == text).Key;

        // A level-1 to level-4 chain made through the BLL; returns the four IDs.
        internal static string[] NewLevels(string name)
        {
            // Each ID comes from GetMaxId just before its save and is used as the new row's ID.
            // Each level after the first is saved with the previous level's ID as its parent, so
            // the four saves must run in this order. Indexes 0 to 3 hold levels 1 to 4.
            var ids = new[] { BllCommon.GetMaxId("M_CoaCategory", "CategoryID"), "", "", "" };
            Assert.True(BllCoaCategory.SaveUpdateCategory(ids[0], "L1 " + name, true));
            ids[1] = BllCommon.GetMaxId("m_coasubcategory", "SubCategoryID");
            Assert.True(BllCoaSubCategory.SaveUpdateCoaSubCategory(ids[1], "L2 " + name, ids[0], true));
            ids[2] = BllCommon.GetMaxId("m_ThirdLevelCOA", "ThirdLevelCOAID");
            Assert.True(BllThirdLevelCOA.SaveUpdateThirdLevelCOA(ids[2], "L3 " + name, ids[1], true));
            ids[3] = BllCommon.GetMaxId("M_FourthLevelCOA", "FourthLevelCOAID");
            Assert.True(BllFourthLevelCOA.SaveUpdateFourthLevelCOA(ids[3], "L4 " + name, ids[2], true));
            return ids;
        }

        // Adds a row on a level page (picking the parent by name when there is one), then renames it.
        private static void AddAndRename(string page, string grid, string nameBox, string parentList, string parent)
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/" + page + ".aspx");
            var changes = new Dictionary<string, string> { [nameBox] = page + " & " + Tag };
            // The parent is matched by its shown name, so it must already be listed on the page.
            // The level-1 page passes null and posts no parent.
            if (parentList != null) changes[parentList] = Option(c, parentList, parent);
            c.Click("btnAdd", changes);
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // RowOf gives the index of the row holding that text, or -1 when there is none, so a
            // missing row fails here on the index. Cell 1 holds the ID and cell 3 holds the
            // parent's name.
            var row = c.Rows(grid)[c.RowOf(grid, page + " & " + Tag)];
            if (parentList != null) Assert.Equal(parent, row[3]);

            // Selecting the row loads it into the form. The following btnAdd then updates that
            // row, as the "updated" message shows, and only the name is changed in the post.
            c.PostBack(grid, "Select$" + c.RowOf(grid, page + " & " + Tag));
            Assert.Equal(page + " & " + Tag, c.Value(nameBox));
            if (parentList != null) Assert.Equal(parent, c.Options(parentList).First(o => o.Key == c.Value(parentList)).Value);
            c.Click("btnAdd", new Dictionary<string, string> { [nameBox] = page + " R&D " + Tag });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // The renamed row must keep the ID of the added one, which shows the update changed
            // that row rather than adding another.
            Assert.Equal(row[1], c.Rows(grid)[c.RowOf(grid, page + " R&D " + Tag)][1]);
        }

        [Fact]
        public void FirstLevel_AddedThenRenamed_OnThePage() => AddAndRename("FirstLevelCOA", "grdCategory", "txtCategoryName", null, null);

        [Fact]
        public void SecondLevel_AddedUnderItsParentThenRenamed_OnThePage() =>
            AddAndRename("SecondLevelCOA", "grdSubCategory", "txtSubCategoryName", "txtCOACategory", "L1 " + Chain);

        [Fact]
        public void ThirdLevel_AddedUnderItsParentThenRenamed_OnThePage() =>
            AddAndRename("ThirdLevelCOA", "grdThirdLevelCOA", "txtThirdLevelCOAName", "txtSecondLevelCOA", "L2 " + Chain);

        [Fact]
        public void FourthLevel_AddedUnderItsParentThenRenamed_OnThePage() =>
            AddAndRename("FourthLevelCOA", "grdFourthLevelCOA", "txtFourthLeveCOAName", "txtCOACategory", "L3 " + Chain);

        [Theory]
        [InlineData("FirstLevelCOA", "grdCategory", "txtCategoryID", "txtCategoryName", null)]
        [InlineData("SecondLevelCOA", "grdSubCategory", "txtSubCategoryID", "txtSubCategoryName", "txtCOACategory")]
        [InlineData("ThirdLevelCOA", "grdThirdLevelCOA", "txtThirdLevelCOAID", "txtThirdLevelCOAName", "txtSecondLevelCOA")]
        [InlineData("FourthLevelCOA", "grdFourthLevelCOA", "txtFourthLeveCOAID", "txtFourthLeveCOAName", "txtCOACategory")]
        public void Level_SavedWithoutName_IsRefused(string page, string grid, string idBox, string nameBox, string parentList)
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/" + page + ".aspx");
            // This ID, read from the box before the save, is the one checked below: after the
            // refused save, no grid row may carry it.
            var id = c.Value(idBox);
            var changes = new Dictionary<string, string> { [nameBox] = "  " };
            // The name is two spaces. On pages with a parent list the last option is picked, so
            // the name is the only thing missing.
            if (parentList != null) changes[parentList] = c.Options(parentList).Last().Key;
            c.Click("btnAdd", changes);
            Assert.Equal("Error: A problem has occurred while saving data!", c.Messages);
            Assert.DoesNotContain(c.Rows(grid), r => r[1] == id);
        }

        [Fact]
        public void LevelDeletes_RemoveTheRow_AndReturnTheRest()
        {
            // This second chain is named with Tag plus "d", so deleting it leaves Chain's rows
            // alone. The deletes run from level 4 upward, so each row is deleted before the row it
            // names as its parent.
            var ids = NewLevels(Tag + "d");
            var fourth = BllFourthLevelCOA.DeleteFourthLevelCOA(ids[3]);
            var third = BllThirdLevelCOA.DeleteThirdLevelCOA(ids[2]);
            var second = BllCoaSubCategory.DeleteCoaSubCategory(ids[1]);
            var first = BllCoaCategory.DeleteCategory(ids[0]);

            // Each delete returns the level's table as it is left. The deleted ID must be gone,
            // and Chain's rows, found by the parent name each table shows, must still be there.
            Assert.Contains("L3 " + Chain, fourth.AsEnumerable().Select(r => r["Category"].ToString()));
            Assert.DoesNotContain(ids[3], fourth.AsEnumerable().Select(r => r["FourthLevelCOAID"].ToString()));
            Assert.Contains("L2 " + Chain, third.AsEnumerable().Select(r => r["SecondLevelCOA"].ToString()));
            Assert.DoesNotContain(ids[2], third.AsEnumerable().Select(r => r["ThirdLevelCOAID"].ToString()));
            Assert.Contains("L1 " + Chain, second.AsEnumerable().Select(r => r["Category"].ToString()));
            Assert.DoesNotContain(ids[1], second.AsEnumerable().Select(r => r["SubCategoryID"].ToString()));
            Assert.Contains("L1 " + Chain, first.AsEnumerable().Select(r => r["CategoryName"].ToString()));
            Assert.DoesNotContain(ids[0], first.AsEnumerable().Select(r => r["CategoryID"].ToString()));
        }

        // Opens the COA page and picks the four levels of the "b" chain through the chained lists.
        private static WebClient CoaPageWithLevels()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/COA.aspx");
            // Each postback names its own list as the event source and refills the next level's
            // list from the pick, so the next Option lookup only works after the previous
            // postback. Level 4 is not picked here; the tests post it together with btnAdd.
            c.PostBack("txtCoaCategory", "", new Dictionary<string, string> { ["txtCoaCategory"] = Option(c, "txtCoaCategory", "L1 " + Chain) });
            c.PostBack("txtCoaSubCategory", "", new Dictionary<string, string> { ["txtCoaSubCategory"] = Option(c, "txtCoaSubCategory", "L2 " + Chain) });
            c.PostBack("txtThirdLevelCOA", "", new Dictionary<string, string> { ["txtThirdLevelCOA"] = Option(c, "txtThirdLevelCOA", "L3 " + Chain) });
            return c;
        }

        [Fact]
        public void Account_AddedUnderFourLevels_OpeningEdited_ThenDeleted_OnThePage()
        {
            var c = CoaPageWithLevels();
            var code = "A&" + Tag;
            c.Click("btnAdd", new Dictionary<string, string>
            {
                ["txtCOAID"] = code, ["txtCOAName"] = "Cash & Bank " + Tag, ["txtFourthLevelCOA"] = Option(c, "txtFourthLevelCOA", "L4 " + Chain),
                ["txtCOAOpening"] = "1500", ["txtCreditDebit"] = "Debit"
            });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // Skip(1) drops the row's first cell. The opening of 1500 must come back shown as
            // "1500.00", and the third, tenth and eleventh cells must be empty.
            Assert.Equal(new[] { code, "Cash & Bank " + Tag, "", "L1 " + Chain, "L2 " + Chain, "L3 " + Chain, "L4 " + Chain, "Debit", "1500.00", "", "" },
                c.Rows("GridView1")[c.RowOf("GridView1", code)].Skip(1));

            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", code));
            Assert.Equal("Cash & Bank " + Tag, c.Value("txtCOAName"));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAOpening"] = "2500.5", ["txtCreditDebit"] = "Credit" });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            var row = bllCOA.LoadCOA().Tables[0].AsEnumerable().Single(r => r["PK_COAID"].ToString() == code);
            // Assert.Equal compares the arrays element by element with Equals. Decimal equality
            // ignores scale, so the stored 2500.5 matches 2500.50m. Remarks must be an empty
            // string, not DBNull.
            Assert.Equal(new object[] { "Cash & Bank " + Tag, "L4 " + Chain, "Credit", 2500.50m, "" },
                new[] { row["COAName"], row["FourthLevelCOAName"], row["CreditDebit"], row["COAOpening"], row["Remarks"] });

            // A user without the delete right is refused; the administrator deletes.
            var clerk = WebClient.LoggedIn(AdministrationTests.UserWithoutDelete(new[] { "COA" }), "pw");
            clerk.Get("/Accounts/COA.aspx");
            clerk.PostBack("GridView1", "Delete$" + clerk.RowOf("GridView1", code));
            Assert.Equal("Warning: You are not authorized to perform delete operation", clerk.Messages);
            Assert.NotEqual(-1, clerk.RowOf("GridView1", code));
            c.PostBack("GridView1", "Delete$" + c.RowOf("GridView1", code));
            Assert.Equal(-1, c.RowOf("GridView1", code));
            Assert.DoesNotContain(code, bllCOA.LoadCOA().Tables[0].AsEnumerable().Select(r => r["PK_COAID"].ToString()));

            // A first level changed after the lower ones were picked leaves no lower level of the old branch; the
            // grid's last row (codes "ZZ" sort last; one an earlier failed run left is cleared, as tags wrap) deletes
            // with the page staying up.
            Db.Execute("DELETE FROM M_COA WHERE PK_COAID LIKE @p0", "ZZ%");
            var other = NewLevels(Tag + " other");
            c = CoaPageWithLevels();
            // The level-1 list is posted with the other chain's level-1 ID as its value, and no
            // lower level is picked after it. The account saved next must therefore hold 0 for its
            // three lower levels.
            c.PostBack("txtCoaCategory", "", new Dictionary<string, string> { ["txtCoaCategory"] = other[0] });
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAID"] = "ZZ" + Tag, ["txtCOAName"] = "Moved " + Tag });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // CONCAT_WS joins the values with "|". For Tag 123456789 the expected text is "L1
            // 123456789 other|0|0|0", which is the level-1 name followed by three zero IDs.
            Assert.Equal("L1 " + Tag + " other|0|0|0", Db.Scalar("SELECT CONCAT_WS('|', c.CategoryName, a.SubCategory, a.ThirdLevelCOAID, a.FourthLevelCOAID) FROM M_COA a JOIN M_CoaCategory c ON c.CategoryID = a.Category WHERE a.PK_COAID = @p0", "ZZ" + Tag));

            // Pager links carry "Page$n". The last match is taken as the last page number, and
            // null means the grid fits on one page.
            var last = Regex.Matches(c.Html, @"Page\$(\d+)").Cast<Match>().Select(m => m.Groups[1].Value).LastOrDefault();
            if (last != null) c.PostBack("GridView1", "Page$" + last);   // the grid's last page, when it has more than one
            var rows = c.Rows("GridView1").Count;
            // The ZZ code sorts last, so it must be the last row of that page. It is then deleted
            // by its index, and the row count must drop by one.
            Assert.Equal(rows - 1, c.RowOf("GridView1", "ZZ" + Tag));
            c.PostBack("GridView1", "Delete$" + (rows - 1));
            Assert.Equal(-1, c.RowOf("GridView1", "ZZ" + Tag));
            Assert.Contains("txtCOAID", c.Html);                     // the page, not an error
            Assert.Equal(rows - 1, c.Rows("GridView1").Count);
            Assert.DoesNotContain("ZZ" + Tag, bllCOA.LoadCOA().Tables[0].AsEnumerable().Select(r => r["PK_COAID"].ToString()));
        }

        // The grid shows 20 accounts a page in code order: codes starting "0" come first, and are deleted after.
        [Fact]
        public void Account_WithNoSideAndNoRemarks_IsUpdated()
        {
            // Saved through the BLL with an empty side and no levels, so the page must update an
            // account whose side and level fields are blank.
            Assert.True(bllCOA.SaveCOA(new mdlCOA { PK_COAID = "0N" + Tag, COAName = "No side " + Tag, CreditDebit = "", AddUser = "admin", Operation = "Add" }, true));
            var c = CoaPageWithLevels();
            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", "0N" + Tag));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAName"] = "Renamed " + Tag });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            var row = bllCOA.LoadCOA().Tables[0].AsEnumerable().Single(r => r["PK_COAID"].ToString() == "0N" + Tag);
            // After the page update, the side reads back as one space, and Remarks and
            // CategoryName read back as empty. All values are compared as strings.
            Assert.Equal(new[] { "Renamed " + Tag, " ", "", "" }, new[] { row["COAName"], row["CreditDebit"], row["Remarks"], row["CategoryName"] }.Select(v => v.ToString()));
            bllCOA.DeleteCOA("0N" + Tag);
        }

        [Fact]
        public void Account_WithACodeAlreadyUsed_IsRefused()
        {
            var c = CoaPageWithLevels();
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAID"] = "0D" + Tag, ["txtCOAName"] = "First " + Tag });
            // The same code is added twice. The second add must be refused, and the first row's
            // name in cell 2 must stay unchanged.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAID"] = "0D" + Tag, ["txtCOAName"] = "Second " + Tag });
            Assert.Equal("Error: A problem has occurred while saving data!", c.Messages);
            Assert.Equal("First " + Tag, c.Rows("GridView1")[c.RowOf("GridView1", "0D" + Tag)][2]);
            bllCOA.DeleteCOA("0D" + Tag);
        }

        [Fact]
        public void Account_AddedAfterAnEditIsCancelled_TakesItsTypedCode()
        {
            var c = CoaPageWithLevels();
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAID"] = "0E" + Tag, ["txtCOAName"] = "Edited " + Tag });
            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", "0E" + Tag));
            // The regex takes the txtCOAID input tag. It must be disabled while a row is selected
            // and enabled again after btnCancel. The next add must then create a row with the
            // typed code 0F, not update 0E.
            Assert.Contains("disabled", Regex.Match(c.Html, "<input[^>]*txtCOAID[^>]*>").Value);
            c.Click("btnCancel");
            Assert.DoesNotContain("disabled", Regex.Match(c.Html, "<input[^>]*txtCOAID[^>]*>").Value);
            c.Click("btnAdd", new Dictionary<string, string> { ["txtCOAID"] = "0F" + Tag, ["txtCOAName"] = "After cancel " + Tag });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.NotEqual(-1, c.RowOf("GridView1", "0F" + Tag));
            bllCOA.DeleteCOA("0E" + Tag);
            bllCOA.DeleteCOA("0F" + Tag);
        }

        [Fact]
        public void LevelAndCodeLookups_ListLevelsAndTheirRows()
        {
            Assert.True(bllCOA.SaveCOA(new mdlCOA { PK_COAID = "L" + Tag, COAName = "Lookup " + Tag, CreditDebit = " ", AddUser = "admin", Operation = "Add" }, true));
            // With an empty argument, COACODE lists account codes in its ID column. With "1" or
            // "4" it lists the level-1 or level-4 names in its Name column.
            Assert.Contains("L" + Tag, BllCommon.COACODE("").AsEnumerable().Select(r => r["ID"].ToString()));
            Assert.Contains("L1 " + Chain, BllCommon.COACODE("1").AsEnumerable().Select(r => r["Name"].ToString()));
            Assert.Contains("L4 " + Chain, BllCommon.COACODE("4").AsEnumerable().Select(r => r["Name"].ToString()));
        }

        [Theory]
        [InlineData("CashCollection", "Cash Collection")]
        [InlineData("CashSummary", "Cash Summary")]
        public void CashPage_Opens(string page, string title)
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/" + page + ".aspx");
            // Only the page title inside an h2 tag is checked, and its exact text, including the
            // space, must match.
            Assert.Contains("<h2>" + title + "</h2>", c.Html);
        }
    }
}
