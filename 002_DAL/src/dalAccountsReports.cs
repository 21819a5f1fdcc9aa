/*
 * Runs the general ledger and trial balance stored procedures and returns their result sets as
 * DataSets. Each method creates its own SqlConnection from DbConnect, binds its string arguments
 * as procedure parameters and lets SqlDataAdapter.Fill open and close that connection. The two
 * methods share no state, so they can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Accounts report queries, each on a connection of its own. Each one logs a failure and
    /// rethrows it, so a failed report does not look like an empty one.
    /// </summary>
    public static class dalAccountsReports
    {
        public static DataSet LoadAccountLedger(string FromDate, string ToDate, string COACode, string Supplier)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_GeneralLedger", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", ToDate);
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierID", Supplier);
                Adap.SelectCommand.Parameters.AddWithValue("@COACode", COACode);
                // Fill adds one DataTable for each result set the procedure returns, named Table,
                // Table1 and so on, so callers pick tables by index or by those names.
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                // A failure is logged and rethrown, so it does not look the same as "no entries".
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalAccountsReports", "LoadAccountLedger");

                }
                catch (Exception ex1)
                {
                }
                // A bare throw keeps the original stack trace. The log call runs first, and any
                // failure inside it is swallowed so that it cannot replace this exception.
                throw;
            }
            return dt;
        }

        /// <summary>
        /// Takes six strings and binds each one by name to a procedure parameter, so callers pass
        /// the level, account, status and operation as text.
        /// </summary>
        public static System.Data.DataSet LoadTrileBalance(string FromDate, string ToDate, string COALevel, string COACode, string Status, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_TrialBalance", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", ToDate);
                Adap.SelectCommand.Parameters.AddWithValue("@COALevel", COALevel);
                Adap.SelectCommand.Parameters.AddWithValue("@COACode", COACode);
                Adap.SelectCommand.Parameters.AddWithValue("@Status", Status);
                Adap.SelectCommand.Parameters.AddWithValue("@Operation", Operation);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalAccountsReports", "LoadTrileBalance");

                }
                catch (Exception ex1)
                {
                }
                throw;
            }
            return dt;
        }

    }

}
