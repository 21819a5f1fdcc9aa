/*
 * Saves, lists and deletes warehouses through stp_WareHouse_CRUD, with @Operation choosing the
 * branch. Each method creates and disposes its own connection, and nothing is shared between
 * calls. Errors inside each try are logged through DalCommon.LogException and turned into false or
 * a returned table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Static data access for warehouses through stp_WareHouse_CRUD, each call on a connection of its own.
    /// </summary>
    public static class DalWareHouse
    {
        public static bool SaveUpdateWh(MdlWareHouse objMdlWareHouse, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var cmd = new SqlCommand("stp_WareHouse_CRUD", Con)
                {
                    CommandType = CommandType.StoredProcedure//pass proc
                };
                cmd.Parameters.AddWithValue("@PK_WHID", objMdlWareHouse.PkWhid);
                cmd.Parameters.AddWithValue("@WHName", objMdlWareHouse.WhName);
                cmd.Parameters.AddWithValue("@WHLocation", objMdlWareHouse.WhLocation);
                cmd.Parameters.AddWithValue("@WhIncharge", objMdlWareHouse.WHIncharge);
                cmd.Parameters.AddWithValue("@WHCity", objMdlWareHouse.WHCity);
                cmd.Parameters.AddWithValue("@WHCountry", objMdlWareHouse.WhCountry);
                cmd.Parameters.AddWithValue("@AddUser", objMdlWareHouse.AddUser);
                cmd.Parameters.AddWithValue("@Operation", value ? "Save" : "Update");
                // Opened after all parameters are bound and closed right after the single call, so
                // the connection is held only for this command.
                Con.Open();
                cmd.ExecuteNonQuery();
                Con.Close();
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    // Errors in closing or logging are swallowed.
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, objMdlWareHouse.AddUser, "WareHouse", value ? "Save" : "Update" });
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Returns the first result set of the "Select" branch as a DataTable. The adapter opens
        /// and closes the connection since it starts closed.
        /// </summary>
        public static DataTable LoadData(string status)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_WareHouse_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                // @Operation is declared as varchar(30) rather than inferred by AddWithValue.
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "Select";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message,"", "WareHouse", "LoadData" });
                }
                catch (Exception) { }
            }
            return dt;
        }
        /// <summary>
        /// Deletes by p through the "Delete" branch and returns whatever table the procedure
        /// selects afterwards. An error is logged and the table is returned as it is.
        /// </summary>
        public static DataTable DeleteWareHouse(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_WareHouse_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.AddWithValue("PK_WHID", p);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "WareHouse", "DeleteWareHouse" });
                }
                catch (Exception) { }
            }

            return dt;
        }
    }
}
