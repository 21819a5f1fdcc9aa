/*
 * Reads, writes and deletes rows of M_CoaCategory, the parent table for the subcategories, with
 * inline SQL. Each method creates and disposes its own connection. Failures are logged through
 * DalCommon.LogException and never thrown. Loads and deletes return their table, possibly empty,
 * and saves return false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class DalCoaCategory
    {
        public static DataTable LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var result = new DataTable();
            try
            {
                // A single SELECT fills the DataTable; Fill opens and closes the connection
                // itself, so no explicit Open is needed here.
                var saFilter = new SqlDataAdapter("SELECT CategoryID, CategoryName  FROM M_CoaCategory", Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.Fill(result);
            }
            catch (Exception ex)
            {
                try
                {
                    // Failures in Close or in the logger are ignored, so the caller still receives
                    // the table, empty if the query failed.
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DalCoaCategory", "LoadGridData" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        public static bool SaveUpdateCategory(string CID, string CName, bool isSave)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var objCommand = new SqlCommand();
                // isSave chooses between INSERT of a new CategoryID and UPDATE of the name of an
                // existing one; both use @CID and @CName.
                if (isSave)
                {
                    objCommand = new SqlCommand(
                        "INSERT INTO M_CoaCategory ( CategoryID,CategoryName) VALUES (@CID,@CName)",
                        Con)
                    {
                        CommandType = CommandType.Text
                    };
                }
                else
                {
                    objCommand =
                        new SqlCommand(
                            "UPDATE M_CoaCategory SET CategoryName = @CName  WHERE CategoryID = @CID ", Con)
                        {
                            CommandType = CommandType.Text
                        };
                }

                objCommand.Parameters.AddWithValue("@CID", CID);
                objCommand.Parameters.AddWithValue("@CName", CName);
                // Unlike Fill, ExecuteNonQuery does not open the connection itself, so it is
                // opened here.
                if (Con.State == ConnectionState.Closed)
                {
                    Con.Open();
                }
                // The result is true even when the UPDATE matches no CategoryID, since only an
                // exception leads to false.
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
                        ex.Message, "", "DalCoaCategory", (isSave ? "Save" : "Update")
                    });
                }
                catch (Exception)
                {
                }
                // Every error from opening or executing, including a rejection by the table,
                // returns false after being logged under Save or Update.
                return false;
            }
        }

        public static DataTable DeleteCategory(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                // The DELETE returns no rows, so the table is filled from the SELECT after it, in
                // the same shape as LoadGridData's result; if the DELETE fails, the table stays
                // empty.
                var saFilter = new SqlDataAdapter(
                    "DELETE FROM M_CoaCategory WHERE CategoryID = @ID; SELECT CategoryID, CategoryName  FROM M_CoaCategory ", Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.SelectCommand.Parameters.AddWithValue("@ID", p);
                saFilter.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DalCoaCategory", "DeleteCategory" });
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }
    }
}
