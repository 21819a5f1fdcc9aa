/*
 * Reads, writes and deletes rows of M_FourthLevelCOA with inline SQL. Each row is tied to a parent
 * in M_ThirdLevelCOA through ThirdLevelCOAID. Every method builds and disposes its own connection,
 * and failures are logged through DalCommon.LogException rather than thrown. On failure,
 * LoadGridData returns whatever it managed to load, the save method returns false, and the delete
 * method returns an empty or partial table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class DALFourthLevelCOA
    {
        public static DataSet LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var result = new DataSet();
            try
            {
                // Fill adds two tables: the fourth-level rows with their parent's
                // ThirdLevelCOAName in a column called Category, then every third-level row as ID
                // and Name. Because of the inner join, rows whose ThirdLevelCOAID matches no
                // third-level row are not listed.
                var saFilter = new SqlDataAdapter(
                    "select FourthLevelCOAID,FourthLevelCOAName,M_ThirdLevelCOA.ThirdLevelCOAName [Category] from M_FourthLevelCOA inner join M_ThirdLevelCOA on M_FourthLevelCOA.ThirdLevelCOAID= M_ThirdLevelCOA.ThirdLevelCOAID; SELECT ThirdLevelCOAID AS [ID],ThirdLevelCOAName  AS [Name] FROM M_ThirdLevelCOA",
                    Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.Fill(result);
            }
            catch (Exception ex)
            {
                // Errors from Close or from the logger are swallowed here, so the method still
                // returns the DataSet, holding whatever was filled before the failure.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALFourthLevelCOA", "LoadGridData" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Writes M_FourthLevelCOA: CID is the fourth-level key, CName its name, and ThirdLevelCOAID the
        /// third-level parent key.
        /// </summary>
        public static bool SaveUpdateFourthLevelCOA(string CID, string CName, string ThirdLevelCOAID, bool isSave)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var objCommand = new SqlCommand();
                // isSave picks INSERT for a new key or UPDATE for an existing one; both texts use
                // the same three parameter names, so one set of AddWithValue calls covers either
                // branch.
                if (isSave)
                {
                    objCommand = new SqlCommand(
                        "INSERT INTO M_FourthLevelCOA ( FourthLevelCOAID,FourthLevelCOAName,ThirdLevelCOAID) VALUES (@FourthLevelID,@FourthLevelName,@ThirdLevelID)",
                        Con)
                    {
                        CommandType = CommandType.Text
                    };
                }
                else
                {
                    objCommand =
                        new SqlCommand(
                            "UPDATE M_FourthLevelCOA SET FourthLevelCOAName = @FourthLevelName, ThirdLevelCOAID=@ThirdLevelID WHERE FourthLevelCOAID = @FourthLevelID ",
                            Con)
                        {
                            CommandType = CommandType.Text
                        };
                }

                // Here the parameter names follow the arguments: @FourthLevelID takes CID,
                // @FourthLevelName takes CName and @ThirdLevelID takes ThirdLevelCOAID.
                objCommand.Parameters.AddWithValue("@FourthLevelID", CID);
                objCommand.Parameters.AddWithValue("@FourthLevelName", CName);
                objCommand.Parameters.AddWithValue("@ThirdLevelID", ThirdLevelCOAID);
                // The connection is new and still closed; ExecuteNonQuery needs it open, unlike
                // Fill, which opens and closes it by itself.
                if (Con.State == ConnectionState.Closed)
                {
                    Con.Open();
                }
                objCommand.ExecuteNonQuery();
                Con.Close();
                // Returning true reports only that no exception occurred; an UPDATE with a
                // FourthLevelCOAID that matches nothing affects zero rows and still reaches this
                // line.
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[]
                    {
                        ex.Message, "", "DALFourthLevelCOA", (isSave ? "Save" : "Update")
                    });
                }
                catch (Exception)
                {
                }
                // Every failure from building, opening or executing the command arrives here and
                // is reported as false after being logged under Save or Update.
                return false;
            }
        }

        /// <summary>
        /// Deletes the row with this ID and returns the remaining rows as the grid lists them.
        /// </summary>
        public static DataTable DeleteFourthLevelCOA(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                // The DELETE produces no result set, so the DataTable is filled from the SELECT
                // after it, in the same shape as the grid's first table; an error in the DELETE
                // leaves the table empty.
                var saFilter = new SqlDataAdapter(
                    "DELETE FROM M_FourthLevelCOA WHERE FourthLevelCOAID = @ID; select FourthLevelCOAID,FourthLevelCOAName,M_ThirdLevelCOA.ThirdLevelCOAName [Category] from M_FourthLevelCOA inner join M_ThirdLevelCOA on M_FourthLevelCOA.ThirdLevelCOAID= M_ThirdLevelCOA.ThirdLevelCOAID", Con);
                saFilter.SelectCommand.CommandType = CommandType.Text;
                saFilter.SelectCommand.Parameters.AddWithValue("@ID", p);
                saFilter.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "DALFourthLevelCOA", "DeleteCoaSubCategory" });
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }
    }
}
