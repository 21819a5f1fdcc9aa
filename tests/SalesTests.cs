/*
 * Drives the sales quotation, sales invoice, delivery challan and sales return pages through a
 * logged-in WebClient, posting back each field as a browser would. The tests check both what the
 * page shows (values, captions, messages) and what the BLL search calls read back from the
 * database. One set of masters is built lazily on first use and shared by every test in the class:
 * a warehouse, a point of sale, a brand, two products with opening stock, and an account. Helpers
 * fill and save each form in the field order the page expects. Stock assertions compare a batch
 * balance with one read just before the action, because the tests share and move the same stock.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BLL;
using MDL;
using Xunit;
using static BELLERIO.Tests.WebClient;

namespace BELLERIO.Tests
{
    // The sales pages over HTTP: quotation, invoice, delivery challan and return, and the stock
    // (M_ProductBalance at the point of sale's warehouse) that invoices and returns move.
    public class SalesTests
    {
        /// <summary>
        /// The same date string the inventory tests use, so every form here is dated alike.
        /// </summary>
        static readonly string Today = InventoryTests.Today;

        // A warehouse, a point of sale drawing on it, a brand, two products with opening stock there
        // (P1: 10 a piece, 5 % tax, batch B1 x 50; P2: 20 a piece, no tax, batch B2 x 30), an account.
        sealed class Masters
        {
            /// <summary>
            /// Kept as strings because they are posted into form fields and compared with field
            /// values. Warehouse and Pos are ids, P1 and P2 product codes, and Account an M_COA id.
            /// </summary>
            public string Warehouse, Pos, Brand, P1, P2, Account;

            /// <summary>
            /// Runs once, through the Lazy below. Any failed save stops it with an assertion, so no
            /// test runs against half-built masters.
            /// </summary>
            public static Masters Create()
            {
                // The tick count makes every name and code unique, so repeated runs against one
                // database do not collide on keys or names.
                var n = DateTime.Now.Ticks.ToString();
                var m = new Masters { Brand = "SalBrand" + n, P1 = "SA" + n, P2 = "SB" + n, Account = "SAC" + n };
                // The id from GetMaxId is parsed to int for the record, while the string form is
                // kept for posting into the pages.
                m.Warehouse = BllCommon.GetMaxId("M_WareHouse", "PK_WHID");
                Assert.True(BllWareHouse.SaveUpdateWh(new MdlWareHouse { PkWhid = int.Parse(m.Warehouse), WhName = "SalWH" + n,
                    WhLocation = "", WHIncharge = "", WHCity = "", WhCountry = "", AddUser = "admin" }, true));
                // The point of sale is tied to the warehouse through WHID. That tie is why stock
                // sold at Pos is read back by Balance under Warehouse.
                m.Pos = BllCommon.GetMaxId("M_Pos", "[PK_POSID]");
                Assert.True(BllPOS.SaveUpdatePos(new MdlPOS { PK_POSID = int.Parse(m.Pos), POSName = "SalPOS" + n, City = "",
                    Country = "", Address = "", AddUser = "admin", WHID = int.Parse(m.Warehouse) }, true));
                var brandId = BllCommon.GetMaxId("M_Brands", "BrandId");
                Assert.True(BllBrand.SaveUpdateBrand(brandId, m.Brand, true));
                // P1 gives 10 a piece with 5 % tax, so 3 pieces cost 30 plus 1.5 tax. P2 gives 20
                // a piece with no tax. The tests' totals are built from these numbers.
                Product(m.P1, "Sal item A " + n, 10, 5, brandId, m.Warehouse, "B1", 50);
                Product(m.P2, "Sal item B " + n, 20, 0, brandId, m.Warehouse, "B2", 30);
                // The account is inserted straight into M_COA with parameters, so it appears in
                // the invoice's account code and the return's account list.
                Db.Execute("INSERT INTO M_COA (PK_COAID, COAName) VALUES (@p0, @p1)", m.Account, "Sal customer " + n);
                return m;
            }

            /// <summary>
            /// Saves one product together with one opening balance row, which puts qty pieces of
            /// the batch into the warehouse.
            /// </summary>
            static void Product(string code, string name, double price, double tax, string brandId, string wh, string batch, int qty)
            {
                // The opening balance goes in as a DataTable with warehouseid, productbalance and
                // BatchNo columns. Every value is added as text.
                var opening = new DataTable();
                opening.Columns.Add("warehouseid"); opening.Columns.Add("productbalance"); opening.Columns.Add("BatchNo");
                opening.Rows.Add(wh, qty.ToString(), batch);
                // FkSupplier and Brand both take the brand id. ProductOpening repeats the quantity
                // that the table row holds.
                Assert.True(BllProducts.SaveUpdateProduct(new MdlProducts { PkProductId = code, ProductName = name, UnitPrice = price,
                    TaxPer = tax, FkSupplier = int.Parse(brandId), Brand = brandId, UOMPurchase = "", UOMSale = "", AddUser = "admin",
                    ProductOpening = qty, dtProductBalance = opening }, true));
            }
        }

        /// <summary>
        /// Static, so one Masters serves every test instance xUnit creates. Lazy&lt;T&gt;'s default
        /// mode builds it once even if several threads ask at the same time.
        /// </summary>
        static readonly Lazy<Masters> Lazy = new Lazy<Masters>(Masters.Create);
        static Masters M => Lazy.Value;

        /// <summary>
        /// xUnit makes a new instance for each test, so this constructor runs before every test.
        /// Reading M here forces the masters into being.
        /// </summary>
        public SalesTests()
        {
            Assert.NotNull(M.Pos);   // made before any page lists them
        }

        /// <summary>
        /// Sums BalanceQty over every row of the product that has this batch and this warehouse.
        /// Rows for other warehouses are left out. It gives 0 when no row matches.
        /// </summary>
        static double Balance(string product, string batch)
        {
            return BllCommon.LoadProductBalance(product).Rows.Cast<DataRow>()
                .Where(r => r["BatchNo"].ToString() == batch && r["WHID"].ToString() == M.Warehouse)
                .Sum(r => Convert.ToDouble(r["BalanceQty"]));
        }

        // A user who is no administrator, with the view and edit rights on this form and the add right as given.
        // The page-level (not grid) control with this ID, e.g. the header's txtTax beside the footer's.
        static string Header(WebClient c, string id) => c.Value("ctl00$ContentPlaceHolder1$" + id);

        // The caption of a button (Save, Update or Find, as the form's mode sets it).
        static string Caption(WebClient c, string id) =>
            System.Text.RegularExpressions.Regex.Match(c.Html, "<input[^>]*name=\"[^\"]*\\$" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;

        // Edits the first line's quantity through the grid's Edit and Update commands.
        static void ChangeFirstLineQty(WebClient c, string qty, bool image = true)
        {
            // The quotation, invoice and challan grids edit through an image button, while the
            // return grid (image: false) edits through a plain postback. ctl02 is the grid's first
            // data row, just as ctl03 is the second in the delete calls below.
            if (image) c.ClickImage("ctl02$btnEditRow"); else c.PostBack(c.Target("ctl02$btnEditRow"));
            // The new quantity is sent in the same post as Update, in the text box the edited row
            // now shows.
            c.PostBack(c.Target("btnUpdateRow"), "", D(c.Target("ctl02$txtQty"), qty));
        }

        // ---------------------------------------------------------------- quotation

        // The line's discount is a percentage, typed into the footer's discount box.
        static void AddQuotationLine(WebClient c, string code, string qty, string discount = null)
        {
            // Each field is posted on its own, in this order, as the page's postbacks expect. The
            // product is posted first, so the quantity posted next applies to it.
            c.PostBack("txtName", "", D("txtName", code));
            c.PostBack("txtQty", "", D("txtQty", qty));
            // lblSave moves the footer line into the grid. A discount travels in that same post,
            // and only when one is given.
            c.Click("lblSave", discount == null ? null : D("txtDiscount", discount));
        }

        static string SaveQuotation(WebClient c)
        {
            // A fresh Get starts a blank form. It proposes the next quotation number, which is
            // read before saving so the record can be looked up later.
            c.Get("/Sales/SalesQuotation.aspx");
            var id = c.Value("txtQuotationID");
            // The header fields ride along on the point of sale's postback. The customer name
            // carries the id, so a lookup can be matched to this quotation.
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos, "txtQuotationDate", Today, "txtCustomer", "Quote customer " + id,
                "txtRefDate", Today, "txtRemarks", "two lines"));
            AddQuotationLine(c, M.P1, "3");
            // With the 10 % discount, P2's line of 2 x 20 = 40 gives 4 off.
            AddQuotationLine(c, M.P2, "2", "10");
            // btnAdd saves the header together with both grid lines.
            c.Click("btnAdd");
            return id;
        }

        [Fact]
        public void SalesQuotation_SavedWithTwoLines_IsFoundAgainByNumber()
        {
            var c = WebClient.LoggedIn();
            var id = SaveQuotation(c);
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            // Find mode first; then posting a number into the id box loads that quotation.
            c.PostBack("lblFind");
            c.PostBack("txtQuotationID", "", D("txtQuotationID", id));
            Assert.Equal("Quote customer " + id, c.Value("txtCustomer"));
            Assert.Equal(M.Pos, c.Value("txtPOS"));
            Assert.Equal(Today, c.Value("txtQuotationDate"));
            // The reference number is built from the point of sale, after an SQ- prefix.
            Assert.StartsWith("SQ-" + M.Pos + "-", c.Value("txtRefNo"));
            Assert.Equal("67.5", Header(c, "txtGrandTotal"));   // 30 + 40 + 5 % tax of 30 - 10 % off 40
            Assert.Contains(M.P1, c.Html);
            Assert.Contains(M.P2, c.Html);
            // Tables[1] of the search holds the lines, and Tables[0] the header.
            Assert.Equal(2, bllSalesQuotation.SearchSaleQuotation(id).Tables[1].Rows.Count);

            // Previous followed by Next must land on the same quotation again.
            c.PostBack("lblPrevious");
            c.PostBack("lblNext");
            Assert.Equal(id, c.Value("txtQuotationID"));
            c.PostBack("lblAdd");                                  // Add starts a new quotation
            Assert.Equal("Save", Caption(c, "btnAdd"));
            Assert.Equal("", c.Value("txtCustomer"));
        }

        [Fact]
        public void SalesQuotation_EditedLine_IsChangedOnUpdate_AndTheNextQuotationSaves()
        {
            var c = WebClient.LoggedIn();
            var id = SaveQuotation(c);
            c.PostBack("lblFind");
            c.PostBack("txtQuotationID", "", D("txtQuotationID", id));
            // Edit lets the loaded lines be changed. The later save then updates this quotation
            // rather than adding a new one.
            c.PostBack("lblEdit");
            ChangeFirstLineQty(c, "7");
            Assert.Contains(M.P1, c.Html);                         // the first line stays in sight
            Assert.Equal("110", Header(c, "txtRunningBalance"));   // 70 + 40: changed, not added
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // After the update the button returns to Save, ready for a new quotation.
            Assert.Equal("Save", Caption(c, "btnAdd"));

            var lines = bllSalesQuotation.SearchSaleQuotation(id).Tables[1];
            Assert.Equal(new[] { "7", "2" }, lines.Rows.Cast<DataRow>().Select(r => r["Qty"].ToString()));
            // 70 + 40 + 3.5 tax (5 % of 70) - 4 discount = 109.5.
            Assert.Equal("109.5", bllSalesQuotation.SearchSaleQuotation(id).Tables[0].Rows[0]["TotalAmount"].ToString());

            var next = c.Value("txtQuotationID");                  // after an update a new one saves
            // No customer is posted. The second quotation needs only the point of sale, its dates
            // and one line.
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos, "txtQuotationDate", Today, "txtRefDate", Today));
            AddQuotationLine(c, M.P2, "1");
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Single(bllSalesQuotation.SearchSaleQuotation(next).Tables[1].Rows.Cast<DataRow>());
        }

        [Fact]
        public void SalesQuotation_WithNoLines_IsNotSaved()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Sales/SalesQuotation.aspx");
            var id = c.Value("txtQuotationID");
            // The header fields go in the same post as Save. The grid holds no line.
            c.Click("btnAdd", D("txtPOS", M.Pos, "txtQuotationDate", Today));
            Assert.Equal("Error: No products in Sale Quotation. Please add atleast one product!", c.Messages);
            // No header row under the proposed number: nothing was stored.
            Assert.Equal(0, bllSalesQuotation.SearchSaleQuotation(id).Tables[0].Rows.Count);
        }

        // ---------------------------------------------------------------- invoice

        // Picks brand, product and batch at the point of sale, then the quantity.
        static void FillInvoiceLine(WebClient c, string code, string batch, string qty)
        {
            // Brand, then product, then batch, then quantity: each postback narrows the next
            // field's choices.
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand));
            c.PostBack("txtName", "", D("txtName", code));
            c.PostBack("txtBatchNo", "", D("txtBatchNo", batch));
            c.PostBack("txtQty", "", D("txtQty", qty));
        }

        static string OpenInvoice(WebClient c, string date)
        {
            c.Get("/Sales/SalesInvoice.aspx");
            // The proposed invoice number is read before saving, so the invoice can be searched
            // for afterwards.
            var id = c.Value("txtInvoiceID");
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos, "txtInvoiceDate", date, "txtCustomer", "Invoice customer " + id,
                "txtCOACODE", M.Account, "txtRefDate", date, "txtRemarks", "invoice"));
            return id;
        }

        static string SaveInvoice(WebClient c, string qty1, string qty2)
        {
            var id = OpenInvoice(c, Today);
            // Each line is committed with lblSave before the next is filled. Otherwise the
            // footer's fields would be overwritten.
            FillInvoiceLine(c, M.P1, "B1", qty1);
            c.Click("lblSave");
            FillInvoiceLine(c, M.P2, "B2", qty2);
            c.Click("lblSave");
            c.Click("btnAdd");
            return id;
        }

        [Fact]
        public void SalesInvoice_SavedWithTwoLines_TakesTheStockOutOfThePointOfSale()
        {
            var c = WebClient.LoggedIn();
            // Read just before the sale, because other tests move the same batches.
            double b1 = Balance(M.P1, "B1"), b2 = Balance(M.P2, "B2");
            var id = SaveInvoice(c, "3", "2");

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Equal(id, c.Value("txtInvoiceID"));
            // 30 + 40 + 1.5 tax (5 % of P1's 30) = 71.5, with no discount.
            Assert.Equal("71.5", c.Value("txtGrandTotal"));
            Assert.Equal(M.Account, c.Value("txtCOACODE"));
            // Only this point of sale's warehouse loses stock: 3 of B1 and 2 of B2.
            Assert.Equal(b1 - 3, Balance(M.P1, "B1"));
            Assert.Equal(b2 - 2, Balance(M.P2, "B2"));

            c.PostBack("lblFind");
            Assert.DoesNotContain("btnPrint", c.Html);             // Find mode: nothing to print yet
            c.PostBack("txtInvoiceID", "", D("txtInvoiceID", id));
            Assert.Contains("btnPrint", c.Html);
            Assert.Equal("Invoice customer " + id, c.Value("txtCustomer"));
            Assert.Equal(Today, c.Value("txtInvoiceDate"));
            Assert.Equal(2, bllSales.SearchSaleInvoice(id).Tables[1].Rows.Count);
        }

        [Fact]
        public void SalesInvoice_Updated_PutsTheOldLinesBackBeforeTakingTheNewOnes()
        {
            var c = WebClient.LoggedIn();
            double b1 = Balance(M.P1, "B1"), b2 = Balance(M.P2, "B2");
            var id = SaveInvoice(c, "3", "2");
            // Edit is taken straight after the save, on the invoice still shown.
            c.PostBack("lblEdit");
            c.Click(c.Target("ctl03$btnDeleteRow"));              // the second line goes: a one-line invoice
            // P1's line goes from 3 pieces to 5.
            ChangeFirstLineQty(c, "5");
            Assert.Equal("50", c.Value("txtRunningBalance"));   // the first line counted
            Assert.Equal("2.5", c.Value("txtTotalTax"));
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Equal("Save", Caption(c, "btnAdd"));

            // The old 3 of B1 and 2 of B2 go back and the new 5 of B1 come out. That nets -5 on B1
            // and nothing on B2.
            Assert.Equal(b1 - 5, Balance(M.P1, "B1"));
            Assert.Equal(b2, Balance(M.P2, "B2"));
            // 50 + 2.5 tax = 52.5.
            Assert.Equal("52.5", bllSales.SearchSaleInvoice(id).Tables[0].Rows[0]["TotalAmount"].ToString());
        }

        [Fact]
        public void SalesInvoice_FooterLine_StaysOutOfTheTotals_WarnsBeyondTheStock_AndTakesAClearedQuantity()
        {
            var c = WebClient.LoggedIn();
            OpenInvoice(c, Today);
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand));
            c.PostBack("txtName", "", D("txtName", M.P1));
            c.PostBack("txtBatchNo", "", D("txtBatchNo", "B1"));
            // The available quantity shown equals the batch's balance, written in invariant
            // culture.
            Assert.Equal(Balance(M.P1, "B1").ToString(CultureInfo.InvariantCulture), c.Value("txtAvailableQTY"));
            c.PostBack("txtQty", "", D("txtQty", "2"));
            Assert.Equal("0", c.Value("txtTotalTax"));            // not yet added: its 5 % of 20 is in no total
            // A quantity above the available stock brings the stock warning.
            c.PostBack("txtQty", "", D("txtQty", "100000"));
            Assert.Equal("Warning: Not Enough Stock for Sale ", c.Messages);
            // An empty quantity counts as nothing: the amount and the tax both fall to 0.
            c.PostBack("txtQty", "", D("txtQty", ""));
            Assert.Equal("0", c.Value("txtAmount"));
            Assert.Equal("0", c.Value("txtTotalTax"));
        }

        [Fact]
        public void SalesInvoice_DatedFiveDaysBack_IsSavedForAnAdministrator_OnceAnEmptyTotalIsFilled()
        {
            var c = WebClient.LoggedIn();
            // Five days back, written as dd/MM/yyyy.
            var id = OpenInvoice(c, DateTime.Today.AddDays(-5).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            FillInvoiceLine(c, M.P2, "B2", "1");
            c.Click("lblSave");
            // The full name reaches the page-level discount box, not the grid footer's box.
            // Leaving it empty makes the save fail.
            c.Click("btnAdd", D("ctl00$ContentPlaceHolder1$txtDiscount", ""));
            Assert.Equal("Error: A problem has occurred while saving data!", c.Messages);
            // The failed save leaves no header row behind.
            Assert.Equal(0, bllSales.SearchSaleInvoice(id).Tables[0].Rows.Count);
            // The same form is posted again with the discount set to 0, and this time it saves.
            c.Click("btnAdd", D("ctl00$ContentPlaceHolder1$txtDiscount", "0"));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Single(bllSales.SearchSaleInvoice(id).Tables[1].Rows.Cast<DataRow>());
        }

        [Fact]
        public void SalesInvoice_DatedFiveDaysBack_IsRefusedForANonAdministrator()
        {
            // A user built by AdministrationTests with rights on the SalesInvoice form. This user
            // is no administrator, so the old date is refused.
            var c = WebClient.LoggedIn(AdministrationTests.UserWithoutDelete(new[] { "SalesInvoice" }, category: 2), "pw");
            var id = OpenInvoice(c, DateTime.Today.AddDays(-5).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            FillInvoiceLine(c, M.P2, "B2", "1");
            c.Click("lblSave");
            c.Click("btnAdd");
            Assert.Equal("Error: Record can not be saved because Doc Date is more then 4 days old", c.Messages);
            // The refused invoice has no header row.
            Assert.Equal(0, bllSales.SearchSaleInvoice(id).Tables[0].Rows.Count);
        }

        // ---------------------------------------------------------------- delivery challan

        // The line's discount is a percentage, typed into the footer's discount box.
        static void AddChallanLine(WebClient c, string code, string qty, string discount = null)
        {
            c.PostBack("txtName", "", D("txtName", code));
            c.PostBack("txtQty", "", D("txtQty", qty));
            c.Click("lblSave", discount == null ? null : D("txtDiscount", discount));
        }

        // A quotation for this customer, so that the challan's customer list holds the name.
        static void QuoteFor(string customer)
        {
            // LoadQuotation's Tables[1] gives an empty line table with the columns that saving
            // expects. One P1 line is added to it, using Masters' product, batch and brand.
            var lines = bllSalesQuotation.LoadQuotation().Tables[1];
            var id = BllCommon.GetMaxId("M_SaleQuotation", "QuotationID");
            lines.Rows.Add(id, M.P1, "item", "10", "1", "B1", M.Brand, "5", "0", "10");
            // Saved through the BLL and not the page, so the challan test only needs the customer
            // name to exist.
            Assert.True(bllSalesQuotation.SaveSaleQuotation(new mdlSaleQuotation { QuotationID = id, QuotationDate = "12/01/2026",
                RefDate = "12/01/2026", POSID = M.Pos, Customer = customer, AddUser = "admin", Status = "Save", RefNo = "",
                Remarks = "", dtSaleQuotation = lines }, "SaveMaster"));
        }

        static string SaveChallan(WebClient c, string customer)
        {
            // Must come before the Get, so the challan page's customer list is loaded with this
            // name.
            QuoteFor(customer);
            c.Get("/Sales/DeliveryChallan.aspx");
            // The proposed challan number, read before saving.
            var id = c.Value("txtDeliveryID");
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos, "txtDeliveryDate", Today, "txtCustomer", customer,
                "txtRefDate", Today, "txtRemarks", "challan"));
            AddChallanLine(c, M.P1, "3");
            AddChallanLine(c, M.P2, "2", "10");
            Assert.Equal("67.5", Header(c, "txtGrandTotal"));    // 30 + 40 + 5 % tax of 30 - 10 % off 40
            // 5 % of P1's 30 = 1.5.
            Assert.Equal("1.5", Header(c, "txtTax"));
            // 10 % of P2's 40 = 4.
            Assert.Equal("4", Header(c, "txtDiscount"));
            c.Click("btnAdd");
            return id;
        }

        [Fact]
        public void DeliveryChallan_SavedWithTwoLines_IsFoundAgain_AndMovesNoStock()
        {
            var c = WebClient.LoggedIn();
            double b1 = Balance(M.P1, "B1");
            var customer = "Challan customer " + DateTime.Now.Ticks;
            var id = SaveChallan(c, customer);
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // Saving a challan leaves B1's balance unchanged.
            Assert.Equal(b1, Balance(M.P1, "B1"));

            c.PostBack("lblFind");
            c.PostBack("txtDeliveryID", "", D("txtDeliveryID", id));
            Assert.Equal(customer, c.Value("txtCustomer"));
            Assert.Equal(M.Pos, c.Value("txtPOS"));
            Assert.Equal("67.5", Header(c, "txtGrandTotal"));
            // 30 + 40 before tax and discount.
            Assert.Equal("70", Header(c, "txtRunningBalance"));
            var header = bllDeliveryChallan.SearchDeliveryChallan(id).Tables[0].Rows[0];
            // The stored header keeps the tax worked out on the page.
            Assert.Equal("1.5", header["TotalTax"].ToString());
            Assert.Equal(2, bllDeliveryChallan.SearchDeliveryChallan(id).Tables[1].Rows.Count);
        }

        [Fact]
        public void DeliveryChallan_EditedLine_IsChangedOnUpdate_DownToAOneLineChallan()
        {
            var c = WebClient.LoggedIn();
            var id = SaveChallan(c, "Challan customer " + DateTime.Now.Ticks);
            c.PostBack("lblFind");
            c.PostBack("txtDeliveryID", "", D("txtDeliveryID", id));
            c.PostBack("lblEdit");
            ChangeFirstLineQty(c, "7");
            // P1 goes from 3 pieces to 7.
            Assert.Equal("109.5", Header(c, "txtGrandTotal"));   // 70 + 40 + 3.5 tax - 4 discount
            c.Click(c.Target("ctl03$btnDeleteRow"));              // the second line goes: a one-line challan
            // Only P1's 70 + 3.5 tax is left; P2's 40 and its 4 discount go with it.
            Assert.Equal("73.5", Header(c, "txtGrandTotal"));
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Equal("Save", Caption(c, "btnAdd"));
            var lines = bllDeliveryChallan.SearchDeliveryChallan(id).Tables[1];
            Assert.Equal(new[] { "7" }, lines.Rows.Cast<DataRow>().Select(r => r["Qty"].ToString()));
            // The header keeps the point of sale.
            Assert.Equal(M.Pos, bllDeliveryChallan.SearchDeliveryChallan(id).Tables[0].Rows[0]["POSID"].ToString());

            // The blank placeholder row that pads a new challan's lines is no line: nothing is stored.
            var empty = BllCommon.GetMaxId("M_DeliveryChallan", "DeliveryID");
            // LoadDeliveryChallan's Tables[1] is passed unchanged as the lines. The save returns
            // false.
            Assert.False(bllDeliveryChallan.SaveDeliveryChallan(new mdlDeliveryChallan { DeliveryID = empty, DeliveryDate = "12/01/2026",
                RefDate = "12/01/2026", POSID = M.Pos, Customer = "", AddUser = "admin", Status = "Save", RefNo = "", Remarks = "",
                dtDeliveryChallan = bllDeliveryChallan.LoadDeliveryChallan().Tables[1] }, "SaveMaster"));
            // No header row either: the refused save stored nothing.
            Assert.Equal(0, bllDeliveryChallan.SearchDeliveryChallan(empty).Tables[0].Rows.Count);
        }

        [Fact]
        public void DeliveryChallan_QuantityBeyondTheStock_IsClearedWithAWarning_AndAClearedOneCountsNothing()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Sales/DeliveryChallan.aspx");
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos));
            c.PostBack("txtName", "", D("txtName", M.P2));
            // P2's batch holds far fewer pieces than 100000.
            c.PostBack("txtQty", "", D("txtQty", "100000"));
            Assert.Equal("Warning: Not Enough Stock for Sale ", c.Messages);
            // After the warning the quantity box is emptied, so the line cannot go on with that
            // quantity.
            Assert.Equal("", c.Value("txtQty"));
            c.PostBack("txtQty", "", D("txtQty", "2"));
            // 2 x 20, and P2 has no tax.
            Assert.Equal("40", c.Value("txtAmount"));
            c.PostBack("txtQty", "", D("txtQty", ""));
            Assert.Equal("0", c.Value("txtAmount"));
        }

        // ---------------------------------------------------------------- sales return

        [Fact]
        public void SalesReturn_PartOfOneLine_GoesBackIntoStock_AndKeepsTheInvoiceNumber()
        {
            var c = WebClient.LoggedIn();
            // The invoice is made first. Balances are read after it, so only the return's effect
            // is measured.
            var invoice = SaveInvoice(c, "4", "2");
            double b1 = Balance(M.P1, "B1"), b2 = Balance(M.P2, "B2");

            c.Get("/Sales/SalesReturn.aspx");
            c.PostBack("lblAdd");                                  // Add lists points of sale and accounts
            Assert.Contains(c.Options("txtPOS"), o => o.Key == M.Pos);
            Assert.Contains(c.Options("txtCOA"), o => o.Key == M.Account);
            var id = c.Value("txtReturnID");
            // The invoice list is checked right after the point of sale and invoice date are
            // posted.
            c.PostBack("txtPOS", "", D("txtPOS", M.Pos, "txtReturnDate", Today, "txtInvoiceDate", Today));
            Assert.Contains(c.Options("txtInvoiceNo"), o => o.Key == invoice);
            // Choosing the invoice fills the grid with its lines, P1 first and P2 second.
            c.PostBack("txtInvoiceNo", "", D("txtInvoiceNo", invoice));
            c.Click(c.Target("ctl03$btnDeleteRow"));                // the second line is not returned
            ChangeFirstLineQty(c, "1", image: false);                // one of the four pieces
            // One P1 piece at 10.
            Assert.Equal("10", c.Value("txtRunningBalance"));
            // 10 + 0.5 tax (5 % of 10).
            Assert.Equal("10.5", c.Value("txtGrandTotal"));
            // The account and remarks are sent in the same post as Save.
            c.Click("btnAdd", D("txtCOA", M.Account, "txtRemarks", "one back"));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // The returned piece goes back into B1. B2, whose line was deleted, is unchanged.
            Assert.Equal(b1 + 1, Balance(M.P1, "B1"));
            Assert.Equal(b2, Balance(M.P2, "B2"));

            c.PostBack("lblFind");
            c.PostBack("txtReturnID", "", D("txtReturnID", id));
            // The found return still names its invoice.
            Assert.Equal(invoice, c.Value("txtInvoiceNo"));
            Assert.Equal("10.5", c.Value("txtGrandTotal"));
            Assert.Equal("10", c.Value("txtRunningBalance"));
            var lines = bllSaleReturn.SearchSaleReturn(id).Tables[1];
            // The single stored line holds the returned quantity.
            Assert.Equal("1", lines.Rows.Cast<DataRow>().Single()["Qty"].ToString());
            Assert.Equal("3", bllSaleReturn.LoadSaleInvoice(invoice).Tables[0].Rows[0]["Qty"].ToString());   // left to return
        }

        [Fact]
        public void SalesReturn_WithNoLines_AnUnknownNumber_OrWithoutTheAddRight_IsRefused()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Sales/SalesReturn.aspx");
            // The proposed return number, used to confirm nothing was stored.
            var id = c.Value("txtReturnID");
            c.Click("btnAdd");                                       // the blank placeholder line is no line
            Assert.Equal("Error: No products in Sale Return. Please add atleast one product!", c.Messages);
            Assert.Equal(0, bllSaleReturn.SearchSaleReturn(id).Tables[0].Rows.Count);

            c.PostBack("lblFind");
            c.PostBack("lblPrevious");                               // an empty number goes to the last return
            // 999999 is taken as a number with no return behind it.
            c.PostBack("txtReturnID", "", D("txtReturnID", "999999"));
            // The message repeats the number looked for.
            Assert.Equal("Error: No Sale Return found against Return. 999999 !", c.Messages);

            // A user given rights on SalesReturn without the add right. The page still opens, but
            // Save is refused.
            var viewer = WebClient.LoggedIn(AdministrationTests.UserWithoutDelete(new[] { "SalesReturn" }, canAdd: false), "pw");
            viewer.Get("/Sales/SalesReturn.aspx");
            viewer.Click("btnAdd");
            Assert.Equal("Error: You are not authorized to perform add operation", viewer.Messages);
        }
    }
}
