/*
 * Creates, edits and deletes brands, points of sale, products with opening stock rows, and
 * salesmen through their pages, then confirms the results in the grid HTML and in direct database
 * queries. Suppliers and warehouses go through their BLL calls only. One class-wide Tag marks
 * every name created in this run, and fixtures such as warehouses, brands and countries are saved
 * first under IDs from GetMaxId. A user built by AdministrationTests.UserWithoutDelete shows that
 * deletes are refused on three pages while the rows stay in the database.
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
    // Brands, points of sale, products (with their opening stock) and salesmen over HTTP, as a user does
    // them; suppliers and warehouses through their BLL calls.
    public class DefinitionsTests
    {
        /// <summary>
        /// Static, so it is computed once and shared by every test in the class. For example, ticks
        /// ending in 63876543219 give "876543219".
        /// </summary>
        private static readonly string Tag = (DateTime.Now.Ticks % 1000000000).ToString();

        private static string NewWareHouse()
        {
            // The next free warehouse ID is also used in the name, so warehouses saved in one run
            // differ.
            var id = BllCommon.GetMaxId("M_WareHouse", "PK_WHID");
            Assert.True(BllWareHouse.SaveUpdateWh(new MdlWareHouse { PkWhid = int.Parse(id), WhName = "WH " + Tag + id, WhLocation = "Dock", AddUser = "admin" }, true));
            return id;
        }

        // A user (password "pw") who may only view these forms.
        [Fact]
        public void Brand_AddedThenRenamed_OnThePage()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Brands.aspx");
            // The page shows the ID the next brand will get. After the save the box must move on
            // to a new one.
            var id = c.Value("txtBrandID");
            c.Click("btnAdd", new Dictionary<string, string> { ["txtBrandName"] = "Brand " + Tag });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            Assert.NotEqual(id, c.Value("txtBrandID"));

            // RowOf gives the row index of the cell text, and Select$ with that index loads the
            // row back into the form.
            c.PostBack("grdBrand", "Select$" + c.RowOf("grdBrand", "Brand " + Tag));
            Assert.Equal(id, c.Value("txtBrandID"));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtBrandName"] = "Brand R&D " + Tag });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // The row's cells are the command link text, the ID and the decoded name, so "R&D" is
            // compared as plain text.
            Assert.Equal(new[] { "Edit", id, "Brand R&D " + Tag }, c.Rows("grdBrand")[c.RowOf("grdBrand", id)]);

            // Selected and updated again unchanged, the name keeps its ampersand (the grid cell holds it HTML-encoded).
            c.PostBack("grdBrand", "Select$" + c.RowOf("grdBrand", id));
            // A click with nothing overridden resubmits the loaded values.
            c.Click("btnAdd");
            Assert.Equal("Brand R&D " + Tag, BllBrand.LoadGridData().Select("[Brand ID] = " + id).Single()["Brand Name"]);
        }

        [Fact]
        public void Brand_SavedWithAnIdAnotherUserTookFirst_IsRefused()
        {
            var first = WebClient.LoggedIn();
            var second = WebClient.LoggedIn();
            // Both sessions open the page before either saves, so both forms hold the same next
            // ID.
            first.Get("/Definitions/Brands.aspx");
            second.Get("/Definitions/Brands.aspx");
            first.Click("btnAdd", new Dictionary<string, string> { ["txtBrandName"] = "First " + Tag });
            second.Click("btnAdd", new Dictionary<string, string> { ["txtBrandName"] = "Second " + Tag });

            // The second save reuses the ID the first one took and is refused.
            Assert.Equal("Error: A problem has occurred while saving data!", second.Messages);
            // The name is quoted in the filter expression, and no brand with it may exist.
            Assert.Empty(BllBrand.LoadGridData().Select("[Brand Name] = 'Second " + Tag + "'"));
        }

        [Fact]
        public void DeleteBrand_RemovesIt_AndReturnsTheRest()
        {
            var id = BllCommon.GetMaxId("M_Brands", "BrandId");
            Assert.True(BllBrand.SaveUpdateBrand(id, "Gone " + Tag, true));
            // DeleteBrand returns the brands that remain, which must be some rows but not this ID.
            var rest = BllBrand.DeleteBrand(id);
            Assert.True(rest.Rows.Count > 0);
            Assert.Empty(rest.Select("[Brand ID] = " + id));
        }

        [Fact]
        public void Pos_AddedEditedAndDeleted_WithCountryAndCity()
        {
            var country = BllCommon.GetMaxId("Country", "CountryId");
            Assert.True(BllCountry.SaveUpdateCountry(country, "Land " + Tag, true));
            var city = BllCommon.GetMaxId("City", "CityId");
            Assert.True(BllCity.SaveUpdateCity(city, "Town " + Tag, country, true));
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Pos.aspx");
            var id = c.Value("txtPosID");

            // Posting back the chosen country refills the city list. Options are ID to name pairs.
            c.PostBack("txtPosCountry", "", new Dictionary<string, string> { ["txtPosCountry"] = country });
            Assert.Contains(new KeyValuePair<string, string>(city, "Town " + Tag), c.Options("txtPosCity"));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtPosName"] = "Shop " + Tag, ["txtPosCity"] = city });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // Skip(1) drops the command cell, leaving ID, name, country, city and an empty
            // address.
            Assert.Equal(new[] { id, "Shop " + Tag, "Land " + Tag, "Town " + Tag, "" }, c.Rows("GridView1")[c.RowOf("GridView1", "Shop " + Tag)].Skip(1));
            // The saved point of sale gets a WHID equal to its own ID.
            Assert.Equal(id, Db.Query("SELECT WHID FROM M_Pos WHERE PK_POSID = @p0", id).Rows[0][0].ToString());

            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", "Shop " + Tag));
            Assert.Equal(city, c.Value("txtPosCity"));
            Assert.Equal("", c.Value("txtAddress"));
            c.Click("btnAdd", new Dictionary<string, string> { ["txtAddress"] = "1 Main St" });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            // Cell 5 is the address, counting the command cell as 0.
            Assert.Equal("1 Main St", c.Rows("GridView1")[c.RowOf("GridView1", "Shop " + Tag)][5]);

            c.PostBack("GridView1", "Delete$" + c.RowOf("GridView1", "Shop " + Tag));
            // RowOf gives -1 once no row has the text.
            Assert.Equal(-1, c.RowOf("GridView1", "Shop " + Tag));
            Assert.Equal(0, Db.Query("SELECT PK_POSID FROM M_Pos WHERE PK_POSID = @p0", id).Rows.Count);
        }

        [Fact]
        public void Product_WithTwoOpeningRows_EditedAndDeleted_StockFollows()
        {
            var wh = NewWareHouse();
            var brand = BllCommon.GetMaxId("M_Brands", "BrandId");
            Assert.True(BllBrand.SaveUpdateBrand(brand, "PBrand " + Tag, true));
            var code = "P&" + Tag;   // an ampersand, HTML-encoded in the grid cells
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Products.aspx");
            // Two opening rows are added from the footer before the product exists. Their total, 3
            // + 2, equals the opening of 5 entered next.
            foreach (var row in new[] { ("B1", "3"), ("B2", "2") })
                c.Click("btnInsertRow", new Dictionary<string, string> { ["txtWareHouseName"] = wh, ["txtBatchNo"] = row.Item1, ["txtProductBalance"] = row.Item2 });
            c.Click("btnAdd", new Dictionary<string, string>
            {
                ["txtProductID"] = code, ["txtProductName"] = "Widget", ["txtBrand"] = brand, ["txtProductOpening"] = "5",
                ["txtUOMPurchase"] = "Box", ["txtUOMSale"] = "Piece", ["txtMaxLimit"] = "50", ["txtMinLimit"] = ""
            });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);
            // Balance sums M_ProductBalance for one product, batch and warehouse.
            Assert.Equal(3, Db.Balance(code, "B1", wh));
            Assert.Equal(2, Db.Balance(code, "B2", wh));

            // Edit: both opening rows show, and a third can be added from the footer.
            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", code));
            Assert.Equal(brand, c.Value("txtBrand"));
            Assert.Equal(new[] { "50", "Box", "Piece" }, new[] { c.Value("txtMaxLimit"), c.Value("txtUOMPurchase"), c.Value("txtUOMSale") });
            // Whitespace is stripped so that the cells match whatever the page's formatting.
            var opening = Regex.Replace(c.Html, "\\s+", "");
            Assert.Contains("<td>B1</td>", opening);
            Assert.Contains("<td>B2</td>", opening);
            // A third row is added while editing. Saving must store its 4 without changing B1 and
            // B2.
            c.Click("btnInsertRow", new Dictionary<string, string> { ["txtWareHouseName"] = wh, ["txtBatchNo"] = "B3", ["txtProductBalance"] = "4" });
            c.Click("btnAdd", new Dictionary<string, string> { ["txtProductName"] = "Widget Plus" });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            Assert.Equal(new[] { 3.0, 2.0, 4.0 }, new[] { Db.Balance(code, "B1", wh), Db.Balance(code, "B2", wh), Db.Balance(code, "B3", wh) });
            Assert.Equal("Widget Plus", Db.Query("SELECT ProductName FROM M_Products WHERE PK_ProductID = @p0", code).Rows[0][0]);

            c.PostBack("GridView1", "Delete$" + c.RowOf("GridView1", code));
            Assert.Equal(-1, c.RowOf("GridView1", code));
            // After the product is deleted, each batch sums to 0 because no balance rows are left.
            Assert.Equal(new[] { 0.0, 0.0, 0.0 }, new[] { Db.Balance(code, "B1", wh), Db.Balance(code, "B2", wh), Db.Balance(code, "B3", wh) });
        }

        [Fact]
        public void Product_OpeningRowEditedInPlace_StockFollows()
        {
            var wh = NewWareHouse();
            var code = "E" + Tag;
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Products.aspx");
            foreach (var row in new[] { ("B1", "3"), ("B2", "2") })
                c.Click("btnInsertRow", new Dictionary<string, string> { ["txtWareHouseName"] = wh, ["txtBatchNo"] = row.Item1, ["txtProductBalance"] = row.Item2 });
            c.Click("btnAdd", new Dictionary<string, string> { ["txtProductID"] = code, ["txtProductName"] = "Gadget", ["txtProductOpening"] = "5" });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            // Edit the second opening row (B2) in place, then update the product.
            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", code));
            // ElementAt(1) picks the second row's edit image button, the one for B2.
            var edit = Regex.Matches(c.Html, "name=\"([^\"]*btnEditRow)\"").Cast<Match>().Select(m => m.Groups[1].Value).ElementAt(1);
            // An image button posts its click point as name.x and name.y, so both are sent.
            c.Click(edit, new Dictionary<string, string> { [edit + ".x"] = "1", [edit + ".y"] = "1" });
            c.Click("btnUpdateRow", new Dictionary<string, string> { ["txtProductBalance"] = "6" });
            c.Click("btnAdd");
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            Assert.Equal(new[] { 3.0, 6.0 }, new[] { Db.Balance(code, "B1", wh), Db.Balance(code, "B2", wh) });
            // Still two opening rows, because editing B2 replaced it instead of adding a row.
            Assert.Equal(2, Db.Query("SELECT ProductID FROM d_productopening WHERE ProductID = @p0", code).Rows.Count);
        }

        [Fact]
        public void Product_WhoseOpeningRowsDoNotAddUpToTheBlankOpening_IsNotSaved()
        {
            var wh = NewWareHouse();
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Products.aspx");
            c.Click("btnInsertRow", new Dictionary<string, string> { ["txtWareHouseName"] = wh, ["txtBatchNo"] = "B1", ["txtProductBalance"] = "3" });
            // The opening is blank while the rows add up to 3, so the totals do not match.
            c.Click("btnAdd", new Dictionary<string, string> { ["txtProductID"] = "Q" + Tag, ["txtProductName"] = "Odd", ["txtProductOpening"] = "" });

            Assert.Equal("Warning: Product balance does not match.", c.Messages);
            // The refused product must leave no record in M_Products.
            Assert.Equal(0, Db.Query("SELECT PK_ProductID FROM M_Products WHERE PK_ProductID = @p0", "Q" + Tag).Rows.Count);
        }

        [Fact]
        public void Salesman_PickedFromTheUsers_AddedEditedAndDeleted()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Definitions/Saleman.aspx");
            var id = c.Value("txtSalesmanID");
            // The salesman is picked from a user list. The option shown as "admin" gives the ID to
            // post.
            var admin = c.Options("txtSalesmanName").First(o => o.Value == "admin").Key;
            c.Click("btnAdd", new Dictionary<string, string>
            {
                ["txtSalesmanName"] = admin, ["txtFatherName"] = "Father " + Tag, ["txtDOB"] = "05/03/1990", ["txtJoiningDate"] = "01/02/2020"
            });
            Assert.Equal("Success: Record has been saved successfully!", c.Messages);

            c.PostBack("GridView1", "Select$" + c.RowOf("GridView1", "Father " + Tag));
            // The selected row reloads the same ID, user and birth date. The leaving date and
            // e-mail were never entered and come back empty.
            Assert.Equal(new[] { id, admin, "05/03/1990", "", "" }, new[] { c.Value("txtSalesmanID"), c.Value("txtSalesmanName"), c.Value("txtDOB"), c.Value("txtLeavingDate"), c.Value("txtEmail") });
            c.Click("btnAdd", new Dictionary<string, string> { ["txtLeavingDate"] = "31/12/2024" });
            Assert.Equal("Success: Record has been updated successfully!", c.Messages);
            var row = Db.Query("SELECT DateofBirth, DateofLeaving, Email FROM M_Salesman WHERE PK_SalemanID = @p0", id).Rows[0];
            // The dates are read day-first: "05/03/1990" is stored as 5 March 1990, and
            // "31/12/2024" as 31 December 2024.
            Assert.Equal(new object[] { new DateTime(1990, 3, 5), new DateTime(2024, 12, 31), "" }, row.ItemArray);

            c.PostBack("GridView1", "Delete$" + c.RowOf("GridView1", "Father " + Tag));
            Assert.Equal(-1, c.RowOf("GridView1", "Father " + Tag));
            Assert.Equal(0, Db.Query("SELECT PK_SalemanID FROM M_Salesman WHERE PK_SalemanID = @p0", id).Rows.Count);
        }

        [Fact]
        public void PosProductAndSalesman_DeletedByAUserWithoutTheDeleteRight_AreKept()
        {
            var wh = NewWareHouse();
            var pos = BllCommon.GetMaxId("M_Pos", "[PK_POSID]");
            // The records are made through the BLL as admin, so only the delete is tried by the
            // restricted user.
            Assert.True(BllPOS.SaveUpdatePos(new MdlPOS { PK_POSID = int.Parse(pos), POSName = "Kept " + Tag, City = "", Country = "", Address = "", AddUser = "admin", WHID = int.Parse(wh) }, true));
            var opening = new DataTable();
            // The opening table carries the column names SaveUpdateProduct reads, and its one row
            // of 1 matches ProductOpening = 1.
            opening.Columns.Add("warehouseid"); opening.Columns.Add("productbalance"); opening.Columns.Add("BatchNo");
            opening.Rows.Add(wh, "1", "K1");
            Assert.True(BllProducts.SaveUpdateProduct(new MdlProducts { PkProductId = "K" + Tag, ProductName = "Kept", UOMPurchase = "", UOMSale = "", AddUser = "admin", ProductOpening = 1, dtProductBalance = opening }, true));
            var salesman = BllCommon.GetMaxId("M_Salesman", "PK_SalemanID");
            Assert.True(BllSalesman.SaveUpdateSalesman(new MdlSalesmane { PK_SalemanID = int.Parse(salesman), SalemanName = "admin", FatherName = "Kept " + Tag, AddUser = "admin" }, true));

            // This user may view, edit and add on the three pages, but has no delete right.
            var c = WebClient.LoggedIn(AdministrationTests.UserWithoutDelete(new[] { "Pos", "Products", "Saleman" }), "pw");
            foreach (var (page, text, sql, id) in new[]
            {
                ("/Definitions/Pos.aspx", "Kept " + Tag, "SELECT PK_POSID FROM M_Pos WHERE PK_POSID = @p0", pos),
                ("/Definitions/Products.aspx", "K" + Tag, "SELECT PK_ProductID FROM M_Products WHERE PK_ProductID = @p0", "K" + Tag),
                ("/Definitions/Saleman.aspx", "Kept " + Tag, "SELECT PK_SalemanID FROM M_Salesman WHERE PK_SalemanID = @p0", salesman)
            })
            {
                c.Get(page);
                c.PostBack("GridView1", "Delete$" + c.RowOf("GridView1", text));
                Assert.Equal("Warning: You are not authorized to perform delete operation", c.Messages);
                // The row is still in its table after the refused delete.
                Assert.Equal(1, Db.Query(sql, id).Rows.Count);
            }
        }

        [Fact]
        public void Suppliers_AndWareHouses_SavedUpdatedListedAndDeleted_ThroughTheirBll()
        {
            var sid = BllCommon.GetMaxId("M_Suppliers", "PkSupplierId");
            var supplier = new MdlSuppliers { PK_SupplierID = int.Parse(sid), SupplierName = "Supp " + Tag, ContactNo = "123", ContractDate = "01/06/2025", ContractExpiry = "", AddUser = "admin" };
            Assert.True(BllSupplier.SaveUpdateSupplier(supplier, true));
            supplier.SupplierName = "Supp2 " + Tag;
            // A false flag updates the supplier saved just above, renaming it.
            Assert.True(BllSupplier.SaveUpdateSupplier(supplier, false));
            var listed = BllSupplier.LoadGridData().Select("PkSupplierId = " + sid).Single();
            // The contract dates are listed as the same text that was saved, with the empty expiry
            // kept empty.
            Assert.Equal(new object[] { "Supp2 " + Tag, "01/06/2025", "" }, new[] { listed["SupplierName"], listed["ContractDate"], listed["ContractExpiry"] });

            var wh = NewWareHouse();
            // An update without a location, which must still rename the warehouse.
            Assert.True(BllWareHouse.SaveUpdateWh(new MdlWareHouse { PkWhid = int.Parse(wh), WhName = "Main " + Tag, AddUser = "admin" }, false));
            Assert.Equal("Main " + Tag, BllWareHouse.LoadData("").Select("PK_WHID = " + wh).Single()["WHName"]);

            Assert.Empty(BllSupplier.DeleteSupplier(sid).Select("PkSupplierId = " + sid));
            // DeleteWareHouse's result is cast to DataTable. Like DeleteSupplier, it returns the
            // rows that remain.
            Assert.Empty(((DataTable)BllWareHouse.DeleteWareHouse(wh)).Select("PK_WHID = " + wh));
        }
    }
}
