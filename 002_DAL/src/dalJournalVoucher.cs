/*
 * Handles journal vouchers through the stored procedure stp_JournalVoucher_CRUD, with @Operation
 * selecting the action. SaveJV writes the voucher header and then calls SaveJVDetails on the same
 * connection and transaction. The transaction commits only if both steps succeed. The read methods
 * fill a DataSet or DataTable. On failure, every public method logs through DalCommon.LogException
 * and returns empty data or false.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Linq;
using MDL;

namespace DAL
{
    public static class dalJournalVoucher
    {
        #region Variable Declaration Section


        #endregion

        #region Method Calls

        public static DataSet SearchJV(string JVID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("[stp_JournalVoucher_CRUD]", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                SAfilter.SelectCommand.Parameters.AddWithValue("@VoucherID", JVID);
                SAfilter.SelectCommand.Parameters.AddWithValue("@Operation", "SearchJV");
                SAfilter.Fill(ds);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalJournalVoucher", "SearchJV" });
                }
                catch (Exception)
                {
                }
            }
            return ds;
        }
        public static DataTable LoadJV()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable result = new DataTable();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("stp_JournalVoucher_CRUD", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Fill into a DataTable keeps only the first result set the procedure returns for
                // LoadJV.
                SAfilter.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadJV";
                SAfilter.Fill(result);

            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalJournalVoucher", "LoadJV" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }


        #endregion

        /// <summary>
        /// Operation true sends SaveMaster and false sends Update to the procedure, and the same
        /// label goes to the log.
        /// </summary>
        public static bool SaveJV(mdlJournalVoucher objMdlJV, bool Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == ConnectionState.Open)
            {
                Con.Close();
            }
            // Opening and BeginTransaction sit outside the try, so failures there reach the caller
            // rather than being logged.
            Con.Open();
            SqlTransaction transaction = Con.BeginTransaction();
            // SqlClient requires a command on a connection with a pending transaction to carry
            // that transaction, which is why it is passed here and reused by SaveJVDetails.
            SqlCommand objCommand = new SqlCommand("stp_JournalVoucher_CRUD", Con, transaction);
            try
            {
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.AddWithValue("@VoucherID", objMdlJV.VoucherID);
                objCommand.Parameters.AddWithValue("@VoucherDate", objMdlJV.VoucherDate);
                objCommand.Parameters.AddWithValue("@Narration", objMdlJV.Narration);
                objCommand.Parameters.AddWithValue("@VoucherType", objMdlJV.VoucherType);
                objCommand.Parameters.AddWithValue("@TotalDebit", objMdlJV.TotalDebit);
                objCommand.Parameters.AddWithValue("@TotalCredit", objMdlJV.TotalCredit);
                objCommand.Parameters.AddWithValue("@AddUser", objMdlJV.AddUser);
                objCommand.Parameters.AddWithValue("@Operation", (Operation ? "SaveMaster" : "Update"));

                // A header call that affects zero rows counts as failure and rolls back before any
                // detail line is written.
                if (objCommand.ExecuteNonQuery() != 0)
                {
                    // Details are written in the same transaction, so their result decides the
                    // outcome: when they succeed, header and details commit together.
                    if (SaveJVDetails(objMdlJV, transaction))
                    {
                        transaction.Commit();
                        if (Con.State == ConnectionState.Open)
                        {
                            Con.Close();
                        }
                        return true;
                    }
                    else
                    {
                        // SaveJVDetails returns false when the detail table has no rows, so a
                        // header without detail lines is rolled back and never kept.
                        transaction.Rollback();
                        if (Con.State == ConnectionState.Open)
                        {
                            Con.Close();
                        }
                        return false;
                    }
                }
                else
                {
                    transaction.Rollback();
                    if (Con.State == ConnectionState.Open)
                    {
                        Con.Close();
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either the header or the detail inserts land here and are logged
                // with AddUser and the operation label; the method then returns false.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, objMdlJV.AddUser, "dalJournalVoucher", (Operation ? "SaveMaster" : "Update") });
                }
                catch (Exception exp) { }
                return false;
            }
        }

        #region Private Methods
        /// <summary>
        /// Writes the detail lines through the caller's transaction, so they commit or roll back
        /// with the header; database errors are not caught here and reach SaveJV's catch.
        /// </summary>
        static bool SaveJVDetails(mdlJournalVoucher objmdlJV, SqlTransaction transaction)
        {
            bool result = false;
            #region Clear all details if row count is greater 0 on only update
            if (objmdlJV.dtJournalVoucher.Rows.Count > 0)
            {
                // In Edit mode, all existing detail rows of the voucher are deleted first, so the
                // inserts below replace the lines rather than add to them.
                if (objmdlJV.FormMode == "Edit")
                {
                    var deleteQuery = "Delete from D_JournalVoucher where VoucherID = @VoucherID";
                    SqlCommand ObjCommand = new SqlCommand(deleteQuery, transaction.Connection, transaction);
                    ObjCommand.CommandType = CommandType.Text;
                    ObjCommand.Parameters.AddWithValue("@VoucherID", objmdlJV.VoucherID ?? string.Empty);
                    ObjCommand.ExecuteNonQuery();
                }
            }
            #endregion

            #region Insert All detail Record Again
            if (objmdlJV.dtJournalVoucher.Rows.Count > 0)
            {
                SqlCommand ObjCommand = new SqlCommand("stp_JournalVoucher_CRUD", transaction.Connection, transaction);
                ObjCommand.CommandType = CommandType.StoredProcedure;
                // Rows whose VoucherID cell is empty or DBNull are skipped, since DBNull gives an
                // empty string. For example, three rows with one empty cell give two inserts and a
                // result of true; if every row is skipped, true is still returned and the header
                // commits with no details.
                for (int i = 0; i <= objmdlJV.dtJournalVoucher.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(objmdlJV.dtJournalVoucher.Rows[i]["VoucherID"].ToString()))
                    {
                        // The command is reused across rows, so its parameters are cleared before
                        // each row's values are added.
                        ObjCommand.Parameters.Clear();
                        // The voucher key always comes from the model, not from the row, and the
                        // amounts are sent as text for the procedure to convert.
                        ObjCommand.Parameters.AddWithValue("@VoucherID", objmdlJV.VoucherID);
                        ObjCommand.Parameters.AddWithValue("@COACode", objmdlJV.dtJournalVoucher.Rows[i]["Code"].ToString());
                        ObjCommand.Parameters.AddWithValue("@DebitAmount", objmdlJV.dtJournalVoucher.Rows[i]["DebitAmount"].ToString());
                        ObjCommand.Parameters.AddWithValue("@CreditAmount", objmdlJV.dtJournalVoucher.Rows[i]["CreditAmount"].ToString());                        
                        ObjCommand.Parameters.AddWithValue("@Operation", "Detail");
                        ObjCommand.ExecuteNonQuery();
                        ObjCommand.Parameters.Clear();
                    }
                }
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
            #endregion
        }

        #region Load JV Type

        /// <summary>
        /// Fetches the first result set that the procedure returns for LoadJVType, or an empty
        /// table after a logged error.
        /// </summary>
        public static DataTable LoadJVType()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable result = new DataTable();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("stp_JournalVoucher_CRUD", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                SAfilter.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadJVType";
                SAfilter.Fill(result);

            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalJournalVoucher", "LoadJVType" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        #endregion

        #region Load COA

        /// <summary>
        /// Unlike dalCOA.LoadCOA, this calls stp_JournalVoucher_CRUD, and only the first result set
        /// of its LoadCOA operation is kept.
        /// </summary>
        public static DataTable LoadCOA()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable result = new DataTable();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("stp_JournalVoucher_CRUD", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                SAfilter.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadCOA";
                SAfilter.Fill(result);

            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalJournalVoucher", "LoadCOA" });
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        #endregion

        #endregion
    }
}
