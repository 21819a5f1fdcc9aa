/*
 * Reads, writes and deletes rows of m_coasubcategory with inline SQL. Each method opens its own
 * connection from DbConnect.DbConnectionString() and disposes it when the method exits.
 * LoadGridData returns the subcategory grid together with the list of parent categories, while the
 * save and delete methods change one row keyed by SubCategoryID. Errors are not thrown to the
 * caller: each is passed to DalCommon.LogException with the class and operation name, and the
 * caller gets an empty or partial result, or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class DALCoaSubCategory
    {
        public static DataSet LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var result = new DataSet();
            try
            {
                // The batch holds two SELECTs, so Fill adds two tables to the DataSet, Table and
                // Table1. The first holds the subcategory rows with their category name as
                // Category, and the second holds every category as ID and Name. The INNER JOIN
                // leaves out any subcategory whose categoryid matches no category.
                var saFilter = new SqlDataAdapter(
                    "select SubCategoryID, SubCategoryName,m_coacategory.categoryname as [Category] from m_coasubcategory INNER JOIN m_coacategory ON m_coasubcategory.categoryid = m_coacategory.CategoryID;  SELECT CategoryID AS [ID], CategoryName AS [Name] FROM m_coacategory",
                    Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.Fill(result);
            }
            catch (Exception ex)
            {
                // The inner try swallows anything thrown by Close or by the logger, so a logging
                // failure never reaches the caller; the DataSet returned then holds whatever Fill
                // loaded before the error, possibly nothing.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALCoaSubCategory", "LoadGridData" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// CID is the subcategory key, CName its name, and CategoryID the parent category key.
        /// </summary>
        public static bool SaveUpdateCoaSubCategory(string CID, string CName, string CategoryID, bool isSave)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var objCommand = new SqlCommand();
                // isSave chooses an INSERT of a new key or an UPDATE of an existing one; both
                // statements use the same three parameter names, so the parameter code below
                // serves either.
                if (isSave)
                {
                    objCommand = new SqlCommand(
                        "INSERT INTO m_coasubcategory ( SubCategoryID,SubCategoryName,CategoryID) VALUES (@SCID,@SCName,@CID)",
                        Con)
                    {
                        CommandType = CommandType.Text
                    };
                }
                else
                {
                    objCommand =
                        new SqlCommand(
                            "UPDATE m_coasubcategory SET SubCategoryName = @SCName, CategoryID=@CID WHERE SubCategoryID = @SCID ",
                            Con) {CommandType = CommandType.Text};
                }

                // The names of these parameters differ from the method's arguments: @SCID gets CID
                // and @CID gets CategoryID.
                objCommand.Parameters.AddWithValue("@SCID", CID);
                objCommand.Parameters.AddWithValue("@SCName", CName);
                objCommand.Parameters.AddWithValue("@CID", CategoryID);
                // ExecuteNonQuery, unlike the adapter's Fill, needs an open connection, so the
                // fresh connection is opened here.
                if (Con.State == ConnectionState.Closed)
                {
                    Con.Open();
                }
                // True only means the statement ran: an UPDATE whose key matches no row affects
                // zero rows and still returns true.
                objCommand.ExecuteNonQuery();
                Con.Close();
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[]
                    {
                        ex.Message, "", "DALCoaSubCategory", (isSave ? "Save" : "Update")
                    });
                }
                catch (Exception)
                {
                }
                // Any failure, whether opening the connection or a rejection by the database, ends
                // here as false after logging under Save or Update.
                return false;
            }
        }

        /// <summary>
        /// Deletes the row with this ID and returns the remaining rows as the grid lists them.
        /// </summary>
        public static DataTable DeleteCoaSubCategory(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                // The DELETE yields no result set, so Fill loads the table from the SELECT that
                // follows it; if the DELETE raises an error, no rows are loaded and the caller
                // gets an empty table.
                var saFilter = new SqlDataAdapter(
                    "DELETE FROM m_coasubcategory WHERE SubCategoryID = @ID; select SubCategoryID, SubCategoryName,m_coacategory.categoryname as [Category] from m_coasubcategory INNER JOIN m_coacategory ON m_coasubcategory.categoryid = m_coacategory.CategoryID", Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.SelectCommand.Parameters.AddWithValue("@ID", p);
                saFilter.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALCoaSubCategory", "DeleteCoaSubCategory" });
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }
    }
}
