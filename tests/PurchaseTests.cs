/*
 * Tests the purchase cycle over HTTP. Requests and orders are entered line by line, a goods
 * receipt note on an order or a transfer raises stock, and a purchase return lowers it. Masters
 * inserts its rows with direct SQL on first use through a Lazy, and every test shares them. Client
 * touches the masters before logging in, so the pages' lists already hold them. Balance sums the
 * stock of a product and batch in the Masters warehouse, and tests compare it before and after
 * each action. Most totals trace P1 at 10 a piece with 5 % tax and P2 at 20 a piece with a 2 %
 * purchase discount.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using BLL;
using MDL;
using Xunit;
using static BELLERIO.Tests.WebClient;

namespace BELLERIO.Tests
{
    // The purchase pages over HTTP: request, order, goods receipt note and return, and the stock
    // balance (M_ProductBalance) that receipts and returns move.
    public class PurchaseTests
    {
        /// <summary>
        /// The same invariant dd/MM/yyyy text as in InventoryTests, used for every date field
        /// posted here.
        /// </summary>
        static readonly string Today = InventoryTests.Today;

        // A country, a warehouse in it, a supplier, a brand and two products of that brand, made once.
        sealed class Masters
        {
            /// <summary>
            /// Country, Warehouse and Supplier hold IDs read back by name; Brand holds the brand's
            /// name, and P1 and P2 hold the product codes.
            /// </summary>
            public string Country, Warehouse, Supplier, Brand, P1, P2;

            public static Masters Create()
            {
                var n = DateTime.Now.Ticks.ToString();
                var m = new Masters { Brand = "PurBrand" + n, P1 = "PA" + n, P2 = "PB" + n };
                // Each insert takes MAX + 1 of its key, or 1 on an empty table through COALESCE.
                // The new ID is then read back by its ticks-unique name.
                Db.Execute("INSERT INTO Country (CountryId, CountryName) SELECT COALESCE(MAX(CountryId), 0) + 1, @p0 FROM Country", "PurLand" + n);
                m.Country = Db.Scalar("SELECT CountryId FROM Country WHERE CountryName = @p0", "PurLand" + n);
                Db.Execute("INSERT INTO M_WareHouse (PK_WHID, WHName, WHCountry) SELECT COALESCE(MAX(PK_WHID), 0) + 1, @p0, @p1 FROM M_WareHouse", "PurWH" + n, m.Country);
                m.Warehouse = Db.Scalar("SELECT PK_WHID FROM M_WareHouse WHERE WHName = @p0", "PurWH" + n);
                Db.Execute("INSERT INTO M_Suppliers (PkSupplierId, SupplierName) SELECT COALESCE(MAX(PkSupplierId), 0) + 1, @p0 FROM M_Suppliers", "PurSupplier" + n);
                m.Supplier = Db.Scalar("SELECT PkSupplierId FROM M_Suppliers WHERE SupplierName = @p0", "PurSupplier" + n);
                Db.Execute("INSERT INTO M_Brands (BrandId, BrandName) SELECT COALESCE(MAX(BrandId), 0) + 1, @p0 FROM M_Brands", m.Brand);
                // The brand's ID is read back for the products' Brand column.
                var brandId = Db.Scalar("SELECT BrandId FROM M_Brands WHERE BrandName = @p0", m.Brand);
                // P1: 10 a piece, 5 % tax; P2: 20 a piece, no tax, a purchase discount of 2 %.
                Db.Execute("INSERT INTO M_Products (PK_ProductID, ProductName, UnitPrice, TaxPer, Brand, PurchaseDiscPer) VALUES (@p0, @p1, 10, 5, @p2, 0), (@p3, @p4, 20, 0, @p2, 2)",
                    m.P1, "Pur item A " + n, brandId, m.P2, "Pur item B " + n);
                return m;
            }
        }

        /// <summary>
        /// One Masters per run, created on first use of M and shared by all tests.
        /// </summary>
        static readonly Lazy<Masters> Lazy = new Lazy<Masters>(Masters.Create);
        static Masters M => Lazy.Value;

        // The master data is made before a page lists it.
        static WebClient Client(string user = WebClient.AdminUser, string password = WebClient.AdminPassword)
        {
            // Reading M forces Masters.Create on the first call, so the masters exist before the
            // login and before any page is loaded.
            var masters = M;
            return WebClient.LoggedIn(user, password);
        }

        static double Balance(string product, string batch)
        {
            // Only rows of the Masters warehouse and the given batch count, summed as doubles.
            // With no such row the sum is 0, so a new batch starts from zero.
            return BllCommon.LoadProductBalance(product).Rows.Cast<DataRow>()
                .Where(r => r["BatchNo"].ToString() == batch && r["WHID"].ToString() == M.Warehouse)
                .Sum(r => Convert.ToDouble(r["BalanceQty"]));
        }

        // ---------------------------------------------------------------- purchase request

        static void AddRequestLine(WebClient c, string code, string qty, string price, string batch)
        {
            // Every footer field is posted at once as a change of txtQty, so the page works out
            // the line before btnInsert adds it. Each line gets tax 5 and discount 1.
            c.PostBack("txtQty", "", D("txtCode", code, "txtName", "Item " + code, "txtBrand", M.Brand, "txtBatchNo", batch,
                "txtUnitPrice", price, "txtQty", qty, "txtTax", "5", "txtDiscount", "1"));
            c.Click("btnInsert");
        }

        /// <summary>
        /// A request of P1 3 x 10 and P2 2 x 20 is saved, then found again by its number with its
        /// supplier, warehouse, totals and both lines.
        /// </summary>
        [Fact]
        public void PurchaseRequest_SavedWithTwoLines_IsFoundAgainByNumber()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseRequest.aspx");
            var id = c.Value("txtPRID");
            // The header fields are sent along with the country's postback.
            c.PostBack("CountryID", "", D("CountryID", M.Country, "txtSupplier", M.Supplier, "txtPRDate", Today,
                "txtRefNo", "REQ-" + id, "txtRefDate", Today, "txtRemarks", "two lines"));
            AddRequestLine(c, M.P1, "3", "10", "B1");
            AddRequestLine(c, M.P2, "2", "20", "B2");
            Assert.Equal("71.5", c.Value("txtGrandTotal"));   // 30 + 40 + 5 % tax 3.5 - discounts 2
            c.PostBack("txtQty", "", D("txtCode", M.P1, "txtUnitPrice", "10", "txtQty", "1", "txtTax", "5"));
            Assert.Equal("71.5", c.Value("txtGrandTotal"));   // a line still in the footer is in no total

            // The warehouse is sent with the save click.
            c.Click("btnAdd", D("txtWareHouse", M.Warehouse));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            c.PostBack("lblFind");
            c.PostBack("txtPRID", "", D("txtPRID", id));
            Assert.Equal("REQ-" + id, c.Value("txtRefNo"));
            Assert.Equal(M.Supplier, c.Value("txtSupplier"));
            Assert.Equal(M.Warehouse, c.Value("txtWareHouse"));
            Assert.Equal("71.5", c.Value("txtGrandTotal"));
            Assert.Contains(M.P1, c.Html);
            Assert.Contains(M.P2, c.Html);
            // Two lines are stored; the third one left in the footer never was added.
            Assert.Equal(2, bllPurchaseRequest.SearchPR(id).Tables[1].Rows.Count);

            c.Get("/Purchase/PurchaseRequest.aspx");            // on a fresh form the totals come from the request's lines
            c.PostBack("lblFind");
            c.PostBack("txtPRID", "", D("txtPRID", id));
            // 70 is 3 x 10 + 2 x 20, before tax and discount.
            Assert.Equal("70", c.Value("txtRunningBalance"));
            Assert.Equal("3.5", c.Value("txtTotalTax"));
        }

        /// <summary>
        /// A saved request is found and its first line is edited from 3 to 7. The update stores the
        /// new quantity and keeps the order of the lines.
        /// </summary>
        [Fact]
        public void PurchaseRequest_EditedLine_IsReplacedOnUpdate()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseRequest.aspx");
            var id = c.Value("txtPRID");
            c.PostBack("CountryID", "", D("CountryID", M.Country, "txtSupplier", M.Supplier, "txtPRDate", Today,
                "txtRefNo", "REQ-" + id, "txtRefDate", Today));
            AddRequestLine(c, M.P1, "3", "10", "B1");
            AddRequestLine(c, M.P2, "2", "20", "B2");
            c.Click("btnAdd", D("txtWareHouse", M.Warehouse));

            c.PostBack("lblFind");
            c.PostBack("txtPRID", "", D("txtPRID", id));
            c.PostBack("lblEdit");
            Assert.Contains(M.P1, c.Html);                 // the first line is shown in edit mode
            // The first edit button in the grid belongs to P1's line, as the stored quantities
            // show afterwards.
            c.ClickImage("btnEdit");                       // edit the first line
            c.PostBack("txtQty", "", D("txtCode", M.P1, "txtName", "Item A", "txtBrand", M.Brand, "txtBatchNo", "B1",
                "txtUnitPrice", "10", "txtQty", "7", "txtTax", "5", "txtDiscount", "1"));
            Assert.Equal("3.5", c.Value("txtTotalTax"));         // 1.5 + 2 on the lines: the footer's line is in no total
            c.Click("btnUpdate");
            Assert.Equal("110", c.Value("txtRunningBalance"));   // 70 + 40: the line was replaced
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            Assert.Matches("btnAdd\" value=\"Save\"", c.Html);   // back in Add mode for the next request

            var lines = bllPurchaseRequest.SearchPR(id).Tables[1];
            // The edited line keeps its place: 7 first, then P2's 2.
            Assert.Equal(new[] { "7", "2" }, lines.Rows.Cast<DataRow>().Select(r => r["Qty"].ToString()));
        }

        /// <summary>
        /// Eleven lines spill onto a second grid page. After Find and Edit, the first line there is
        /// changed and the second deleted, and only the deleted one is gone from the stored
        /// request.
        /// </summary>
        [Fact]
        public void PurchaseRequest_LinesOnTheSecondGridPage_AreShownEditedAndDeleted()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseRequest.aspx");
            var id = c.Value("txtPRID");
            c.PostBack("CountryID", "", D("CountryID", M.Country, "txtSupplier", M.Supplier, "txtPRDate", Today,
                "txtRefNo", "REQ-" + id, "txtRefDate", Today));
            for (var i = 1; i <= 11; i++) AddRequestLine(c, M.P1, "1", "10", "L" + i);   // page 1: the placeholder and L1 to L9
            c.Click("btnAdd", D("txtWareHouse", M.Warehouse));

            c.PostBack("lblFind");
            c.PostBack("txtPRID", "", D("txtPRID", id));
            c.PostBack("lblEdit");
            // Page$2 is the grid's paging argument for its second page.
            c.PostBack("grdPurchaseRequest", "Page$2");
            Assert.Contains("<td>L10</td>", c.Html);
            c.ClickImage("btnEdit");                         // L10, the first line of page 2
            c.PostBack("txtQty", "", D("txtCode", M.P1, "txtName", "Item A", "txtBrand", M.Brand, "txtBatchNo", "L10",
                "txtUnitPrice", "10", "txtQty", "4", "txtTax", "5", "txtDiscount", "1"));
            c.Click("btnUpdate");
            c.Click(c.Target("$ctl03$btnDelete"));          // L11
            Assert.Equal("130", c.Value("txtRunningBalance"));   // L1 to L9 and L10 x 4
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);

            var lines = bllPurchaseRequest.SearchPR(id).Tables[1].Rows.Cast<DataRow>();
            // L1 to L10 stay in order and L11 is gone; L10 now holds 4.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "L" + i), lines.Select(r => r["BatchNo"].ToString()));
            Assert.Equal("4", lines.Last()["Qty"].ToString());
        }

        /// <summary>
        /// Saving with no lines shows the error and stores no header under the previewed number.
        /// </summary>
        [Fact]
        public void PurchaseRequest_WithNoLines_IsNotSaved()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseRequest.aspx");
            var id = c.Value("txtPRID");
            c.Click("btnAdd", D("txtSupplier", M.Supplier, "txtPRDate", Today, "txtRefNo", "none", "txtRefDate", Today));
            Assert.Equal("Error: No products in purchase Request. Please add atleast one product!", c.Messages);
            Assert.Equal(0, bllPurchaseRequest.SearchPR(id).Tables[0].Rows.Count);
        }

        // ---------------------------------------------------------------- purchase order

        // Picks brand, then product (price, batch, tax and discount follow), then the quantity (and the batch when given).
        static void FillOrderLine(WebClient c, string code, string qty, string batch = null)
        {
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand));
            c.PostBack("txtName", "", D("txtName", code));
            // The batch is sent only when one is given; otherwise the one the product choice
            // filled in stays.
            c.PostBack("txtQty", "", batch == null ? D("txtQty", qty) : D("txtQty", qty, "txtBatchNo", batch));
        }

        // Saves an order of P1 x qty1 and P2 (or code2) x qty2 on the order page and returns its number.
        static string SaveOrder(WebClient c, string date, string qty1, string qty2, string code2 = null, string batch1 = null, string batch2 = null)
        {
            // A fresh form each time; its previewed number is returned as the order's number.
            c.Get("/Purchase/PurchaseOrder.aspx");
            var id = c.Value("txtPOID");
            // The header fields go with the brand's postback, so they are on the form before the
            // lines are added.
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand, "txtPODate", date, "txtSupplier", M.Supplier,
                "txtWareHouse", M.Warehouse, "txtRefNo", "ORD-" + id, "txtRefDate", Today, "txtRemarks", "order"));
            FillOrderLine(c, M.P1, qty1, batch1);
            // lblSave adds the footer's line to the grid.
            c.Click("lblSave");
            // A null qty2 makes a one-line order.
            if (qty2 != null)
            {
                // code2 lets the second line be P1 again, so that one product can have two lines
                // with different batches.
                FillOrderLine(c, code2 ?? M.P2, qty2, batch2);
                c.Click("lblSave");
            }
            // The save message is left to the caller to check; a refused save still returns the
            // previewed number.
            c.Click("btnAdd");
            return id;
        }

        /// <summary>
        /// An order of P1 x 3 and P2 x 2 is saved, and its totals are checked on the page and in
        /// the stored header.
        /// </summary>
        [Fact]
        public void PurchaseOrder_SavedWithTwoLines_ShowsItsTotals()
        {
            var c = Client();
            var id = SaveOrder(c, Today, "3", "2");

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // After the save the form still shows the order.
            Assert.Equal(id, c.Value("txtPOID"));
            Assert.Equal("70", c.Value("txtRunningBalance"));     // 3 x 10 + 2 x 20
            Assert.Equal("1.5", c.Value("txtTotalTax"));          // 5 % of 30
            Assert.Equal("0.8", c.Value("txtTotalDiscount"));     // 2 % of 40
            // 70 + 1.5 - 0.8.
            Assert.Equal("70.7", c.Value("txtGrandTotal"));
            var header = bllPurchase.SearchPO(id).Tables[0].Rows[0];
            Assert.Equal(M.Warehouse, header["WarehouseID"].ToString());
            // The 2 % of 40 is stored as the header's TotalDiscount.
            Assert.Equal(0.8, Convert.ToDouble(header["TotalDiscount"]));

            c.Get("/Purchase/PurchaseOrder.aspx");              // shown on a fresh form
            c.PostBack("lblFind");
            c.PostBack("txtPOID", "", D("txtPOID", id));
            Assert.Equal("70", c.Value("txtRunningBalance"));
        }

        /// <summary>
        /// The first line is edited from 3 to 4. The stored total then counts tax 2 on the new 40
        /// and the discount of 0.8 on P2's 40.
        /// </summary>
        [Fact]
        public void PurchaseOrder_EditedLine_IsReplacedOnUpdate()
        {
            var c = Client();
            var id = SaveOrder(c, Today, "3", "2");
            c.PostBack("lblFind");
            c.PostBack("txtPOID", "", D("txtPOID", id));
            c.PostBack("lblEdit");
            c.ClickImage("btnEdit");
            FillOrderLine(c, M.P1, "4");
            Assert.Equal("1.5", c.Value("txtTotalTax"));        // 1.5 on the lines: the footer's line is in no total
            c.Click("btnUpdate");
            // 4 x 10 + 2 x 20.
            Assert.Equal("80", c.Value("txtRunningBalance"));
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);

            var ds = bllPurchase.SearchPO(id);
            Assert.Equal(new[] { "4", "2" }, ds.Tables[1].Rows.Cast<DataRow>().Select(r => r["Qty"].ToString()));
            Assert.Equal(81.2, Convert.ToDouble(ds.Tables[0].Rows[0]["TotalAmount"]));   // 80 + tax 2 - discount 2 % of 40
        }

        /// <summary>
        /// The same paging check as for requests, on the order page, done right after the save
        /// without a Find.
        /// </summary>
        [Fact]
        public void PurchaseOrder_LinesOnTheSecondGridPage_AreShownEditedAndDeleted()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseOrder.aspx");
            var id = c.Value("txtPOID");
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand, "txtPODate", Today, "txtSupplier", M.Supplier,
                "txtWareHouse", M.Warehouse, "txtRefNo", "ORD-" + id, "txtRefDate", Today));
            for (var i = 1; i <= 11; i++)                    // page 1: the placeholder and L1 to L9
            {
                FillOrderLine(c, M.P1, "1", "L" + i);
                c.Click("lblSave");
            }
            c.Click("btnAdd");

            // The saved order is still on the form, so Edit opens it directly.
            c.PostBack("lblEdit");
            c.PostBack("grdPurchaseOrder", "Page$2");
            Assert.Contains("<td>L10</td>", c.Html);
            c.ClickImage("btnEdit");                         // L10, the first line of page 2
            FillOrderLine(c, M.P1, "4", "L10");
            c.Click("btnUpdate");
            c.Click(c.Target("$ctl03$btnDelete"));          // L11
            Assert.Equal("130", c.Value("txtRunningBalance"));   // L1 to L9 and L10 x 4
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);

            var lines = bllPurchase.SearchPO(id).Tables[1].Rows.Cast<DataRow>();
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "L" + i), lines.Select(r => r["BatchNo"].ToString()));
            Assert.Equal("4", lines.Last()["Qty"].ToString());
        }

        /// <summary>
        /// A user from AdministrationTests who holds only the PurchaseOrder right saves an order
        /// dated five days back. The page refuses it and stores no header.
        /// </summary>
        [Fact]
        public void PurchaseOrder_DatedFiveDaysBack_IsRefusedForAUserWhoIsNoAdministrator()
        {
            var user = AdministrationTests.UserWithoutDelete(new[] { "PurchaseOrder" }, category: 2);

            var c = Client(user, "pw");
            // Five days back is past the four days the message allows.
            var id = SaveOrder(c, DateTime.Today.AddDays(-5).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "1", null);

            Assert.Equal("Error: Record can not be saved because Doc Date is more then 4 days old", c.Messages);
            Assert.Equal(0, bllPurchase.SearchPO(id).Tables[0].Rows.Count);
        }

        /// <summary>
        /// Saving an order with no lines gives a warning, not an error.
        /// </summary>
        [Fact]
        public void PurchaseOrder_WithNoLines_IsNotSaved()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseOrder.aspx");
            c.Click("btnAdd", D("txtPODate", Today, "txtSupplier", M.Supplier));
            Assert.Equal("Warning: No products in purchase order. Please add atleast one product!", c.Messages);
        }

        // ---------------------------------------------------------------- goods receipt note

        // Opens the GRN page on order po (type PO) in Add mode.
        static WebClient OpenReceipt(string po)
        {
            // The type goes first, so the reference list offers orders; choosing the order then
            // loads its lines.
            var c = Client();
            c.Get("/Purchase/GRN.aspx");
            c.PostBack("txtGRNType", "", D("txtGRNType", "PO"));
            c.PostBack("txtPORefNo", "", D("txtPORefNo", po));
            return c;
        }

        // Receives order po in full, the first line under batch batch1; returns the GRN number.
        static string Receive(string po, string batch1)
        {
            var c = OpenReceipt(po);
            var id = c.Value("txtGRNID");
            c.PostBack(c.Target("btnEdit"));
            c.PostBack(c.Target("btnUpdate"), "", D("txtBatchNo", batch1));
            c.Click("btnAdd", D("txtGRNDate", Today, "txtRemarks", "received"));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            return id;
        }

        /// <summary>
        /// An order of P1 x 3 and P2 x 2 is received in full in the order's warehouse. P1 comes in
        /// under the batch set at receipt and P2 under an empty batch. The purchase analysis then
        /// shows P2's 2 % discount.
        /// </summary>
        [Fact]
        public void GRN_ReceivingAnOrder_RaisesTheStockOfItsWarehouseByProductAndBatch()
        {
            var po = SaveOrder(Client(), Today, "3", "2");
            var batch = "G" + po;
            // The batch name carries the order number, so it is new. P2's empty batch is shared by
            // every receipt, hence the reading of before2.
            var before1 = Balance(M.P1, batch);
            var before2 = Balance(M.P2, "");

            var c = OpenReceipt(po);
            // The warehouse comes from the order.
            Assert.Equal(M.Warehouse, c.Value("txtWareHouse"));
            Assert.Equal("70.7", c.Value("txtTotalAmount"));     // 70 + 5 % tax of 30 - 2 % off 40
            // 2 % of P2's 40.
            Assert.Equal("0.8", c.Value("txtDiscount"));
            c.PostBack(c.Target("btnEdit"));
            c.PostBack(c.Target("btnUpdate"), "", D("txtBatchNo", batch));
            c.Click("btnAdd", D("txtGRNDate", Today));

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Equal(before1 + 3, Balance(M.P1, batch));
            // Only the first line was given a batch; P2 came in with none.
            Assert.Equal(before2 + 2, Balance(M.P2, ""));
            var analysis = bllPurchaseReports.LoadPurchaseAnalysis("", "", M.P2, M.Supplier, "", "Default", "Product Wise").Tables[0].Rows[0];
            Assert.Equal(Convert.ToDecimal(analysis["GrossAmount"]) * 2 / 100, Convert.ToDecimal(analysis["Discount"]));   // P2's 2 % on what came in
        }

        /// <summary>
        /// A receipt of 3 of P1 is updated to 1, leaving the balance 1 above its start. The old
        /// lines are taken back and the new ones posted.
        /// </summary>
        [Fact]
        public void GRN_Update_ReversesTheOldLinesAndTheBalanceFollows()
        {
            var po = SaveOrder(Client(), Today, "3", "2");
            var batch = "U" + po;
            var before = Balance(M.P1, batch);
            var id = Receive(po, batch);
            Assert.Equal(before + 3, Balance(M.P1, batch));

            var c = Client();
            c.Get("/Purchase/GRN.aspx");
            c.PostBack("lblFind");
            c.PostBack("txtGRNID", "", D("txtGRNID", id));
            Assert.Equal(po, c.Value("txtPORefNo"));           // the shown GRN names its order
            c.PostBack("lblEdit");
            c.PostBack(c.Target("btnEdit"));
            c.PostBack(c.Target("btnUpdate"), "", D("txtQty", "1"));
            Assert.Equal("49.7", c.Value("txtTotalAmount"));   // 10 + 40 + 5 % tax 0.5 - 2 % off 40
            c.Click("btnAdd");

            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            Assert.Matches("btnAdd\" value=\"Save\"", c.Html);
            Assert.Equal(before + 1, Balance(M.P1, batch));
            // Both lines are still stored after the update.
            Assert.Equal(2, bllGoodsReceiptNote.SearchGRN(id).Tables[1].Rows.Count);
        }

        /// <summary>
        /// An order stays on offer until all of it has come in. Receipts are matched to the order's
        /// lines by product and batch.
        /// </summary>
        [Fact]
        public void GRN_OrderIsPendingUntilFullyReceived()
        {
            var po = SaveOrder(Client(), Today, "3", null);
            var c = OpenReceipt(po);
            c.PostBack(c.Target("btnEdit"));
            // 2 of the 3 come in first.
            c.PostBack(c.Target("btnUpdate"), "", D("txtQty", "2"));
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            c = OpenReceipt(po);
            Assert.Equal("10.5", c.Value("txtTotalAmount"));   // 1 of 3 still to receive: 10 + 5 % tax
            // The second receipt takes the remaining 1, as offered.
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            c.Get("/Purchase/GRN.aspx");
            c.PostBack("txtGRNType", "", D("txtGRNType", "PO"));
            // Once fully received, the order is no longer in the list for type PO.
            Assert.DoesNotContain(c.Options("txtPORefNo"), o => o.Key == po);

            // Receipts are matched to the order's lines by product and batch: X 2 is still owed after Y 3 came in.
            var (x, y) = ("X" + po, "Y" + po);
            // Two lines of P1: X x 2 and Y x 3.
            po = SaveOrder(Client(), Today, "2", "3", M.P1, x, y);
            c = OpenReceipt(po);
            c.PostBack(c.Target("btnEdit"));
            c.PostBack(c.Target("btnUpdate"), "", D("txtQty", "0"));   // nothing of the X line comes in
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            c = OpenReceipt(po);
            Assert.Contains("<td>" + x + "</td>", c.Html);
            Assert.DoesNotContain("<td>" + y + "</td>", c.Html);
            Assert.Equal("21", c.Value("txtTotalAmount"));     // 2 x 10 + 5 % tax
            // The pending rows for this order hold only X: 2 ordered, 0 received.
            var pending = ((DataSet)bllPurchaseReports.LoadPendingGRN("", "", M.Warehouse, "PO")).Tables[0].Rows.Cast<DataRow>().Where(r => r["DocID"].ToString() == po);
            Assert.Equal(new[] { (x, 2m, 0m) }, pending.Select(r => (r["BatchNo"].ToString(), Convert.ToDecimal(r["Qty"]), Convert.ToDecimal(r["ReceivedQty"]))));
        }

        /// <summary>
        /// A transfer is written straight into the database, with one P1 line of 4 under a batch
        /// named after refNo in the Masters warehouse. A GRN of type Inventory receives it.
        /// Updating the GRN without changes leaves the balance at 4.
        /// </summary>
        [Fact]
        public void GRN_ReceivingATransfer_RaisesTheStockOfItsDestinationAndItsUpdateKeepsIt()
        {
            var refNo = "PurT" + DateTime.Now.Ticks;
            // MAX + 1 gives the next TransferID, and the row is found again by its unique RefNo.
            Db.Execute("INSERT INTO M_TransferExternal (TransferID, TransferDate, SWHID, RefNo, Status) SELECT COALESCE(MAX(TransferID), 0) + 1, CURDATE(), @p0, @p1, 'Save' FROM M_TransferExternal", M.Warehouse, refNo);
            var transfer = Db.Scalar("SELECT TransferID FROM M_TransferExternal WHERE RefNo = @p0", refNo);
            Db.Execute("INSERT INTO D_TransferExternal (TransferID, ProductID, UnitPrice, BalanceQty, BatchNo, TransferQty, WHID) VALUES (@p0, @p1, 10, 9, @p2, 4, @p3)", transfer, M.P1, refNo, M.Warehouse);

            var c = Client();
            c.Get("/Purchase/GRN.aspx");
            var id = c.Value("txtGRNID");
            c.PostBack("txtGRNType", "", D("txtGRNType", "Inventory"));
            c.PostBack("txtPORefNo", "", D("txtPORefNo", transfer));
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // The batch is new, so 4 is the whole balance.
            Assert.Equal(4, Balance(M.P1, refNo));

            c.PostBack("lblFind");
            c.PostBack("txtGRNID", "", D("txtGRNID", id));
            c.PostBack("lblEdit");
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // Still 4 and not 8: the update does not add the receipt a second time.
            Assert.Equal(4, Balance(M.P1, refNo));
        }

        /// <summary>
        /// An unknown GRN number and two saves without lines each show their own message.
        /// </summary>
        [Fact]
        public void GRN_UnknownNumber_AndASaveWithNoLines_ShowTheirMessages()
        {
            var c = Client();
            c.Get("/Purchase/GRN.aspx");
            c.PostBack("lblFind");
            c.PostBack("txtGRNID", "", D("txtGRNID", "987654321"));
            Assert.Equal("Error: No GRN found against PO No. 987654321 !", c.Messages);

            c.Get("/Purchase/GRN.aspx");
            c.PostBack("txtGRNType", "", D("txtGRNType", "PO"));
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Error: No products in GRN. Please add atleast one product!", c.Messages);

            c = OpenReceipt(SaveOrder(Client(), Today, "1", null));   // an order's lines, then no order
            // Clearing the order after its lines were loaded leaves the save with no lines to
            // store.
            c.PostBack("txtPORefNo", "", D("txtPORefNo", ""));
            c.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Error: No products in GRN. Please add atleast one product!", c.Messages);
        }

        /// <summary>
        /// Deleting P2's line before saving receives only P1 and stores one line.
        /// </summary>
        [Fact]
        public void GRN_DeletedLine_IsLeftOutOfTheReceipt()
        {
            var po = SaveOrder(Client(), Today, "3", "2");
            var before = Balance(M.P2, "");
            var c = OpenReceipt(po);
            var id = c.Value("txtGRNID");
            c.ClickImage("$ctl03$btnDelete");                  // P2's line
            Assert.Equal("31.5", c.Value("txtTotalAmount"));   // 3 x 10 + 5 % tax
            c.Click("btnAdd", D("txtGRNDate", Today));

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // P2's balance is unchanged.
            Assert.Equal(before, Balance(M.P2, ""));
            Assert.Equal(1, bllGoodsReceiptNote.SearchGRN(id).Tables[1].Rows.Count);
        }

        // ---------------------------------------------------------------- purchase return

        [Fact]
        public void PurchaseReturn_PartOfAReceivedLine_LowersTheBalance()
        {
            // An order of P1 x 5 and P2 x 2 is received under a new batch. A return on that GRN
            // drops P2, returns 2 of P1, and is later edited down to 1.
            var po = SaveOrder(Client(), Today, "5", "2");
            var batch = "R" + po;
            var grn = Receive(po, batch);
            var before = Balance(M.P1, batch);

            var c = Client();
            c.Get("/Purchase/PurchaseReturn.aspx");
            var id = c.Value("txtPRID");
            // The type goes first, so the list offers receipts; choosing the GRN lists its
            // received lines.
            c.PostBack("txtReturnType", "", D("txtReturnType", "GRN"));
            c.PostBack("txtPOID", "", D("txtPOID", grn));
            Assert.Contains(M.P1, c.Html);                   // both received lines are listed
            Assert.Contains(M.P2, c.Html);
            c.Click(c.Target("$ctl04$btnDelete"));          // drop P2's line
            c.Click(c.Target("$ctl03$btnDelete"));          // and return only part of P1's
            // P1 is picked again in the footer with quantity 2 under the received batch.
            c.PostBack("txtName", "", D("txtName", M.P1));
            c.PostBack("txtQty", "", D("txtQty", "2", "txtBatchNo", batch));
            c.Click("btnInsert");
            // 2 x 10.
            Assert.Equal("20", c.Value("txtGrandTotal"));
            c.Click("btnAdd", D("txtSupplier", M.Supplier, "txtWareHouse", M.Warehouse, "txtPOReturnDate", Today));

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.Equal(before - 2, Balance(M.P1, batch));

            c.PostBack("lblFind");
            c.PostBack("txtPRID", "", D("txtPRID", id));     // shown again by its number
            Assert.Equal(Today, c.Value("txtPOReturnDate"));
            Assert.Equal(grn, c.Value("txtPOID"));
            Assert.Equal("1", c.Value("ctl00$ContentPlaceHolder1$txtTotalTax"));   // 5 % of 20
            Assert.DoesNotContain(M.P2, c.Html);
            // Only P1's line is stored.
            Assert.Equal(new[] { M.P1 }, bllPurchaseReturn.ShowData(id).Tables[1].Rows.Cast<DataRow>().Select(r => r["ProductCode"].ToString()));

            c.PostBack("lblEdit");                           // edited: the line returns 1 instead of 2
            c.ClickImage("btnEdit");
            c.PostBack("txtName", "", D("txtName", M.P1));
            c.PostBack("txtQty", "", D("txtQty", "1", "txtBatchNo", batch));
            c.Click("btnUpdate");
            // 1 x 10.
            Assert.Equal("10", c.Value("txtGrandTotal"));
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            Assert.Matches("btnAdd\" value=\"Save\"", c.Html);
            // The update gave back the earlier 2 and took out 1, so the balance is one below its
            // start.
            Assert.Equal(before - 1, Balance(M.P1, batch));
            Assert.Equal(new[] { "1" }, bllPurchaseReturn.ShowData(id).Tables[1].Rows.Cast<DataRow>().Select(r => r["Qty"].ToString()));
        }

        /// <summary>
        /// Paging on the return page: of eleven lines, the one with quantity 10 comes first on page
        /// 2, and deleting it takes its 100 off the total.
        /// </summary>
        [Fact]
        public void PurchaseReturn_LineOnTheSecondGridPage_IsTheOneDeleted()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseReturn.aspx");
            for (var q = 1; q <= 11; q++)                    // q x 10: behind the blank first row, lines 10 and 11 are on page 2
                c.Click("btnInsert", D("txtName", M.P1, "txtUnitPrice", "10", "txtQty", q.ToString(), "txtTotalTax", "0", "txtDiscount", "0", "txtAmount", (q * 10).ToString()));
            // 10 x (1 + 2 + ... + 11) = 10 x 66.
            Assert.Equal("660", c.Value("txtGrandTotal"));
            c.PostBack("grdPurchaseReturn", "Page$2");
            c.Click(c.Target("$ctl02$btnDelete"));          // the line of 10
            // 660 - 100.
            Assert.Equal("560", c.Value("txtGrandTotal"));
        }

        /// <summary>
        /// An empty return is refused and stores no header under the previewed number.
        /// </summary>
        [Fact]
        public void PurchaseReturn_WithNoLines_IsNotSaved()
        {
            var c = Client();
            c.Get("/Purchase/PurchaseReturn.aspx");
            var id = c.Value("txtPRID");
            c.Click("btnAdd", D("txtSupplier", M.Supplier, "txtWareHouse", M.Warehouse, "txtPOReturnDate", Today));
            Assert.Equal("Error: No products in purchase Return. Please add atleast one product!", c.Messages);
            Assert.Equal(0, bllPurchaseReturn.ShowData(id).Tables[0].Rows.Count);
        }
    }
}
