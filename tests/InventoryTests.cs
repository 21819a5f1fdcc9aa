/*
 * Tests external transfers over HTTP, from the transfer page through a GRN of type Inventory, and
 * saves external and internal transfers straight through their BLL classes. One Masters set is
 * built through a Lazy and shared by every test in the class. The constructor touches it so that
 * its rows exist before any page lists them. Every test moves stock of the same product, so source
 * balances are read before an action and compared after it. Warehouses that held none of the
 * product before the test are checked against absolute quantities. PurchaseTests reuses Today for
 * its dates.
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
    // External transfers over HTTP (the stock leaves the source warehouse; the GRN of type Inventory brings it in
    // at the destination) and internal transfers through their BLL.
    public class InventoryTests
    {
        /// <summary>
        /// Formatted with the invariant culture, so the date text posted to pages and compared with
        /// stored dates is the same on any machine.
        /// </summary>
        internal static readonly string Today = DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        // Two warehouses, a brand and a product (7 a piece) with opening stock in the source: B1 x 50, B2 x 20.
        sealed class Masters
        {
            /// <summary>
            /// Source and Destination hold warehouse IDs as Warehouse returns them; Brand holds the
            /// brand's name and Product the product's code, the values the footer posts.
            /// </summary>
            public string Source, Destination, Brand, Product;

            public static Masters Create()
            {
                // The tick count makes every name unique, so a run does not collide with rows left
                // by an earlier run against the same database.
                var n = DateTime.Now.Ticks.ToString();
                var m = new Masters { Brand = "InvBrand" + n, Product = "IV" + n };
                m.Source = Warehouse("InvSrc" + n);
                m.Destination = Warehouse("InvDst" + n);
                // The next brand ID is taken before the save and reused as the product's Brand.
                var brandId = BllCommon.GetMaxId("M_Brands", "BrandId");
                Assert.True(BllBrand.SaveUpdateBrand(brandId, m.Brand, true));
                // Opening stock goes in as a table with one row per warehouse and batch, all
                // columns text. Its two rows, 50 + 20, add up to the ProductOpening of 70.
                var opening = new DataTable();
                opening.Columns.Add("warehouseid"); opening.Columns.Add("productbalance"); opening.Columns.Add("BatchNo");
                opening.Rows.Add(m.Source, "50", "B1");
                opening.Rows.Add(m.Source, "20", "B2");
                Assert.True(BllProducts.SaveUpdateProduct(new MdlProducts { PkProductId = m.Product, ProductName = "Inv item " + n, UnitPrice = 7,
                    FkSupplier = int.Parse(brandId), Brand = brandId, UOMPurchase = "", UOMSale = "", AddUser = "admin", ProductOpening = 70,
                    dtProductBalance = opening }, true));
                return m;
            }
        }

        /// <summary>
        /// Lazy runs Masters.Create on the first use of M and shares the result. xUnit builds a new
        /// class instance for each test, so an instance field would create the masters again every
        /// time. If Create throws, the Lazy keeps the exception and every test fails with it.
        /// </summary>
        static readonly Lazy<Masters> Lazy = new Lazy<Masters>(Masters.Create);
        static Masters M => Lazy.Value;

        public InventoryTests()
        {
            Assert.NotNull(M.Product);   // made before any page lists them
        }

        /// <summary>
        /// Saves a warehouse named name under the next PK_WHID and returns that ID as text. The ID
        /// is read before the save, so it is the one the new row gets.
        /// </summary>
        internal static string Warehouse(string name)
        {
            var id = BllCommon.GetMaxId("M_WareHouse", "PK_WHID");
            Assert.True(BllWareHouse.SaveUpdateWh(new MdlWareHouse { PkWhid = int.Parse(id), WhName = name, WhLocation = "", AddUser = "admin" }, true));
            return id;
        }

        // The transfer page in Add mode with the source warehouse chosen.
        static WebClient Open()
        {
            // Each call starts its own logged-in session, so page state from another test does not
            // carry over.
            var c = WebClient.LoggedIn();
            c.Get("/Inventory/ExternalTransfer.aspx");
            // The source is posted as a change of the list. After this, the first test expects the
            // reference number to start with IET-, the source ID and a dash.
            c.PostBack("txtWHLocation", "", D("txtWHLocation", M.Source));
            return c;
        }

        // Picks brand, product and batch in the footer (the batch's balance shows), then adds the line.
        static void AddLine(WebClient c, string batch, string qty)
        {
            // Brand, product and batch are posted one at a time, in that order, each as its own
            // change event.
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand));
            c.PostBack("txtName", "", D("txtName", M.Product));
            c.PostBack("txtBatchNo", "", D("txtBatchNo", batch));
            // The shown balance must equal Db.Balance for the same product, batch and source,
            // written with the invariant culture, e.g. "50" for B1 before any transfer.
            Assert.Equal(Db.Balance(M.Product, batch, M.Source).ToString(CultureInfo.InvariantCulture), c.Value("txtBalanceQty"));
            // Quantity and destination are sent with the insert click, so the destination is set
            // per line.
            c.Click("btnInsert", D("txtQty", qty, "txtWHID", M.Destination));
        }

        // A transfer saved through the BLL as the page saves it; returns its ID.
        internal static string SaveTransfer(string source, string destination, string product, params (string Batch, string Qty)[] lines)
        {
            // Tables[2] of LoadTransferExternal gives the line columns. Rows are added by
            // position: "new", product, two blanks, price 7, batch, a blank, quantity and
            // destination.
            var table = bllTransferExternal.LoadTransferExternal().Tables[2];
            foreach (var line in lines) table.Rows.Add("new", product, "", "", "7", line.Batch, "", line.Qty, destination);
            // TotalQty is the sum of the line quantities, e.g. ("B1", "2") and ("B2", "3") give 5.
            var transfer = new mdlTransferExternal { TransferDate = Today, SWHID = source, SupplierID = "0", Status = "Save", AddUser = "admin",
                RefNo = "T", Remarks = "", TotalQty = lines.Sum(l => double.Parse(l.Qty)), dtTransferExternal = table };
            Assert.True(bllTransferExternal.SaveTransferExternal(transfer, "SaveMaster"));
            // The ID is read from the model after the save, so the caller gets the number the
            // transfer was stored under.
            return transfer.TransferID;
        }

        /// <summary>
        /// B1 x 4 and B2 x 1 leave the source, and a GRN of type Inventory on the saved transfer
        /// brings the same batches into the destination. Editing the received transfer afterwards
        /// must fail and change nothing.
        /// </summary>
        [Fact]
        public void Transfer_TwoLines_LowerTheSource_AndTheInventoryGRNRaisesTheDestination()
        {
            var before = new[] { Db.Balance(M.Product, "B1", M.Source), Db.Balance(M.Product, "B2", M.Source) };
            var c = Open();
            Assert.StartsWith("IET-" + M.Source + "-", c.Value("txtRefNo"));
            AddLine(c, "B1", "4");
            AddLine(c, "B2", "1");
            // 4 + 1, summed by the page as the lines are added.
            Assert.Equal("5", c.Value("txtTotalQty"));
            c.Click("btnAdd", D("txtTransferDate", Today, "txtRemarks", "two lines"));

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            var id = c.Value("txtTransferID");
            Assert.Equal(new[] { before[0] - 4, before[1] - 1 }, new[] { Db.Balance(M.Product, "B1", M.Source), Db.Balance(M.Product, "B2", M.Source) });

            var g = WebClient.LoggedIn();
            g.Get("/Purchase/GRN.aspx");
            g.PostBack("txtGRNType", "", D("txtGRNType", "Inventory"));
            // The transfer's ID is picked as the GRN's reference, so the receipt takes its lines
            // from that transfer.
            g.PostBack("txtPORefNo", "", D("txtPORefNo", id));
            g.Click("btnAdd", D("txtGRNDate", Today));
            Assert.Equal("Success: Record has been saved successfully!", g.Messages);
            // Absolute values hold because no other test in this class receives into this
            // destination.
            Assert.Equal(new[] { 4.0, 1.0 }, new[] { Db.Balance(M.Product, "B1", M.Destination), Db.Balance(M.Product, "B2", M.Destination) });

            // A received transfer is no longer updated: the stock stays as it was.
            c.PostBack("lblEdit");
            // ctl03 is the grid's second data row, B2's line, as the totals in the next test show.
            c.Click(c.Target("ctl03$btnDelete"));
            c.Click("btnAdd");
            Assert.Equal("Error: A problem has occurred while updating data!", c.Messages);
            // The source balances are the same as right after the save: nothing went back for the
            // removed line.
            Assert.Equal(new[] { before[0] - 4, before[1] - 1 }, new[] { Db.Balance(M.Product, "B1", M.Source), Db.Balance(M.Product, "B2", M.Source) });
            Assert.Equal(2, bllTransferExternal.SearchTransfer(id).Tables[1].Rows.Count);
        }

        /// <summary>
        /// A transfer of B1 x 2 and B2 x 3 saved through the BLL is found on the page and loses its
        /// B2 line. Its B1 line survives an attempt to delete it too, and the transfer is updated,
        /// so only B1's 2 stay out of the source.
        /// </summary>
        [Fact]
        public void Transfer_EditedWithALineDeleted_TotalCountsTheFirstLine_AndTheBalanceFollows()
        {
            var before = new[] { Db.Balance(M.Product, "B1", M.Source), Db.Balance(M.Product, "B2", M.Source) };
            var id = SaveTransfer(M.Source, M.Destination, M.Product, ("B1", "2"), ("B2", "3"));
            var c = WebClient.LoggedIn();
            c.Get("/Inventory/ExternalTransfer.aspx");
            c.PostBack("lblFind");
            // In Find mode the ID is posted as a change of txtTransferID, which loads the transfer
            // and puts its source back in txtWHLocation.
            c.PostBack("txtTransferID", "", D("txtTransferID", id));
            Assert.Equal(M.Source, c.Value("txtWHLocation"));
            c.PostBack("lblEdit");
            c.Click(c.Target("ctl03$btnDelete"));
            // Removing ctl03, the second row, leaves the first line's 2 as the total.
            Assert.Equal("2", c.Value("txtTotalQty"));
            // The last line stays (the grid would lose the footer that adds lines).
            c.Click(c.Target("ctl02$btnDelete"));
            Assert.Equal("Warning: A transfer needs at least one product. Please add another before deleting this one!", c.Messages);
            Assert.Equal("2", c.Value("txtTotalQty"));
            c.Click("btnAdd");

            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // B2 equals its value from before the save because its 3 are back in the source, while
            // B1 is still 2 lower.
            Assert.Equal(new[] { before[0] - 2, before[1] }, new[] { Db.Balance(M.Product, "B1", M.Source), Db.Balance(M.Product, "B2", M.Source) });
            Assert.Single(bllTransferExternal.SearchTransfer(id).Tables[1].Rows);
        }

        /// <summary>
        /// Choosing B1 fills the footer. Choosing no batch after that must bring the page back with
        /// balance, price and brand cleared, not an error page.
        /// </summary>
        [Fact]
        public void Transfer_BatchWithNoBalanceRow_ClearsTheLineInsteadOfFailing()
        {
            var c = Open();
            c.PostBack("txtBrand", "", D("txtBrand", M.Brand));
            c.PostBack("txtName", "", D("txtName", M.Product));
            c.PostBack("txtBatchNo", "", D("txtBatchNo", "B1"));
            c.PostBack("txtBatchNo", "", D("txtBatchNo", ""));

            // The title shows that the page itself came back.
            Assert.Contains("External Transfer", c.Html);
            Assert.Equal(new[] { "", "", "" }, new[] { c.Value("txtBalanceQty"), c.Value("txtUnitPrice"), c.Value("txtBrand") });
        }

        /// <summary>
        /// The ID a new form shows is only a preview. A transfer saved first takes it, and the
        /// page's save then moves on to the next ID without touching that transfer.
        /// </summary>
        [Fact]
        public void Transfer_SavedAfterAnotherWasSavedMeanwhile_GetsTheNextFreeID()
        {
            var c = Open();
            var preview = c.Value("txtTransferID");
            var other = SaveTransfer(M.Source, M.Destination, M.Product, ("B1", "1"));
            Assert.Equal(preview, other);
            AddLine(c, "B2", "1");
            c.Click("btnAdd", D("txtTransferDate", Today));

            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // E.g. if the preview 12 is taken by the other save, the page's transfer is saved as
            // 13.
            Assert.Equal((int.Parse(other) + 1).ToString(), c.Value("txtTransferID"));
            // The other transfer still holds only its own B1 line, so the page's save did not
            // write into it.
            Assert.Equal("B1", bllTransferExternal.SearchTransfer(other).Tables[1].Rows.Cast<DataRow>().Single()["BatchNo"]);
        }

        /// <summary>
        /// The page is opened only to check that it renders. An internal transfer of 3 from the
        /// source's B1 to a new warehouse is then saved through the BLL.
        /// </summary>
        [Fact]
        public void InternalTransfer_ThroughItsBll_MovesTheQuantityToTheOtherWarehouse()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Inventory/InternalTransfer.aspx");
            Assert.Contains("<h2>Internal Transfer</h2>", c.Html);

            var to = Warehouse("InvInt" + DateTime.Now.Ticks);
            var before = Db.Balance(M.Product, "B1", M.Source);
            // The next free TransferID, used both for the transfer and for its line.
            var id = BllCommon.GetMaxId("M_TransferInternal", "TransferID");
            var lines = bllTransferInternal.LoadTransferInternal();
            // Columns by position: ID, product, a blank, brand, price 7, the current B1 balance as
            // invariant text, quantity 3, then the from and to warehouses.
            lines.Rows.Add(id, M.Product, "", M.Brand, "7", before.ToString(CultureInfo.InvariantCulture), "3", M.Source, to);
            Assert.True(bllTransferInternal.SaveTransferInternal(new mdlTransferInternal { TransferID = id, TransferDate = Today, RefNo = "INT",
                Status = "Save", AddUser = "admin", TotalQty = 3, dtTransferInternal = lines }, "SaveMaster"));

            Assert.Equal(before - 3, Db.Balance(M.Product, "B1", M.Source));
            // The new warehouse held none of the product, so it has exactly the 3.
            Assert.Equal(3, Db.Balance(M.Product, "B1", to));
            var found = bllTransferInternal.SearchTransferInternal(id);
            // The date comes back as the same dd/MM/yyyy text that was saved, and the quantity
            // comes back as text.
            Assert.Equal(Today, found.Tables[0].Rows[0]["TransferDate"]);
            Assert.Equal("3", found.Tables[1].Rows[0]["TransferQty"]);
        }
    }
}
