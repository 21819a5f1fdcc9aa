/*
 * Saves, lists and deletes salesmen through stp_Salesman_CRUD, choosing the branch with the
 * @Operation value. Each method owns a SqlConnection declared with using and disposed on return,
 * and no state is kept between calls. Errors inside each try are logged through
 * DalCommon.LogException and reported to the caller only as false or the result as it stands.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Static data access for salesmen through stp_Salesman_CRUD, each call on a connection of its
    /// own.
    /// </summary>
    public static class DalSalesman
    {
        /// <summary>
        /// Maps all model fields, dates included, to procedure parameters; value true sends "Save"
        /// and false sends "Update". True means only that ExecuteNonQuery did not throw, not that a
        /// row changed.
        /// </summary>
        public static bool SaveUpdateSalesman(MdlSalesmane objMdlSalesmane, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var cmd = new SqlCommand("stp_Salesman_CRUD", Con)
                {
                    CommandType = CommandType.StoredProcedure//pass proc
                };
                cmd.Parameters.AddWithValue("@PK_SalemanID", objMdlSalesmane.PK_SalemanID);
                cmd.Parameters.AddWithValue("@SalemanName", objMdlSalesmane.SalemanName);
                cmd.Parameters.AddWithValue("@FatherName", objMdlSalesmane.FatherName);
                cmd.Parameters.AddWithValue("@DateofBirth", objMdlSalesmane.DateofBirth);
                cmd.Parameters.AddWithValue("@NICNo", objMdlSalesmane.NICNo);
                cmd.Parameters.AddWithValue("@ContactNo", objMdlSalesmane.ContactNo);
                cmd.Parameters.AddWithValue("@DateofJoing", objMdlSalesmane.DateofJoing);
                cmd.Parameters.AddWithValue("@DateofLeaving", objMdlSalesmane.DateofLeaving);
                cmd.Parameters.AddWithValue("@Email", objMdlSalesmane.Email);
                cmd.Parameters.AddWithValue("@SupervisorID", objMdlSalesmane.SupervisorID);
                cmd.Parameters.AddWithValue("@Address", objMdlSalesmane.Address);
                cmd.Parameters.AddWithValue("@BloodGroup", objMdlSalesmane.BloodGroup);
                cmd.Parameters.AddWithValue("@AddUser", objMdlSalesmane.AddUser);
                cmd.Parameters.AddWithValue("@Operation", value ? "Save" : "Update");
                // Opening right before the command keeps the connection open only for this one
                // call. The Close after it runs only on success, and the using declaration
                // disposes the connection on either path.
                Con.Open();
                cmd.ExecuteNonQuery();
                Con.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Close and log are wrapped so that an error in either cannot escape the catch,
                // and the method still returns false.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, objMdlSalesmane.AddUser, "Salesman", value ? "Save" : "Update" });
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Fills a DataSet from the "Select" branch. Fill opens and closes the connection on its
        /// own because it is closed here.
        /// </summary>
        public static DataSet LoadGrid()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                var cmd = new SqlDataAdapter("stp_Salesman_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                // @Operation is typed as a varchar of length 30, unlike the AddWithValue calls
                // elsewhere that infer the type from the value.
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "Select";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Salesman", "LoadGrid" });
                }
                catch (Exception) { }
            }
            return dt;
        }
        /// <summary>
        /// Sends p with the "Delete" operation through an adapter, so any result set the procedure
        /// returns after deleting comes back as a DataTable. On an error the table is returned
        /// after logging.
        /// </summary>
        public static DataTable DeleteSaleman(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_Salesman_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.AddWithValue("PK_SalemanID", p);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Salesman", "DeleteSaleman" });
                }
                catch (Exception) { }
            }

            return dt;
        }
    }
}
