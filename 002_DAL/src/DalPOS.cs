/*
 * Wraps the stored procedure stp_POS_CRUD for sales points: one method writes a record and two
 * fill ADO.NET containers, with the branch picked by the @Operation text each sends. Each method
 * builds its own SqlConnection in a using declaration, so nothing is shared between calls and the
 * connection is disposed when the method returns. Failures inside each try are passed to
 * DalCommon.LogException with the message, user, area and operation, and the caller sees false or
 * the container as it stands.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Static data access for sales points through stp_POS_CRUD, each call on a connection of its
    /// own.
    /// </summary>
    public static class DalPOS
    {
        public static bool SaveUpdatePOS(MdlPOS objMdlPos, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var cmd = new SqlCommand("stp_POS_CRUD", Con)
                {
                    CommandType = CommandType.StoredProcedure//pass proc
                };
                cmd.Parameters.AddWithValue("@PK_POSID", objMdlPos.PK_POSID);
                cmd.Parameters.AddWithValue("@POSName", objMdlPos.POSName);
                cmd.Parameters.AddWithValue("@City", objMdlPos.City);
                cmd.Parameters.AddWithValue("@Country", objMdlPos.Country);
                cmd.Parameters.AddWithValue("@Address", objMdlPos.Address);
                cmd.Parameters.AddWithValue("@AddUser", objMdlPos.AddUser);
                cmd.Parameters.AddWithValue("@SalemanID", objMdlPos.SalemanID);
                cmd.Parameters.AddWithValue("@WHID", objMdlPos.WHID);
                cmd.Parameters.AddWithValue("@Operation", value ? "Save" : "Update");
                // Opened and closed around a single command, so the connection is closed
                // again after a success.
                Con.Open();
                cmd.ExecuteNonQuery();
                Con.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Closing and logging sit in their own try, so a second failure here still ends in
                // return false rather than an exception.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, objMdlPos.AddUser, "POS", value ? "Save" : "Update" });
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Fills a DataSet from the "Select" branch. The adapter opens and closes the connection
        /// itself because it starts closed. On an error the DataSet is still returned after
        /// logging.
        /// </summary>
        public static DataSet LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                var cmd = new SqlDataAdapter("stp_POS_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "Select";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "POS", "LoadGridData" });
                }
                catch (Exception) { }
            }
            return dt;
        }
        public static DataTable DeletePos(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_POS_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.AddWithValue("@PK_POSID", p);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "POS", "DeletePos" });
                }
                catch (Exception) { }
            }

            return dt;
        }
    }
}
