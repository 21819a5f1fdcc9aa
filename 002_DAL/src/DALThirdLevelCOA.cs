/*
 * Reads, writes and deletes rows of m_ThirdLevelCOA with inline SQL, whose parent is a row of
 * m_COASubCategory linked through SecondLevelCOAID. Each method opens and disposes its own
 * connection. Errors go to DalCommon.LogException instead of the caller. The save method reports
 * success as a bool, and the load and delete methods return their DataSet or DataTable even after
 * a failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class DALThirdLevelCOA
    {
        public static DataSet LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var result = new DataSet();
            try
            {
                // Two result sets become two tables: the third-level rows with their parent's
                // SubCategoryName in a column named SecondLevelCOA, then all subcategories as ID
                // and Name. The INNER JOIN drops rows whose SecondLevelCOAID matches no
                // subcategory.
                var saFilter = new SqlDataAdapter(
                    "Select ThirdLevelCOAID, ThirdLevelCOAName,m_COASubCategory.SubCategoryName as [SecondLevelCOA] from m_ThirdLevelCOA INNER JOIN m_COASubCategory ON m_ThirdLevelCOA.SecondLevelCOAID= m_COASubCategory.SubCategoryID;  SELECT SubCategoryID AS [ID], SubCategoryName AS [Name] FROM m_COASubCategory",
                    Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.Fill(result);
            }
            catch (Exception ex)
            {
                // Exceptions from closing or logging are caught and ignored, so the method still
                // returns the DataSet with whatever was loaded before the error.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALThirdLevelCOA", "LoadGridData" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// CID is the third-level key, CName its name, and SecondLevelCOAID the parent subcategory key.
        /// </summary>
        public static bool SaveUpdateThirdLevelCOA(string CID, string CName, string SecondLevelCOAID, bool isSave)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var objCommand = new SqlCommand();
                // isSave selects INSERT or UPDATE; both use @SCID, @SCName and @CID, so the
                // parameter block below fits either.
                if (isSave)
                {
                    objCommand = new SqlCommand(
                        "INSERT INTO m_ThirdLevelCOA ( ThirdLevelCOAID,ThirdLevelCOAName,SecondLevelCOAID) VALUES (@SCID,@SCName,@CID)",
                        Con)
                    {
                        CommandType = CommandType.Text
                    };
                }
                else
                {
                    objCommand =
                        new SqlCommand(
                            "UPDATE m_ThirdLevelCOA SET ThirdLevelCOAName = @SCName, SecondLevelCOAID=@CID WHERE ThirdLevelCOAID = @SCID ",
                            Con)
                        {
                            CommandType = CommandType.Text
                        };
                }

                // The parameter names do not match the arguments: @SCID carries CID, the
                // third-level key, and @CID carries SecondLevelCOAID, the parent key.
                objCommand.Parameters.AddWithValue("@SCID", CID);
                objCommand.Parameters.AddWithValue("@SCName", CName);
                objCommand.Parameters.AddWithValue("@CID", SecondLevelCOAID);
                // ExecuteNonQuery needs an open connection, and this one was just created closed.
                if (Con.State == ConnectionState.Closed)
                {
                    Con.Open();
                }
                // Success only means the statement executed; an UPDATE for a ThirdLevelCOAID that
                // does not exist changes zero rows and the method still returns true.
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
                        ex.Message, "", "DALThirdLevelCOA", (isSave ? "Save" : "Update")
                    });
                }
                catch (Exception)
                {
                }
                // Any exception, from opening the connection through execution, is logged under
                // Save or Update and reported as false.
                return false;
            }
        }

        /// <summary>
        /// Deletes the row with this ID and returns the remaining rows as the grid lists them.
        /// </summary>
        public static DataTable DeleteThirdLevelCOA(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                // Only the SELECT after the DELETE produces rows, so it alone fills the DataTable;
                // if the DELETE fails, nothing is loaded and an empty table comes back.
                var saFilter = new SqlDataAdapter(
                    "DELETE FROM m_ThirdLevelCOA WHERE ThirdLevelCOAID = @ID; Select ThirdLevelCOAID, ThirdLevelCOAName,m_COASubCategory.SubCategoryName as [SecondLevelCOA] from m_ThirdLevelCOA INNER JOIN m_COASubCategory ON m_ThirdLevelCOA.SecondLevelCOAID= m_COASubCategory.SubCategoryID", Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.SelectCommand.Parameters.AddWithValue("@ID", p);
                saFilter.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALThirdLevelCOA", "DeleteThirdLevelCOA" });
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }
    }
}
