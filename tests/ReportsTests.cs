/*
 * Seeds one set of inventory, sales, purchase and accounting documents through the BLL, then
 * drives report pages over HTTP and checks the figures that the viewer's HTML table shows.
 * Masters.Create runs once, lazily, on the first read of M, and the constructor reads M so that
 * every test sees the data before it opens a page. Most tests take the same path through View and
 * Report: load the page, post back any filter that needs it, click View Report, assert the
 * redirect to the viewer, then parse the table into column-name dictionaries. The expected numbers
 * are traced from the seeded documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BLL;
using MDL;
using Xunit;
using static BELLERIO.Tests.WebClient;

namespace BELLERIO.Tests
{
    // Report pages over HTTP on documents entered first through the BLL: the viewer shows the figures computed
    // from them; document prints; the viewer's Print and an empty viewer.
    public class ReportsTests
    {
        static readonly string Today = InventoryTests.Today;
        /// <summary>
        /// The GRN and the voucher take this month/day/year text, while the invoice takes Today.
        /// </summary>
        static readonly string Mdy = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

        // A warehouse with a point of sale (its salesman the user admin), a brand, a product (10 a piece) with opening stock
        // B1 x 20, a GRN of type PO receiving 5 (batch G1, 8 a piece, 5 % tax) and an invoice selling 3 of B1 (10 % tax); a first-level account category with two
        // accounts and a voucher of 75 between them; a purchase request of 4.
        sealed class Masters
        {
            /// <summary>
            /// Each field holds an id from GetMaxId or a code built from Tag, and the tests read
            /// them to filter the reports.
            /// </summary>
            public string Tag, Warehouse, Pos, Brand, Product, Category, Cash, Bank, Voucher, Grn, Invoice, Request;

            public static Masters Create()
            {
                // The tick count is appended to every name and code, so each run's records differ
                // from those left by earlier runs.
                var n = DateTime.Now.Ticks.ToString();
                var m = new Masters { Tag = n, Brand = "RptBrand" + n, Product = "RP" + n, Cash = "RC" + n, Bank = "RB" + n };
                m.Warehouse = InventoryTests.Warehouse("RptWH" + n);
                var salesman = BllCommon.GetMaxId("M_Salesman", "PK_SalemanID");
                // The salesman's name is set to the admin's UserID from M_Users, yet the sales
                // analysis test expects the admin username under SalemanName.
                Assert.True(BllSalesman.SaveUpdateSalesman(new MdlSalesmane { PK_SalemanID = int.Parse(salesman), AddUser = "admin",
                    SalemanName = Db.Scalar("SELECT UserID FROM M_Users WHERE Username = @p0", WebClient.AdminUser) }, true));
                m.Pos = BllCommon.GetMaxId("M_Pos", "[PK_POSID]");
                Assert.True(BllPOS.SaveUpdatePos(new MdlPOS { PK_POSID = int.Parse(m.Pos), POSName = "RptPOS" + n, City = "", Country = "",
                    Address = "", AddUser = "admin", WHID = int.Parse(m.Warehouse), SalemanID = int.Parse(salesman) }, true));
                var brandId = BllCommon.GetMaxId("M_Brands", "BrandId");
                Assert.True(BllBrand.SaveUpdateBrand(brandId, m.Brand, true));
                var opening = new DataTable();
                opening.Columns.Add("warehouseid"); opening.Columns.Add("productbalance"); opening.Columns.Add("BatchNo");
                // Opening stock is 20 in batch B1, so the stock ledger test expects 20 and then 17
                // after the sale of 3.
                opening.Rows.Add(m.Warehouse, "20", "B1");
                Assert.True(BllProducts.SaveUpdateProduct(new MdlProducts { PkProductId = m.Product, ProductName = "Rpt item " + n, UnitPrice = 10,
                    FkSupplier = int.Parse(brandId), Brand = brandId, UOMPurchase = "", UOMSale = "", AddUser = "admin", ProductOpening = 20,
                    dtProductBalance = opening }, true));

                m.Grn = BllCommon.GetMaxId("M_GoodsReceiptNote", "GRNID");
                var grn = Table("POID", "ProductCode", "UnitPrice", "Qty", "BatchNo", "Brand", "Tax", "Discount", "Amount");
                // The receipt is 5 at 8, an amount of 40, and its 5 % tax comes to 2 in the
                // purchase analysis. Together with the opening it makes the InQty of 25 in stock
                // position.
                grn.Rows.Add("0", m.Product, "8", "5", "G1", m.Brand, "5", "0", "40");
                Assert.True(bllGoodsReceiptNote.SaveGRN(new mdlGoodsReceiptNote { GRNID = m.Grn, POID = "0", GRNDate = Mdy, BaseDocDate = Mdy,
                    Status = "Save", WarehouseID = m.Warehouse, GRNType = "PO", AddUser = "admin", TotalAmount = 40, dtGRN = grn }, "Save"));

                m.Invoice = BllCommon.GetMaxId("M_SaleInvoice", "InvoiceID");
                var sale = Table("InvoiceID", "ProductCode", "UnitPrice", "BatchNo", "Qty", "Brand", "Tax", "Discount", "Amount");
                // The sale is 3 at 10, an amount of 30, and its 10 % tax comes to 3. Stock
                // position then closes at 25 - 3 = 22.
                sale.Rows.Add(m.Invoice, m.Product, "10", "B1", "3", m.Brand, "10", "0", "30");
                Assert.True(bllSales.SaveSaleInvoice(new mdlSaleInvoice { InvoiceID = m.Invoice, InvoiceDate = Today, RefDate = Today, POSID = m.Pos,
                    Customer = "Walk-in", Status = "Save", AddUser = "admin", TotalAmount = 30, dtSaleInvoice = sale }, "SaveMaster"));

                m.Category = BllCommon.GetMaxId("M_CoaCategory", "CategoryID");
                Assert.True(BllCoaCategory.SaveUpdateCategory(m.Category, "RptCat" + n, true));
                // Both accounts go under the new category, which the trial balance test then uses
                // as its code filter.
                foreach (var code in new[] { m.Cash, m.Bank })
                    Assert.True(bllCOA.SaveCOA(new mdlCOA { PK_COAID = code, COAName = "Rpt " + code, Category = int.Parse(m.Category), CreditDebit = " ",
                        AddUser = "admin", Operation = "Add" }, true));
                m.Voucher = BllCommon.GetMaxId("M_JournalVoucher", "VoucherID");
                var lines = Table("VoucherID", "Code", "DebitAmount", "CreditAmount");
                // Cash is debited 75 and Bank credited 75, so the voucher balances and each
                // account has one movement.
                lines.Rows.Add(m.Voucher, m.Cash, "75", "0");
                lines.Rows.Add(m.Voucher, m.Bank, "0", "75");
                Assert.True(bllJournalVoucher.SaveJV(new mdlJournalVoucher { VoucherID = m.Voucher, VoucherDate = Mdy, VoucherType = "1",
                    Narration = "Rpt " + n, TotalDebit = 75, TotalCredit = 75, AddUser = "admin", dtJournalVoucher = lines }, true));

                m.Request = BllCommon.GetMaxId("M_purchaseRequest", "PRID");
                var request = Table("PRID", "ProductCode", "UnitPrice", "Qty", "BatchNo", "Name", "Brand", "Tax", "Discount", "Amount");
                request.Rows.Add(m.Request, m.Product, "8", "4", "", "Rpt item " + n, m.Brand, "0", "0", "32");
                // The request is 4 at 8, an amount of 32, and its dates use yyyy-MM-dd, unlike the
                // other documents.
                Assert.True(bllPurchaseRequest.SavePurchaseRequest(new mdlPurchaseRequest { PRID = m.Request, PRDate = DateTime.Today.ToString("yyyy-MM-dd"),
                    RefDate = DateTime.Today.ToString("yyyy-MM-dd"), Status = "Save", WarehouseID = m.Warehouse, AddUser = "admin", dtPR = request }, "SaveMaster"));
                return m;
            }

            /// <summary>
            /// Every column is added without a type, so the tables carry the values as the strings
            /// passed in.
            /// </summary>
            static DataTable Table(params string[] columns)
            {
                var t = new DataTable();
                foreach (var column in columns) t.Columns.Add(column);
                return t;
            }
        }

        /// <summary>
        /// Being static, the Lazy holds one Masters for the whole class, and Create runs once even
        /// when tests start together. If Create throws, Lazy keeps that exception and rethrows it
        /// to every later test.
        /// </summary>
        static readonly Lazy<Masters> Lazy = new Lazy<Masters>(Masters.Create);
        static Masters M => Lazy.Value;

        public ReportsTests()
        {
            // Reading M runs Create the first time it happens.
            Assert.NotNull(M.Product);   // made before any page lists them
        }

        // The rows of the report table the viewer wrote, each as column name -> text.
        static List<Dictionary<string, string>> Report(WebClient c)
        {
            // Only the first table with border="1" is read. When the page has none, the group is
            // empty and Report returns no rows, which the empty-viewer tests rely on.
            var table = Regex.Match(c.Html, "<table border=\"1\">(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
            var rows = Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => Regex.Matches(r.Groups[1].Value, "<t[hd]>(.*?)</t[hd]>", RegexOptions.Singleline).Cast<Match>()
                    .Select(td => WebUtility.HtmlDecode(td.Groups[1].Value)).ToList()).ToList();
            // The first row gives the keys. Zip stops at the shorter row, and ToDictionary would
            // throw if two headers had the same text.
            return rows.Skip(1).Select(r => rows[0].Zip(r, (k, v) => new { k, v }).ToDictionary(x => x.k, x => x.v)).ToList();
        }

        // Opens a report page, posts its filters and follows the redirect to the viewer.
        static List<Dictionary<string, string>> View(string page, Dictionary<string, string> filters, string brandList = null)
        {
            var c = WebClient.LoggedIn();
            c.Get(page);
            // When a brand list is given, it is posted back with M.Brand selected before the form
            // is submitted.
            if (brandList != null) c.PostBack(brandList, "", D(brandList, M.Brand));
            c.Click("btnViewReport", filters);
            // Reaching the viewer's URL shows the report was stored and the page redirected.
            Assert.Contains("/Reports/Viewer.aspx?GetReport=", c.Url.ToString());
            return Report(c);
        }

        /// <summary>
        /// Parsing is invariant, so "75.00" gives 75, and empty text throws.
        /// </summary>
        static decimal N(string text) => decimal.Parse(text, CultureInfo.InvariantCulture);

        [Fact]
        public void TrialBalance_AfterAVoucher_Balances()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Reports/Accounts/TrialBalance.aspx");
            // The level goes in by its own postback before the form is submitted with the code and
            // the dates.
            c.PostBack("txtCOALevel", "", D("txtCOALevel", "1"));
            c.Click("btnViewReport", D("txtCOACode", M.Category, "txtFromDate", Today, "txtToDate", Today));
            var rows = Report(c);

            Assert.Contains("COA Level:\t1", WebUtility.HtmlDecode(c.Html));
            // Only the two seeded accounts appear, with Bank ahead of Cash.
            Assert.Equal(new[] { M.Bank, M.Cash }, rows.Select(r => r["COACode"]));
            // Bank, the first row, carries the credit of 75 in both the period and the closing
            // columns.
            Assert.Equal(new[] { "0.00", "75.00", "0.00", "75.00" }, new[] { "PeriodDebit", "PeriodCredit", "ClosingDebit", "ClosingCredit" }.Select(k => rows[0][k]));
            // Total closing debit must equal total closing credit, here 75 = 75.
            Assert.Equal(rows.Sum(r => N(r["ClosingDebit"])), rows.Sum(r => N(r["ClosingCredit"])));
        }

        [Fact]
        public void AccountsLedger_ShowsTheOpeningAndTheVoucherWithItsRunningBalance()
        {
            var rows = View("/Reports/Accounts/AccountsLedger.aspx", D("txtCOACODE", M.Cash, "txtFromDate", Today, "txtToDate", Today));

            // Two rows are expected: the opening, then the voucher.
            Assert.Equal(new[] { "Opening", "Journal Voucher" }.Length, rows.Count);
            // The voucher's debit of 75 on an opening of zero gives a running balance of 75.
            Assert.Equal(new[] { M.Voucher, "75.00", "75.00" }, new[] { rows[1]["VoucherID"], rows[1]["Debit"], rows[1]["Balance"] });
        }

        [Fact]
        public void StockPosition_AfterAReceiptAndAnInvoice_ShowsInOutAndClosing()
        {
            var rows = View("/Reports/Inventory/StockPosition.aspx", D("txtProductID", M.Product, "txtWHID", M.Warehouse, "txtToDate", Today), "txtBrand");

            var row = rows.Single();
            // In is 20 opening + 5 received = 25, out is the 3 sold, and closing is 25 - 3 = 22.
            Assert.Equal(new[] { "25", "3", "22" }, new[] { "InQty", "OutQty", "ClosingQty" }.Select(k => N(row[k]).ToString("0.##", CultureInfo.InvariantCulture)));

            // An opening is dated by its product's creation (here ten days back), which renaming the product leaves alone.
            var code = "RE" + M.Tag;
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Products.aspx");
            // The opening row of batch E1 x 25 is queued in the grid before the new product is
            // added.
            c.Click("btnInsertRow", D("txtWareHouseName", M.Warehouse, "txtBatchNo", "E1", "txtProductBalance", "25"));
            c.Click("btnAdd", D("txtProductID", code, "txtProductName", "Rpt new", "txtBrand", c.Options("txtBrand").First(o => o.Value == M.Brand).Key, "txtProductOpening", "25"));
            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", code));
            // Both the product's and its opening's AddDate move back ten days in the database.
            Db.Execute("UPDATE M_Products p JOIN d_productopening o ON o.ProductID = p.PK_ProductID SET p.AddDate = p.AddDate - INTERVAL 10 DAY, o.AddDate = o.AddDate - INTERVAL 10 DAY WHERE p.PK_ProductID = @p0", code);
            // With the row selected, btnAdd saves an update that changes only the name.
            c.Click("btnAdd", D("txtProductName", "Rpt renamed"));
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // The window runs from seven to three days back, after the backdated opening and
            // before today. So the expected result is an opening of 25, no inflow and a closing of
            // 25.
            row = View("/Reports/Inventory/StockPosition.aspx", D("txtProductID", code, "txtWHID", M.Warehouse,
                "txtFromDate", DateTime.Today.AddDays(-7).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "txtToDate", DateTime.Today.AddDays(-3).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)), "txtBrand").Single();
            Assert.Equal(new[] { 25m, 0m, 25m }, new[] { "OpeningQty", "InQty", "ClosingQty" }.Select(k => N(row[k])));
        }

        [Fact]
        public void StockPosition_PostedByAUserWithoutItsViewRight_EndsOnNotFound()
        {
            var admin = WebClient.LoggedIn();
            admin.Get("/Reports/Inventory/StockPosition.aspx");
            var c = WebClient.LoggedIn(AdministrationTests.UserWithoutDelete(new[] { "Brands" }), "pw");
            // The user posts the form of the admin's copy of the page.
            c.Html = admin.Html;
            c.Url = admin.Url;
            // The post is made under a user built by UserWithoutDelete for "Brands", who is
            // expected to lack the view right for this page.
            c.Click("btnViewReport", D("txtWHID", M.Warehouse, "txtToDate", Today));

            Assert.EndsWith("/NotFound.aspx", c.Url.AbsolutePath);
            // The refused post left nothing for the viewer to show, so its table has no rows.
            c.Get("/Reports/Viewer.aspx?GetReport=StockPosition");
            Assert.Empty(Report(c));
        }

        [Fact]
        public void SalesAnalysis_TotalsTheInvoicedQuantityAndAmount()
        {
            var rows = View("/Reports/Sales/SalesAnalysis.aspx", D("txtProductID", M.Product, "txtReportType", "Monthly", "txtFromDate", Today));

            var row = rows.Single();
            // A Monthly report names its period by year and month.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM"), row["Period"]);
            // These figures are the invoice's 3 pieces, its 30 gross and its 10 % tax of 3.
            Assert.Equal(new[] { 3m, 30m, 3m }, new[] { N(row["Qty"]), N(row["GrossAmount"]), N(row["Tax"]) });
            Assert.Equal(WebClient.AdminUser, row["SalemanName"]);
        }

        [Fact]
        public void StockLedgerMovementPurchaseAndPendingReports_ShowTheDocumentsFigures()
        {
            var ledger = View("/Reports/Inventory/ProductStockLedger.aspx", D("txtProductID", M.Product, "txtWHID", M.Warehouse, "txtTillDate", Today), "txtBrand");
            // Only batch B1 is taken. Its first two rows are the opening of 20 and the sale that
            // leaves 17.
            Assert.Equal(new[] { "Opening 20", "Sale 17" }, ledger.Where(r => r["BatchNo"] == "B1").Take(2).Select(r => r["DocType"] + " " + N(r["BalanceQty"]).ToString("0.##")));

            var movement = View("/Reports/Inventory/InventoryinWH.aspx", D("txtProductID", M.Product, "txtWHID", M.Warehouse), "txtBrand");
            // Batch B1 received only the opening 20, since the GRN went to G1. It sold 3 and
            // closes at 17.
            Assert.Equal(new[] { 20m, 3m, 17m }, new[] { "ReceivedQty", "SoldQty", "ClosingQty" }.Select(k => N(movement.Single(r => r["BatchNo"] == "B1")[k])));

            var purchases = View("/Reports/Purchase/PurchaseAnalysis.aspx", D("txtProductID", M.Product, "txtReportType", "Default", "txtDocument", "Product Wise"));
            Assert.Equal(new[] { 5m, 40m, 2m }, new[] { N(purchases.Single()["Qty"]), N(purchases.Single()["GrossAmount"]), N(purchases.Single()["Tax"]) });

            var requests = View("/Reports/Purchase/PurchaeRequestAnalysis.aspx", D("txtFromDate", Today, "txtToDate", Today));
            // Other requests may share today's date, so the row is picked by PRID.
            Assert.Equal(4m, N(requests.Single(r => r["PRID"] == M.Request)["Qty"]));

            var other = InventoryTests.Warehouse("RptDst" + DateTime.Now.Ticks);
            // The new warehouse is passed as both of SaveTransfer's first two arguments, with 2 of
            // batch B1.
            var transfer = InventoryTests.SaveTransfer(other, other, M.Product, ("B1", "2"));
            // The pending list for that warehouse, filtered to type Inventory, should hold just
            // this transfer's 2 pieces.
            var pending = View("/Reports/Purchase/PendingGRN.aspx", D("txtGRNType", "Inventory", "txtWHID", other));
            Assert.Equal(new[] { "Inventory", transfer, "2" }, new[] { pending.Single()["GRNType"], pending.Single()["DocID"], N(pending.Single()["Qty"]).ToString("0.##") });
        }

        [Fact]
        public void StockAging_PageIsClosed_ButItsBllAnswersWithTheBatchAge()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Reports/Inventory/StockAging.aspx");
            Assert.EndsWith("/NotFound.aspx", c.Url.AbsolutePath);

            // The page is closed, so the BLL is called directly with today as the date, batch B1
            // and the seeded warehouse.
            var row = bllInventoryReports.LoadStockAging(Today, M.Product, "", "B1", M.Warehouse).Tables[0].Rows.Cast<DataRow>().Single();
            // The values are boxed, so each expected one must match its column's type as well as
            // its value: the text date, an int age of 0 and a decimal balance of 17.
            Assert.Equal(new object[] { Today, 0, 17m }, new[] { row["FirstInDate"], row["AgeDays"], row["BalanceQty"] });
        }

        [Fact]
        public void DocumentPrint_ShowsItsLines_AndPrintSaysThereIsNoPrinter()
        {
            var side = InventoryTests.Warehouse("RptSide" + DateTime.Now.Ticks);
            // The transfer carries two lines: 1 of B1 and 2 of G1.
            var id = InventoryTests.SaveTransfer(side, side, M.Product, ("B1", "1"), ("G1", "2"));
            var c = WebClient.LoggedIn();
            c.Get("/Inventory/ExternalTransfer.aspx");
            // The find postback comes first, then the transfer id is posted back to load the
            // document.
            c.PostBack("lblFind");
            c.PostBack("txtTransferID", "", D("txtTransferID", id));
            c.Click("btnPrint");

            Assert.Equal(new[] { "B1", "G1" }, Report(c).Select(r => r["BatchNo"]));
            // A second Print on the viewer gives the printer warning, and the report stays with
            // its two rows.
            c.Click("btnPrint");
            Assert.Equal("Warning: No printer installed.", c.Messages);
            Assert.Equal(2, Report(c).Count);
        }

        [Fact]
        public void Viewer_WithNothingInTheSession_AnswersWithAnEmptyViewer()
        {
            var c = WebClient.LoggedIn();
            // Nothing for SI has been stored in this session, so the viewer has no report to
            // render.
            c.Get("/Reports/Viewer.aspx?GetReport=SI");
            c.Click("btnExcel");

            // After the Excel click the viewer page still renders, with its Print button but no
            // table rows.
            Assert.Contains("btnPrint", c.Html);
            Assert.Empty(Report(c));
        }
    }
}
