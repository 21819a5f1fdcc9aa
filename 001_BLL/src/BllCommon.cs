/*
 * Serves the web pages as a shared helper. Some methods pass lookups, balances, report data and ID
 * generation straight to DalCommon, and the rest fill ASP.NET DropDownList controls from DalCommon
 * data. Each fill follows the same steps: set the data source, name the text and value columns,
 * call DataBind, then insert a blank item at index 0 so the list starts on an empty choice. The
 * class holds no state, so calls can come in any order. Cascading lists need the parent list's
 * selected ID passed in, for example a country ID for cities or a sub-category ID for third-level
 * COA entries.
 */
using System;
using System.Data;
using System.Collections.Generic;
using DAL;
using MDL;
using System.Web.UI.WebControls;

namespace BLL
{
    public static class BllCommon
    {
        /// <summary>
        /// Hands the collected error details to DalCommon as a read-only list and returns nothing.
        /// </summary>
        public static void LogException(IReadOnlyList<string> errorDetails)
        {
            DalCommon.LogException(errorDetails);
        }

        public static DataTable LoadProducts(string productID)
        {
            return DalCommon.LoadProducts(productID);
        }

        /// <summary>
        /// Looks up product data narrowed by both the product ID and the POSID, and returns the
        /// data set as given.
        /// </summary>
        public static DataSet LoadProductsWithBatchNoCombo(string productID, string POSID)
        {
            return  DalCommon.LoadProductsWithBatchNoCombo(productID, POSID);
        }

        public static DataTable LoadProductBalance(string productID)
        {
            return DalCommon.LoadProductBalance( productID);
        }

        /// <summary>
        /// Maps a report title to a report name through DalCommon; the string is returned as given.
        /// </summary>
        public static string GetReportName(string title)
        {
            return DalCommon.GetReportName(title);
        }

        /// <summary>
        /// Returns a plain object, so callers must cast it or bind it themselves; DalCommon decides
        /// its real type.
        /// </summary>
        public static object LoadWHID()
        {
            return DalCommon.LoadWHID();
        }

        /// <summary>
        /// Asks DalCommon for the next ID of the named column in the named table. For example,
        /// bllTransferExternal calls it with M_TransferExternal and TransferID when it saves a new
        /// transfer.
        /// </summary>
        public static string GetMaxId(string tableName, string columnName)
        {
            return DalCommon.GetMaxId(tableName, columnName);
        }
        /// <summary>
        /// Returns the balance for one batch of one product at one POSID as a string, not a number.
        /// </summary>
        public static string LaodAvailableBalance(string BatchNo, string ProductID, string POSID)
        {
            return DalCommon.LaodAvailableBalance(BatchNo, ProductID, POSID);
        }
        /// <summary>
        /// Shows CategoryName and stores CategoryId, so the selected value is a category ID, the
        /// input BindCOASubCategory takes.
        /// </summary>
        public static void BindCOACategory(DropDownList ddlCOACategory)
        {
            ddlCOACategory.Items.Clear();
            ddlCOACategory.DataSource = DalCommon.BindCOACategory();
            ddlCOACategory.DataTextField = "CategoryName";
            ddlCOACategory.DataValueField = "CategoryId";
            ddlCOACategory.DataBind();
            // The blank entry is inserted after DataBind so it survives binding and sits first.
            // Inserted before DataBind, it would be replaced by binding unless the list's
            // AppendDataBoundItems is set.
            ddlCOACategory.Items.Insert(0, string.Empty);
        }

        /// <summary>
        /// Fills the brand list that sits inside the grid's footer row. The grid must show a footer
        /// and must already be bound, or FooterRow is null.
        /// </summary>
        public static void FillBrandCombo(GridView grd)
        {
            // The footer must hold a DropDownList with ID txtBrand. If no such control is found,
            // ddl is null and the next line throws; if the control is of another type, the cast
            // throws.
            DropDownList ddl = (DropDownList)grd.FooterRow.FindControl("txtBrand");
            ddl.DataSource = DalCommon.LoadBrand();
            ddl.DataTextField = "Brand";
            // Brand is both the text and the value, so the selected value is the brand name
            // itself, the same string LoadProductsBrandWise takes.
            ddl.DataValueField = "Brand";
            ddl.DataBind();
            ddl.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Does the same brand fill as the GridView overload, but for a list the caller already
        /// holds.
        /// </summary>
        public static void FillBrandCombo(DropDownList ddBrand)
        {
            ddBrand.Items.Clear();
            ddBrand.DataSource = DalCommon.LoadBrand();
            ddBrand.DataTextField = "Brand";
            ddBrand.DataValueField = "Brand";
            ddBrand.DataBind();
            ddBrand.Items.Insert(0, string.Empty);
        }
         /// <summary>
         /// Fills a batch-number list from DalCommon, showing Name and storing ID.
         /// </summary>
         public static void LoadBatchNo(DropDownList ddBatchNo)
        {
            ddBatchNo.Items.Clear();
            ddBatchNo.DataSource = DalCommon.LoadBatchNo();
            ddBatchNo.DataTextField = "Name";
            ddBatchNo.DataValueField = "ID";
            ddBatchNo.DataBind();
            ddBatchNo.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Lists the sub-categories DalCommon returns for the given category ID, showing
        /// SubCategoryName and storing SubCategoryID for the next list in the chain.
        /// </summary>
        public static void BindCOASubCategory(DropDownList ddlCoaSubCategory, string CategoryID)
        {
            ddlCoaSubCategory.Items.Clear();
            ddlCoaSubCategory.DataSource = DalCommon.BindSubCategory(CategoryID);
            ddlCoaSubCategory.DataTextField = "SubCategoryName";
            ddlCoaSubCategory.DataValueField = "SubCategoryID";
            ddlCoaSubCategory.DataBind();
            ddlCoaSubCategory.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Binds the codes for one COA level; COACODE returns the same DalCommon table without
        /// binding it to a control.
        /// </summary>
        public static void BindCOACode(DropDownList ddCOACODE, string COALevel)
        {
            ddCOACODE.Items.Clear();
            ddCOACODE.DataSource = DalCommon.BindCOACode(COALevel);
            ddCOACODE.DataTextField = "Name";
            ddCOACODE.DataValueField = "ID";
            ddCOACODE.DataBind();
            ddCOACODE.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Takes a sub-category ID and stores ThirdLevelCOAID values, which BindFourthLevelCOA
        /// takes in turn.
        /// </summary>
        public static void BindThirdLevelCOA(DropDownList ddlThirdLevelCOA, string SubCategoryID)
        {
            ddlThirdLevelCOA.Items.Clear();
            ddlThirdLevelCOA.DataSource = DalCommon.BindThirdLevelCOA(SubCategoryID);
            ddlThirdLevelCOA.DataTextField = "ThirdLevelCOAName";
            ddlThirdLevelCOA.DataValueField = "ThirdLevelCOAID";
            ddlThirdLevelCOA.DataBind();
            ddlThirdLevelCOA.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Last list of the chain: it lists the fourth-level entries for one third-level ID.
        /// </summary>
        public static void BindFourthLevelCOA(DropDownList ddlFourthLevelCOA, string ThirdLevelCOAID)
        {
            ddlFourthLevelCOA.Items.Clear();
            ddlFourthLevelCOA.DataSource = DalCommon.BindFourthLevelCOA(ThirdLevelCOAID);
            ddlFourthLevelCOA.DataTextField = "FourthLevelCOAName";
            ddlFourthLevelCOA.DataValueField = "FourthLevelCOAID";
            ddlFourthLevelCOA.DataBind();
            ddlFourthLevelCOA.Items.Insert(0, string.Empty);
        }

        /// <summary>
        /// Its CountryId values are the IDs that BindCity and BindCountryWH take.
        /// </summary>
        public static void BindCountry(DropDownList ddlcountry)
        {
            ddlcountry.Items.Clear();
            ddlcountry.DataSource = DalCommon.BindCountry();
            ddlcountry.DataTextField = "CountryName";
            ddlcountry.DataValueField = "CountryId";
            ddlcountry.DataBind();
            ddlcountry.Items.Insert(0, string.Empty);
        }
        public static void BindCity(DropDownList ddlcity, string countryID)
        {
            // Items are cleared before binding, so changing the country replaces the list. For
            // example, a country with 3 cities gives 4 items with the blank one; switching to a
            // country with 2 cities leaves 3 items, not 6.
            ddlcity.Items.Clear();
            ddlcity.DataSource = DalCommon.BindCity(countryID);
            ddlcity.DataTextField = "CityName";
            ddlcity.DataValueField = "CityId";
            ddlcity.DataBind();
            ddlcity.Items.Insert(0, string.Empty);
        }

        /// <summary>
        /// Fetches designations for one department ID; an empty ID is passed to DalCommon as it is.
        /// </summary>
        public static void BindDesignation(DropDownList ddlDesignation, string DepartmentID)
        {
            ddlDesignation.Items.Clear();
            ddlDesignation.DataSource = DalCommon.BindDesignation(DepartmentID);
            ddlDesignation.DataTextField = "Name";
            ddlDesignation.DataValueField = "ID";
            ddlDesignation.DataBind();
            ddlDesignation.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Fills the user list, showing Name and storing ID.
        /// </summary>
        public static void BindUser(DropDownList ddlUser)
        {
            ddlUser.Items.Clear();
            ddlUser.DataSource = DalCommon.BindUser();
            ddlUser.DataTextField = "Name";
            ddlUser.DataValueField = "ID";
            ddlUser.DataBind();
            ddlUser.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Passing objDownLists Array [0] WH  [1] Supplier
        /// </summary>
        /// <param name="objDownLists"></param>
        public static void LoadSupplierAndWh(params DropDownList[] objDownLists)
        {
           // One data set fills both lists: table 0 goes to the first list and table 1 to the
           // second. The call needs at least two lists and two tables, or an
           // IndexOutOfRangeException is thrown; lists past the second are ignored.
           DataSet ds= DalCommon.LoadWHAndSupplier();
            objDownLists[0].Items.Clear();
            objDownLists[0].DataSource = ds.Tables[0];
            objDownLists[0].DataTextField = "Name";
            objDownLists[0].DataValueField = "ID";
            objDownLists[0].DataBind();
            objDownLists[0].Items.Insert(0, string.Empty);

            objDownLists[1].Items.Clear();
            objDownLists[1].DataSource = ds.Tables[1];
            objDownLists[1].DataTextField = "Name";
            objDownLists[1].DataValueField = "ID";
            objDownLists[1].DataBind();
            objDownLists[1].Items.Insert(0, string.Empty);
        }
        public static void LoadSupplier(DropDownList objDownLists)
        {
            // Binds table 0 of the supplier set without clearing Items first. DataBind then keeps
            // or drops the old items according to the list's AppendDataBoundItems setting.
            DataSet ds = DalCommon.LoadSupplier();
            objDownLists.DataSource = ds.Tables[0];
            objDownLists.DataTextField = "Name";
            objDownLists.DataValueField = "ID";
            objDownLists.DataBind();
            objDownLists.Items.Insert(0, string.Empty);
        }
        
        public static void LoadSalemanID(DropDownList objDownLists)
        {
            // Follows the same steps as LoadSupplier, using table 0 of the salesman data set.
            DataSet ds = DalCommon.LoadSalemanID();
            objDownLists.DataSource = ds.Tables[0];
            objDownLists.DataTextField = "Name";
            objDownLists.DataValueField = "ID";
            objDownLists.DataBind();
            objDownLists.Items.Insert(0, string.Empty);
        }

        public static void LoadPOS(DropDownList dropDownList)
        {
            // Binds a DataTable directly, where LoadSupplier takes table 0 of a data set; Items
            // are not cleared first.
            DataTable dt = DalCommon.LoadPOS();
            dropDownList.DataSource = dt;
            dropDownList.DataTextField = "Name";
            dropDownList.DataValueField = "ID";
            dropDownList.DataBind();
            dropDownList.Items.Insert(0, string.Empty);
        }

        public static void LoadCOALevel(DropDownList dropDownList)
        {
            // Binds the COA levels, whose ID values are what BindCOACode and COACODE take.
            DataTable dt = DalCommon.LoadCOALevel();
            dropDownList.DataSource = dt;
            dropDownList.DataTextField = "Name";
            dropDownList.DataValueField = "ID";
            dropDownList.DataBind();
            dropDownList.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Returns the raw COA code table for a level without touching any control; BindCOACode
        /// binds the result of the same DalCommon call.
        /// </summary>
        public static DataTable COACODE(string COALevelID)
        {
            return DalCommon.BindCOACode(COALevelID);
        }
        /// <summary>
        /// Passes SearchID, Operation and STPName to DalCommon unchanged and returns its data set;
        /// the caller selects the report through these strings.
        /// </summary>
        public static DataSet ShowReport(string SearchID, string Operation, string STPName)
        {
            return DalCommon.ShowReport(SearchID, Operation, STPName);
        }
        /// <summary>
        /// Binds Reference No with GRN type
        /// </summary>
        /// <param name="ddRefNo"></param>
        /// <param name="GRNType"></param>
        /// <param name="FormMode">[1] Form Mode
        /// [2]Hissa</param>
        public static void BindGRNType(DropDownList ddRefNo,string GRNType,string FormMode)
        {
            ddRefNo.Items.Clear();
            // Both GRNType and FormMode go to DalCommon, which chooses the reference numbers; the
            // list shows Name and stores ID.
            ddRefNo.DataSource = DalCommon.BindGRNType(GRNType, FormMode);
            ddRefNo.DataTextField = "Name";
            ddRefNo.DataValueField = "ID";
            ddRefNo.DataBind();
            ddRefNo.Items.Insert(0, string.Empty);
        }
        public static void BindReturnType(DropDownList ddRefNo, string ReturnType)
        {
            ddRefNo.Items.Clear();
            // Follows the same steps as BindGRNType, but filters by the return type alone.
            ddRefNo.DataSource = DalCommon.BindReturnType(ReturnType);
            ddRefNo.DataTextField = "Name";
            ddRefNo.DataValueField = "ID";
            ddRefNo.DataBind();
            ddRefNo.Items.Insert(0, string.Empty);
        }
        /// <summary>
        /// Passes the ID and ProcedureName to DalCommon and returns the single string it yields.
        /// </summary>
        public static string LoadRefNo(string ID, string ProcedureName)
        {
            return DalCommon.LoadRefNo(ID,ProcedureName);
        }

        public static void BindCountryWH(DropDownList ddWH, string CountryID)
        {
            ddWH.Items.Clear();
            // Lists the warehouses for one country ID, so it pairs with the values BindCountry
            // stores.
            ddWH.DataSource = DalCommon.BindCountryWH(CountryID);
            ddWH.DataTextField = "Name";
            ddWH.DataValueField = "ID";
            ddWH.DataBind();
            ddWH.Items.Insert(0, string.Empty);
        }

        public static DataTable LoadProductsBrandWise(string Brand)
        {
            // Takes a brand name, the value FillBrandCombo stores, and returns the matching
            // products table.
            return DalCommon.LoadProductsBrandWise(Brand);

        }
    }
}
