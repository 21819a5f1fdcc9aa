/*
 * Loads and saves purchase returns through the single procedure stp_POReturn_CRUD, with the
 * @Operation value choosing the action. The two loaders log errors and then return what was filled
 * instead of throwing, so a failure reaches the caller as an empty or partial result.
 * SavePurchaseReturn opens a connection and a transaction and writes the header with the caller's
 * Operation. It then passes the same transaction to SavePurchaseReturnDetails, which writes each
 * detail row with Operation Detail. The transaction commits only when both steps succeed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    public static class dalPurchaseReturn
    {
        public static DataTable LoadPurchaseReturnfromPO(string POID, string ReturnType)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_POReturn_CRUD", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@POID", POID);
                Adap.SelectCommand.Parameters.AddWithValue("@RefNo", ReturnType);
                Adap.SelectCommand.Parameters.AddWithValue("@Operation", "LoadFromPO");
                // On failure the catch below logs and falls through, so the method returns
                // whatever dt holds, usually an empty table.
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalPOReturn", "LoadPurchaseReturnfromPO");
                }
                catch (Exception)
                { }
            }
            return dt;
        }

        public static DataSet ShowData(string iD)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_POReturn_CRUD", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@POReturnID", iD);
                Adap.SelectCommand.Parameters.AddWithValue("@Operation", "ShowData");
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalPOReturn", "ShowDate");
                }
                catch (Exception)
                { }
            }
            return dt;
        }


        /// <summary>
        /// Returns true only when the header reports a nonzero row count and the detail write
        /// succeeds, both in one transaction. Any other outcome rolls back, or on an exception logs
        /// and returns false.
        /// </summary>
        public static bool SavePurchaseReturn(mdlPurchaseReturn objMdlPurchaseReturn, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                if (Con.State == ConnectionState.Open)
                    Con.Close();

                Con.Open();
                // The header command and the detail helper both enlist in this transaction.
                // SqlClient requires this for every command run on a connection with a pending
                // local transaction.
                SqlTransaction transaction = Con.BeginTransaction();
                SqlCommand cmd = new SqlCommand("stp_POReturn_CRUD", Con, transaction);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@POReturnID", objMdlPurchaseReturn.POReturnID);
                cmd.Parameters.AddWithValue("@POID", objMdlPurchaseReturn.POID);
                cmd.Parameters.AddWithValue("@PODate", objMdlPurchaseReturn.PODate);
                cmd.Parameters.AddWithValue("@POReturnDate", objMdlPurchaseReturn.POReturnDate);
                cmd.Parameters.AddWithValue("@Status", objMdlPurchaseReturn.Status);
                cmd.Parameters.AddWithValue("@SupplierID", objMdlPurchaseReturn.SupplierID);
                cmd.Parameters.AddWithValue("@WarehouseID", objMdlPurchaseReturn.WarehouseID);
                cmd.Parameters.AddWithValue("@RefNo", objMdlPurchaseReturn.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", objMdlPurchaseReturn.RefDate);
                cmd.Parameters.AddWithValue("@TotalAmount", objMdlPurchaseReturn.TotalAmount);
                cmd.Parameters.AddWithValue("@TotalDiscount", objMdlPurchaseReturn.TotalDiscount);
                cmd.Parameters.AddWithValue("@TotalTax", objMdlPurchaseReturn.TotalTax);
                cmd.Parameters.AddWithValue("@Remarks", objMdlPurchaseReturn.Remarks);
                cmd.Parameters.AddWithValue("@AddUser", objMdlPurchaseReturn.AddUser);
                cmd.Parameters.AddWithValue("@Operation", Operation);
                

                // The && short-circuits, so a header that affects 0 rows means the details are
                // never sent. A result of -1, returned when row counts are suppressed, also passes
                // this check. For example, an empty dtPOReturn makes the helper return false, so a
                // header that wrote 1 row is rolled back.
                if (cmd.ExecuteNonQuery() != 0 && SavePurchaseReturnDetails(objMdlPurchaseReturn, transaction))
                {
                    transaction.Commit();
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    return true;
                }
                else
                {
                    transaction.Rollback();
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The transaction is never committed on this path, and closing the connection
                // rolls it back. The log entry records the model's AddUser and the Operation.
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, objMdlPurchaseReturn.AddUser, "GRN", Operation);
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction through transaction.Connection, so it must be
        /// called after BeginTransaction and before Commit. Exceptions propagate to
        /// SavePurchaseReturn.
        /// </summary>
        private static bool SavePurchaseReturnDetails(mdlPurchaseReturn objMdlPurchaseReturn, SqlTransaction transaction)
        {
            bool flag = false;
            if (objMdlPurchaseReturn.dtPOReturn.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_POReturn_CRUD", transaction.Connection, transaction);
                cmd.CommandType = CommandType.StoredProcedure;
                // Rows whose POID cell is empty or DBNull are skipped, yet the result stays true.
                // For example, three rows with one blank POID send two detail calls and report
                // success.
                for (int i = 0; i <= objMdlPurchaseReturn.dtPOReturn.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(objMdlPurchaseReturn.dtPOReturn.Rows[i]["POID"].ToString()))
                    {
                        // One command is reused for all rows, so its parameters are cleared before
                        // each row to avoid leftovers from the previous one.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@POReturnID", objMdlPurchaseReturn.POReturnID);
                        cmd.Parameters.AddWithValue("@POID", objMdlPurchaseReturn.POID);
                        cmd.Parameters.AddWithValue("@ProductCode", objMdlPurchaseReturn.dtPOReturn.Rows[i]["ProductCode"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlPurchaseReturn.dtPOReturn.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@Qty", objMdlPurchaseReturn.dtPOReturn.Rows[i]["Qty"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlPurchaseReturn.dtPOReturn.Rows[i]["BatchNo"].ToString());
                        // The row's Brand column is sent as @Model. Cells are converted with
                        // ToString, so DBNull reaches the procedure as an empty string, and the
                        // return ID, PO, warehouse, supplier and date come from the model rather
                        // than the row.
                        cmd.Parameters.AddWithValue("@Model", objMdlPurchaseReturn.dtPOReturn.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@Tax", objMdlPurchaseReturn.dtPOReturn.Rows[i]["Tax"].ToString());
                        cmd.Parameters.AddWithValue("@WarehouseID", objMdlPurchaseReturn.WarehouseID);
                        cmd.Parameters.AddWithValue("@SupplierID", objMdlPurchaseReturn.SupplierID);
                        cmd.Parameters.AddWithValue("@POReturnDate", objMdlPurchaseReturn.POReturnDate);
                        cmd.Parameters.AddWithValue("@Discount", objMdlPurchaseReturn.dtPOReturn.Rows[i]["Discount"].ToString());
                        cmd.Parameters.AddWithValue("@Amount", objMdlPurchaseReturn.dtPOReturn.Rows[i]["Amount"].ToString());
                        cmd.Parameters.AddWithValue("@Operation", "Detail");
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                flag = true;
            }
            else
                flag = false;
            return flag;
        }

    }
}
