/*
 * Saves, lists and deletes supplier records through stp_Suppliers_CRUD. Every method creates its
 * own connection in a using declaration, builds the parameters, and lets @Operation pick the
 * procedure's branch. Unlike the list methods of the other classes, LoadGridData here returns a
 * single DataTable filled from the first result set. Exceptions inside each try are logged with
 * DalCommon.LogException, and the caller gets false or the table as it stands.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Static data access for suppliers through stp_Suppliers_CRUD, each call on a connection of its own.
    /// </summary>
    public static class DalSuppliers
    {
        public static bool SaveUpdateSupplier(MdlSuppliers objMdlSuppliers, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                var cmd = new SqlCommand("stp_Suppliers_CRUD", Con)
                {
                    CommandType = CommandType.StoredProcedure//pass proc
                };
                cmd.Parameters.AddWithValue("@PkSupplierId", objMdlSuppliers.PK_SupplierID);
                cmd.Parameters.AddWithValue("@SupplierName", objMdlSuppliers.SupplierName);
                cmd.Parameters.AddWithValue("@Description", objMdlSuppliers.Description);
                cmd.Parameters.AddWithValue("@SupplierRegistrationNo", objMdlSuppliers.SupplierRegistrationNo);
                cmd.Parameters.AddWithValue("@SupplierType", objMdlSuppliers.SupplierType);
                cmd.Parameters.AddWithValue("@SupplierAC", objMdlSuppliers.SupplierAC);
                cmd.Parameters.AddWithValue("@PaymentMode", objMdlSuppliers.PaymentMode);
                cmd.Parameters.AddWithValue("@City", objMdlSuppliers.City);
                cmd.Parameters.AddWithValue("@Country", objMdlSuppliers.Country);
                cmd.Parameters.AddWithValue("@ContactPerson", objMdlSuppliers.ContactPerson);
                cmd.Parameters.AddWithValue("@Address", objMdlSuppliers.Address);
                cmd.Parameters.AddWithValue("@ContactNo", objMdlSuppliers.ContactNo);
                cmd.Parameters.AddWithValue("@SupplierBank", objMdlSuppliers.SupplierBank);
                cmd.Parameters.AddWithValue("@ContractDate", objMdlSuppliers.ContractDate);
                cmd.Parameters.AddWithValue("@ContractExpiry", objMdlSuppliers.ContractExpiry);
                cmd.Parameters.AddWithValue("@AddUser", objMdlSuppliers.AddUser);
                cmd.Parameters.AddWithValue("@Operation", value ? "Save" : "Update");
                // The connection is opened only after all parameters are set, so it stays open
                // just for the single ExecuteNonQuery.
                Con.Open();
                cmd.ExecuteNonQuery();
                Con.Close();
                return true;
            }
            catch (Exception ex)
            {
                // A failure in Close or in logging is swallowed here, so the method still returns
                // false rather than throwing.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, objMdlSuppliers.AddUser, "Suppliers", value ? "Save" : "Update" });
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Fill is given a DataTable, so only the first result set of the "Select" branch is kept.
        /// The adapter opens and closes the connection itself.
        /// </summary>
        public static DataTable LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            var dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_Suppliers_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                // Typed as varchar(30); the other calls let AddWithValue infer the type from the
                // string.
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "Select";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Suppliers", "LoadGridData" });
                }
                catch (Exception) { }
            }
            return dt;
        }
        /// <summary>
        /// Sends p with the "Delete" operation, and the returned table holds whatever the procedure
        /// selects after the delete. An error is logged and the table is returned as it was when
        /// the exception occurred.
        /// </summary>
        public static DataTable DeleteSupplier(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_Suppliers_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.AddWithValue("PkSupplierId", p);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Suppliers", "DeleteSupplier" });
                }
                catch (Exception) { }
            }

            return dt;
        }
    }
}
