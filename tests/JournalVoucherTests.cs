/*
 * Tests journal vouchers over HTTP: lines are added in the grid footer and the voucher is saved,
 * then found again by its number. Tests also edit vouchers line by line and step through them with
 * the first, previous, next and last links. The constructor creates two accounts, Cash and Bank,
 * coded JC and JB plus a per-run Tag, when Cash is not yet in the chart of accounts. Every voucher
 * debits one of these accounts and credits the other. Lines reads the grid back out of the
 * returned HTML, so tests compare exactly what the page shows, number formatting included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BLL;
using MDL;
using Xunit;

namespace BELLERIO.Tests
{
    // Journal vouchers over HTTP, as a user enters, finds, steps through and updates them.
    public class JournalVoucherTests
    {
        /// <summary>
        /// The remainder after division by 10^9 keeps the tag to at most nine digits while it still
        /// differs between runs.
        /// </summary>
        private static readonly string Tag = (DateTime.Now.Ticks % 1000000000).ToString();
        private static readonly string Cash = "JC" + Tag, Bank = "JB" + Tag;
        // A day with day and month both 12 or less, so that a swap would show.
        private static readonly string Day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).ToString("dd/MM/yyyy");

        public JournalVoucherTests()
        {
            // The constructor runs before every test, so the accounts are added only when Cash is
            // missing. Bank is created together with Cash and is not looked up on its own.
            if (!bllCOA.LoadCOA().Tables[0].AsEnumerable().Any(r => r["PK_COAID"].ToString() == Cash))
            {
                Assert.True(bllCOA.SaveCOA(new mdlCOA { PK_COAID = Cash, COAName = "Cash " + Tag, CreditDebit = " ", AddUser = "admin", Operation = "Add" }, true));
                Assert.True(bllCOA.SaveCOA(new mdlCOA { PK_COAID = Bank, COAName = "Bank " + Tag, CreditDebit = " ", AddUser = "admin", Operation = "Add" }, true));
            }
        }

        // The cells (code, account, debit, credit) of each line shown in the grid.
        private static List<string[]> Lines(WebClient c)
        {
            // Takes the inner HTML of the table whose id ends in grdJV. The match is non-greedy
            // and spans lines, so it stops at that table's first closing tag.
            var table = Regex.Match(c.Html, "<table[^>]*id=\"[^\"]*grdJV\"[^>]*>(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
            // Only rows that carry an edit or update button count as lines, which leaves out the
            // header and the footer. For each line, the first four cells lose their tags and are
            // HTML-decoded and trimmed, e.g. {Cash, "Cash " + Tag, "125.50", "0.00"}.
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Where(r => r.Value.Contains("btnEditRow") || r.Value.Contains("btnUpdateRow"))
                .Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>().Take(4)
                    .Select(td => WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray()).ToList();
        }

        // Adds a line from the grid's footer: picks the account (which fills its code), then the amounts.
        private static void AddLine(WebClient c, string code, string debit, string credit)
        {
            // Picking the account is a postback that fills txtCode. The amounts go only with the
            // insert click.
            c.PostBack("txtName", "", new Dictionary<string, string> { ["txtName"] = code });
            Assert.Equal(code, c.Value("txtCode"));
            c.Click("btnInsertRow", new Dictionary<string, string> { ["txtDebit"] = debit, ["txtCredit"] = credit });
        }

        private static WebClient Find(string id)
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/JournalVoucher.aspx");
            c.PostBack("lblFind");
            // After Find, the number is posted as a change of txtJVID, which loads that voucher.
            c.PostBack("txtJVID", "", new Dictionary<string, string> { ["txtJVID"] = id });
            return c;
        }

        // A two-line voucher entered and saved on the page; returns its number.
        private static string SaveVoucher(string narration, string amount)
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/JournalVoucher.aspx");
            // The number a new form shows is returned as the voucher's number. This holds as long
            // as no other voucher is saved in between.
            var id = c.Value("txtJVID");
            AddLine(c, Cash, amount, "");
            AddLine(c, Bank, "", amount);
            // Cash is debited and Bank credited with the same amount, so the voucher balances.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtJVDate"] = Day, ["txtJVType"] = "1", ["txtNarrataion"] = narration });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            return id;
        }

        /// <summary>
        /// An amount saved as 125.5 is shown back with two decimals, both in the total and on each
        /// line.
        /// </summary>
        [Fact]
        public void Voucher_SavedBalanced_IsFoundWithItsLinesAndDate()
        {
            var id = SaveVoucher("Saved " + Tag, "125.5");

            var c = Find(id);
            Assert.Equal(Day, c.Value("txtJVDate"));
            Assert.Equal("Saved " + Tag, c.Value("txtNarrataion"));
            Assert.Equal("1", c.Value("txtJVType"));
            Assert.Equal("125.50", c.Value("txtTotalDebit"));
            Assert.Equal(new[] { new[] { Cash, "Cash " + Tag, "125.50", "0.00" }, new[] { Bank, "Bank " + Tag, "0.00", "125.50" } }, Lines(c));
        }

        /// <summary>
        /// A debit of 100 against a credit of 90 is refused, and no voucher with this narration is
        /// stored under the previewed number.
        /// </summary>
        [Fact]
        public void Voucher_Unbalanced_IsRefused()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/JournalVoucher.aspx");
            var id = c.Value("txtJVID");
            AddLine(c, Cash, "100", "");
            AddLine(c, Bank, "", "90");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtJVDate"] = Day, ["txtJVType"] = "1", ["txtNarrataion"] = "Unbalanced " + Tag });
            Assert.Equal("Warning: Total Debit and Total Credit Values must be equal.", c.Messages);
            Assert.Equal(0, bllJournalVoucher.SearchJV(id).Tables[0].AsEnumerable().Count(r => r["Narration"].ToString() == "Unbalanced " + Tag));
        }

        /// <summary>
        /// An empty date stops the save with the date message, even though the lines balance.
        /// </summary>
        [Fact]
        public void Voucher_WithoutDate_GetsAMessage()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/JournalVoucher.aspx");
            AddLine(c, Cash, "10", "");
            AddLine(c, Bank, "", "10");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtJVDate"] = "", ["txtJVType"] = "1" });
            Assert.Equal("Error: Please enter a valid Doc Date.", c.Messages);
        }

        // Opens one line for editing through the line grid's edit image button.
        private static void EditLine(WebClient c, int line)
        {
            // Picks the line-th edit image button, counted from 0, by its name. The click of an
            // image button arrives as its name with .x and .y coordinates, which the postback
            // imitates.
            var edit = Regex.Matches(c.Html, "name=\"([^\"]*btnEditRow)\"").Cast<Match>().ElementAt(line).Groups[1].Value;
            c.PostBack("", "", new Dictionary<string, string> { [edit + ".x"] = "4", [edit + ".y"] = "4" });
        }

        // Edits one line's amounts: the edit image button, then the row's Update.
        private static void ChangeLine(WebClient c, int line, string debit, string credit)
        {
            EditLine(c, line);
            c.Click("btnUpdateRow", new Dictionary<string, string> { ["txtDebit"] = debit, ["txtCredit"] = credit });
        }

        /// <summary>
        /// Cancelling an edited line keeps the lines in order. Changed amounts show without
        /// decimals until the voucher is saved and with two decimals once it is loaded again.
        /// </summary>
        [Fact]
        public void Voucher_LoadedLineAmountsChanged_AndUpdated()
        {
            var id = SaveVoucher("Changed " + Tag, "40");
            var c = Find(id);
            c.PostBack("lblEdit");
            EditLine(c, 0);
            c.Click("btnCancelRow");
            Assert.Equal(new[] { Cash, Bank }, Lines(c).Select(l => l[0]));
            ChangeLine(c, 0, "75", "0");
            ChangeLine(c, 1, "0", "75");
            Assert.Equal(new[] { new[] { Cash, "Cash " + Tag, "75", "0" }, new[] { Bank, "Bank " + Tag, "0", "75" } }, Lines(c));
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);

            c = Find(id);
            Assert.Equal("75.00", c.Value("txtTotalCredit"));
            Assert.Equal(new[] { new[] { Cash, "Cash " + Tag, "75.00", "0.00" }, new[] { Bank, "Bank " + Tag, "0.00", "75.00" } }, Lines(c));
        }

        /// <summary>
        /// After three vouchers are saved in a row, Last shows the newest and Previous steps back
        /// one. Previous then Next return to the middle voucher, and First shows voucher 1.
        /// </summary>
        [Fact]
        public void Vouchers_SteppedFirstPreviousNextLast()
        {
            var ids = new[] { SaveVoucher("Step A " + Tag, "1"), SaveVoucher("Step B " + Tag, "2"), SaveVoucher("Step C " + Tag, "3") };
            var c = WebClient.LoggedIn();
            c.Get("/Accounts/JournalVoucher.aspx");
            c.PostBack("lblLast");
            Assert.Equal(new[] { ids[2], "Step C " + Tag }, new[] { c.Value("txtJVID"), c.Value("txtNarrataion") });
            c.PostBack("lblPrevious");
            Assert.Equal(new[] { ids[1], "Step B " + Tag }, new[] { c.Value("txtJVID"), c.Value("txtNarrataion") });
            c.PostBack("lblPrevious");
            c.PostBack("lblNext");
            Assert.Equal(new[] { ids[1], "Step B " + Tag }, new[] { c.Value("txtJVID"), c.Value("txtNarrataion") });
            c.PostBack("lblFirst");
            Assert.Equal("1", c.Value("txtJVID"));
        }
    }
}
