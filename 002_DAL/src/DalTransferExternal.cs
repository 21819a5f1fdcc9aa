/*
 * Handles stock transfers out of a warehouse to a supplier: lookups for warehouses, products,
 * reference numbers and batch balances, searches by transfer id, and the save itself.
 * SaveTransferExternal writes the header through stp_TransferExternal_CRUD in a transaction. It
 * passes that transaction to SaveTransferExternalDetails, which makes one "Detail" call per filled
 * grid row, so the transfer is committed only when both parts succeed. The other members are
 * independent reads, each on a connection it creates and disposes, that log errors through
 * DalCommon.LogException and return the result as it stands instead of throwing.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
    /// <summary>
    /// Data access for stock transfers out to suppliers. Unlike the other classes it is not static,
    /// but every member is, and each call works on a connection of its own.
    /// </summary>
    public class dalTransferExternal
    {
        /// <summary>
        /// Fills a DataSet from the "LoadTransfer" branch of the procedure. On an error the DataSet
        /// is still returned and the error is logged.
        /// </summary>
        public static DataSet LoadTransferExternal()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter cmd = new SqlDataAdapter("stp_TransferExternal_CRUD", Con);//pass proc
                cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadTransfer";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Inventory", "LoadWhAndSupplier" });
                }
                catch (Exception) { }
            }

            return dt;

        }

        /// <summary>
        /// Opens the connection itself and closes it afterwards.
        /// </summary>
        public static DataSet LoadInventoryTransferProducts(string productID, string WHID)
        {
            // Calls stp_LoadInventoryTransferProducts with the product and warehouse ids, their
            // types inferred from the strings. The brackets around the name are T-SQL identifier
            // quoting.
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter cmd = new SqlDataAdapter("[stp_LoadInventoryTransferProducts]", Con);//pass proc
                cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                cmd.SelectCommand.Parameters.AddWithValue("@ProductID", productID);
                cmd.SelectCommand.Parameters.AddWithValue("@WHID", WHID);
                // Because the connection is opened before Fill, the adapter leaves it open
                // afterwards, which is why the close below is explicit.
                if (Con.State == ConnectionState.Closed)
                    Con.Open();
                cmd.Fill(dt);
                if (Con.State == ConnectionState.Open)
                    Con.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    // Closes only if the failure left the connection open; the using declaration
                    // disposes it either way.
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "dalTransferExternal", "LoadInventoryTransferProducts" });
                }
                catch (Exception) { }
            }
            return dt;
        }

        /// <summary>
        /// Returns, as text, the first column of the first row from
        /// stp_RefNo_MaxID_InventoryTransfer for warehouse wHID. When no row comes back or the call
        /// fails, the initial empty string is returned.
        /// </summary>
        public static string LoadRefNo(string wHID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            string RefNo = "";
            SqlDataReader dr = null;
            try
            {
                SqlCommand cmd = new SqlCommand("[stp_RefNo_MaxID_InventoryTransfer]", Con);
                cmd.Parameters.Add("@WHID", SqlDbType.VarChar, 50).Value = wHID;
                cmd.CommandType = CommandType.StoredProcedure;
                if (Con.State == ConnectionState.Closed)
                    Con.Open();
                cmd.ExecuteNonQuery();
                dr = cmd.ExecuteReader();
                // HasRows guards the single Read, so an empty result leaves RefNo unchanged. Only
                // the first row's first column is read, even if more rows come back.
                if (dr.HasRows)
                {
                    dr.Read();
                    RefNo = dr.GetValue(0).ToString();

                    dr.Close();
                }
                if (Con.State == ConnectionState.Open)
                    Con.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    // The null-conditional close covers a failure that happens before
                    // ExecuteReader has assigned the reader.
                    dr?.Close();
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "dalTransferExternal", "LoadRefNo" });
                }
                catch (Exception) { }
            }
            return RefNo;
        }

        /// <summary>
        /// Returns one batch's balance in one warehouse as a string, or "" when no row matches or
        /// the query fails.
        /// </summary>
        public static string LoadBalance(string productID, string batchNo, string whid)
        {
            // Runs a text query on M_ProductBalance with the product, batch and warehouse passed
            // as parameters rather than spliced into the SQL.
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT BalanceQty FROM M_ProductBalance WHERE ProductID = @ProductID and BatchNo = @BatchNo and WHID = @WHID", Con);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ProductID", productID);
                cmd.Parameters.AddWithValue("@BatchNo", batchNo);
                cmd.Parameters.AddWithValue("@WHID", whid);
                if (Con.State == ConnectionState.Closed)
                    Con.Open();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                cmd.ExecuteNonQuery();
                adp.Fill(dt);
                if (Con.State == ConnectionState.Open)
                    Con.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "dalTransferExternal", "LoadBalance" });
                }
                catch (Exception) { }
            }
            // Only the first row's first column is used, and any further matching rows are
            // ignored. A DBNull BalanceQty also comes back as an empty string.
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }

        /// <summary>
        /// Opens a connection and transaction before the try, then writes the header with the
        /// caller's Operation text. It commits only when the header reports a non-zero row count
        /// and SaveTransferExternalDetails returns true; otherwise it rolls back and returns false.
        /// An exception from Open or BeginTransaction is outside the try and reaches the caller.
        /// </summary>
        public static Boolean SaveTransferExternal(mdlTransferExternal objMdlTransferExternal, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == ConnectionState.Open)
                Con.Close();
            Con.Open();
            SqlTransaction trn = Con.BeginTransaction();
            SqlCommand cmd = new SqlCommand("stp_TransferExternal_CRUD", Con, trn);
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@TransferID", objMdlTransferExternal.TransferID);
                cmd.Parameters.AddWithValue("@TransferDate", objMdlTransferExternal.TransferDate);
                cmd.Parameters.AddWithValue("@SupplierID", objMdlTransferExternal.SupplierID);
                cmd.Parameters.AddWithValue("@SWHID", objMdlTransferExternal.SWHID);
                cmd.Parameters.AddWithValue("@RefNo", objMdlTransferExternal.RefNo);
                cmd.Parameters.AddWithValue("@Status", objMdlTransferExternal.Status);
                cmd.Parameters.AddWithValue("@Remarks", objMdlTransferExternal.Remarks);
                cmd.Parameters.AddWithValue("@TotalQty", objMdlTransferExternal.TotalQty);
                cmd.Parameters.AddWithValue("@AddUser", objMdlTransferExternal.AddUser);
                cmd.Parameters.AddWithValue("@Operation", Operation);

                // Short-circuit: the details are written only after the header call affects at
                // least one row, and both run inside trn.
                if (cmd.ExecuteNonQuery() != 0 && SaveTransferExternalDetails(objMdlTransferExternal, trn) == true)
                {
                    trn.Commit();
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    return true;
                }
                trn.Rollback();
                if (Con.State == ConnectionState.Open)
                    Con.Close();
                return false;
            }
            catch (Exception ex)
            {
                // Closing and logging are kept in an inner try, so any failure there still ends in
                // return false.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, objMdlTransferExternal.AddUser.ToString(), "dalSaveTransferExternalDetails", Operation });
                }
                catch (Exception) { }
                return false;
            }
        }
        /// <summary>
        /// Writes each row of dtTransferExternal through the "Detail" branch on the caller's
        /// connection and transaction, using the header's TransferID and SWHID for every row. An
        /// empty table returns false without any call, which makes SaveTransferExternal roll back
        /// the header.
        /// </summary>
        private static Boolean SaveTransferExternalDetails(mdlTransferExternal objMdlTransferExternal, SqlTransaction transaction)
        {
            bool flag = false;
            if (objMdlTransferExternal.dtTransferExternal.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_TransferExternal_CRUD", transaction.Connection, transaction);
                cmd.CommandType = CommandType.StoredProcedure;//pass proc
                for (int i = 0; i <= objMdlTransferExternal.dtTransferExternal.Rows.Count - 1; i++)
                {
                    // Rows whose TransferID cell is null, DBNull or empty are skipped. The cell
                    // only decides which rows are written, since the parameter takes the header's
                    // TransferID. With four rows and one blank, three Detail calls run and the
                    // result is still true.
                    if (!string.IsNullOrEmpty(objMdlTransferExternal.dtTransferExternal.Rows[i]["TransferID"].ToString()))
                    {
                        // The one command is reused for every row, so its parameters are cleared
                        // before each row is bound.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@TransferID", objMdlTransferExternal.TransferID);
                        cmd.Parameters.AddWithValue("@ProductID", objMdlTransferExternal.dtTransferExternal.Rows[i]["ProductID"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlTransferExternal.dtTransferExternal.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@BalanceQty", objMdlTransferExternal.dtTransferExternal.Rows[i]["BalanceQty"].ToString());
                        // The row's Brand column is sent as the procedure's @Model parameter.
                        cmd.Parameters.AddWithValue("@Model", objMdlTransferExternal.dtTransferExternal.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlTransferExternal.dtTransferExternal.Rows[i]["BatchNo"].ToString());
                        cmd.Parameters.AddWithValue("@TransferQty", objMdlTransferExternal.dtTransferExternal.Rows[i]["TransferQty"].ToString());
                        cmd.Parameters.AddWithValue("@WHID", objMdlTransferExternal.dtTransferExternal.Rows[i]["WHID"].ToString());
                        cmd.Parameters.AddWithValue("@SWHID", objMdlTransferExternal.SWHID);
                        cmd.Parameters.AddWithValue("@Operation", "Detail");
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }

                }
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Looks up one transfer by id through the "SearchTransfer" branch and returns every result
        /// set the procedure produces as tables of the DataSet.
        /// </summary>
        public static DataSet SearchTransferExternal(string TransferID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());

            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter cmd = new SqlDataAdapter("stp_TransferExternal_CRUD", Con);//pass proc
                cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                cmd.SelectCommand.Parameters.AddWithValue("@TransferID", TransferID);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "SearchTransfer");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "ExternalTransfer", "SearchTransferExternal" });
                }
                catch (Exception) { }
            }
            return dt;
        }

        /// <summary>
        /// Returns the warehouse list from the "LoadWH" branch. Because Fill gets a DataTable, only
        /// the first result set is kept.
        /// </summary>
        public static DataTable LoadWH()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_TransferExternal_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadWH";
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "ExternalTransfer", "LoadWH" });
                }
                catch (Exception) { }
            }
            return dt;
        }

        /// <summary>
        /// Sends the same "SearchTransfer" operation and parameters as SearchTransferExternal,
        /// differing only in the area name it logs on failure.
        /// </summary>
        public static DataSet SearchTransfer(string ID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter cmd = new SqlDataAdapter("stp_TransferExternal_CRUD", Con);//pass proc
                cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                cmd.SelectCommand.Parameters.AddWithValue("@TransferID", ID);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "SearchTransfer");
                cmd.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "dalTransferExternal", "SearchTransfer" });
                }
                catch (Exception) { }
            }
            return dt;
        }
    }
}
