/*
 * Reads and saves internal stock transfers through stp_TransferInternal_CRUD, plus one direct
 * delete on D_TransferInternal. LoadTransferInternal and SearchTransferInternal fill a table or
 * DataSet and, on error, log and return what was filled. SaveTransferInternal writes the header,
 * then SaveTransferInternalDetails deletes the stored lines and inserts one Detail call per row of
 * dtTransferInternal. All of this runs on a single transaction that commits only if both steps
 * succeed.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
    /// <summary>
    /// Data access for internal stock transfers between warehouses. Each call works on a
    /// connection of its own.
    /// </summary>
    public class dalTransferInternal
    {
        /// <summary>
        /// Lists transfers (Operation LoadTransfer). Fill opens and closes the connection itself,
        /// and on error the table comes back empty or partly filled.
        /// </summary>
        public static DataTable LoadTransferInternal()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dtProduct = new DataTable();
            try
            {
                
                SqlDataAdapter da = new SqlDataAdapter("stp_TransferInternal_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadTransfer";
                da.Fill(dtProduct);
              
            }
            catch (Exception ex)
            {

                try
                {

                    Con.Close();
                    string[] lstrParam = { ex.Message, "", "Inventory", "LoadWhAndSupplier" };
                    DalCommon.LogException(lstrParam);
                }
                catch (Exception ex2) { }
            }
            return dtProduct;
        }
        /// <summary>
        /// Returns true only after Commit. It returns false when the header affected no rows, when
        /// dtTransferInternal is empty, or when anything inside the try throws. The header call
        /// always sends Operation SaveMaster, and the Operation argument is only written to the
        /// log.
        /// </summary>
        public static bool SaveTransferInternal(mdlTransferInternal objMdlTransferInternal, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == System.Data.ConnectionState.Open)
            {
                Con.Close();
            }
            Con.Open();
            SqlTransaction myTrans = Con.BeginTransaction();
            SqlCommand cmd = new SqlCommand("stp_TransferInternal_CRUD", Con, myTrans);

            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The procedure's header parameters are named @InvoiceID and @InvoiceDate, and
                // they receive TransferID and TransferDate.
                cmd.Parameters.AddWithValue("@InvoiceID", objMdlTransferInternal.TransferID);
                cmd.Parameters.AddWithValue("@InvoiceDate", objMdlTransferInternal.TransferDate);
                cmd.Parameters.AddWithValue("@RefNo", objMdlTransferInternal.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", objMdlTransferInternal.RefDate);
                cmd.Parameters.AddWithValue("@SupplierID", objMdlTransferInternal.SupplierID);
                cmd.Parameters.AddWithValue("@Remarks", objMdlTransferInternal.Remarks);
                cmd.Parameters.AddWithValue("@Status", objMdlTransferInternal.Status);
                cmd.Parameters.AddWithValue("@ModifyDate", objMdlTransferInternal.ModifyDate);
                cmd.Parameters.AddWithValue("@ModifyUser", objMdlTransferInternal.ModifyUser);
                cmd.Parameters.AddWithValue("@AddDate", objMdlTransferInternal.AddDate);
                cmd.Parameters.AddWithValue("@TotalQty", objMdlTransferInternal.TotalQty);
                cmd.Parameters.AddWithValue("@AddUser", objMdlTransferInternal.AddUser);
                cmd.Parameters.AddWithValue("@Operation", "SaveMaster");
                // Only an exact 0 from the header stops the save, while -1 from SET NOCOUNT ON
                // passes. The details run only after the header succeeds.
                if (cmd.ExecuteNonQuery() != 0 && SaveTransferInternalDetails(objMdlTransferInternal, myTrans))
                {
                    myTrans.Commit();
                    if (Con.State == System.Data.ConnectionState.Open)
                    {
                        Con.Close();
                    }
                    return true;
                }
                else
                {
                    myTrans.Rollback();
                    if (Con.State == System.Data.ConnectionState.Open)
                    {
                        Con.Close();
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Closing the connection with the transaction uncommitted makes the server
                    // roll back the header and any deleted or inserted lines. Errors while logging
                    // are swallowed, including one from ToString on a null AddUser.
                    Con.Close();
                    string[] lstrParam = { ex.Message, objMdlTransferInternal.AddUser.ToString(), "SaveTransferInternalDetails", Operation };
                    DalCommon.LogException(lstrParam);

                }
                catch (Exception ex2) { }
                return false;

            }
        }
        /// <summary>
        /// Uses the caller's transaction, so the delete and the inserts roll back with the header
        /// on failure. With an empty table it deletes nothing and returns false, leaving the stored
        /// lines untouched.
        /// </summary>
        private static bool SaveTransferInternalDetails(mdlTransferInternal objMdlTransferInternal, SqlTransaction transaction)
        {
            bool Records = false;
            if (objMdlTransferInternal.dtTransferInternal.Rows.Count > 0)
            {
                // Deleting the stored lines first makes a save of an existing transfer replace its
                // lines instead of adding to them. The ID is sent as a string.
                string deleteQuery = "Delete from D_TransferInternal where TransferID = @TransferID";
                SqlCommand cmdDelD = new SqlCommand(deleteQuery, transaction.Connection, transaction);
                cmdDelD.CommandType = CommandType.Text;
                cmdDelD.Parameters.AddWithValue("@TransferID", Convert.ToString(objMdlTransferInternal.TransferID));
                cmdDelD.ExecuteNonQuery();
            }
            if (objMdlTransferInternal.dtTransferInternal.Rows.Count > 0)
            {
                SqlCommand cmd1 = new SqlCommand("stp_TransferInternal_CRUD", transaction.Connection, transaction);
                cmd1.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i <= objMdlTransferInternal.dtTransferInternal.Rows.Count - 1; i++)
                {
                    // Rows whose TransferID cell is empty are skipped, and the method still
                    // returns true. Each saved line takes the header's TransferID. Example: four
                    // rows with one blank TransferID delete the old lines, insert three, and
                    // return true.
                    if (!string.IsNullOrEmpty(objMdlTransferInternal.dtTransferInternal.Rows[i]["TransferID"].ToString()))
                    {
                        cmd1.Parameters.Clear();
                        cmd1.Parameters.AddWithValue("@TransferID", objMdlTransferInternal.TransferID);
                        cmd1.Parameters.AddWithValue("@ProductID", objMdlTransferInternal.dtTransferInternal.Rows[i]["ProductID"].ToString());
                        cmd1.Parameters.AddWithValue("@UnitPrice", objMdlTransferInternal.dtTransferInternal.Rows[i]["UnitPrice"].ToString());
                        cmd1.Parameters.AddWithValue("@BalanceQty", objMdlTransferInternal.dtTransferInternal.Rows[i]["BalanceQty"].ToString());
                        cmd1.Parameters.AddWithValue("@Model", objMdlTransferInternal.dtTransferInternal.Rows[i]["Model"].ToString());
                        cmd1.Parameters.AddWithValue("@TransferQty", objMdlTransferInternal.dtTransferInternal.Rows[i]["TransferQty"].ToString());
                        // Source and target warehouse come from each row, so one transfer can hold
                        // lines between different warehouse pairs. All cells go as strings, and
                        // DBNull becomes an empty string.
                        cmd1.Parameters.AddWithValue("@WHIDFrom", objMdlTransferInternal.dtTransferInternal.Rows[i]["WHIDFrom"].ToString());
                        cmd1.Parameters.AddWithValue("@WHIDTo", objMdlTransferInternal.dtTransferInternal.Rows[i]["WHIDTo"].ToString());
                        cmd1.Parameters.AddWithValue("@Operation", "Detail");

                        cmd1.ExecuteNonQuery();
                        cmd1.Parameters.Clear();
                    }
                }
                Records = true;
            }
            else
            {
                Records = false;
            }
            return Records;
        }
        /// <summary>
        /// Loads one transfer by TransferID (Operation SearchTransfer). Each result set becomes a
        /// table in the DataSet, and a failure returns what was filled so far.
        /// </summary>
        public static DataSet SearchTransferInternal(string TransferID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet Ds = new DataSet();
            try
            {
                SqlDataAdapter da = new SqlDataAdapter("stp_TransferInternal_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@TransferID", TransferID);
                da.SelectCommand.Parameters.AddWithValue("@Operation", "SearchTransfer");
                da.Fill(Ds);

            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    string[] lstrParam = { ex.Message, "", "SearchTransfer", "LoadWhAndSupplier" };
                    DalCommon.LogException(lstrParam);
                }
                catch (Exception ex2) { }
            }
            return Ds;
        }
    }
}
