/*
 * Fetches purchase reports (pending GRNs, purchase analysis and purchase request analysis) by
 * running one stored procedure each and returning the filled DataSet. Each call uses its own
 * connection. On failure it closes the connection, logs under this class name and the method name,
 * and rethrows to the caller. The methods share no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Purchase report queries, each on a connection of its own. Errors are logged and rethrown.
    /// </summary>
    public static class dalPurchaseReports
    {
        /// <summary>
        /// Declared to return object, but on success it returns the DataSet it filled, so callers
        /// must cast the result before reading its tables.
        /// </summary>
        public static object LoadPendingGRN(string fromDate, string toDate, string wHID, string gRNType)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("[stp_ERP_Reports_PendingGRN]", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", fromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", toDate);
                Adap.SelectCommand.Parameters.AddWithValue("@WHID", wHID);
                Adap.SelectCommand.Parameters.AddWithValue("@GRNType", gRNType);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalPurchaseReports", "LoadPendingGRN");

                }
                catch (Exception ex1)
                {
                }
                throw;
            }
            return dt;
        }

        /// <summary>
        /// Seven string filters are bound by name. ReportType and Document are passed through
        /// unchanged, so any choice between report layouts happens in the procedure, not in this
        /// method.
        /// </summary>
        public static DataSet LoadPurchaseAnalysis(string FromDate, string ToDate, string ProductID, string SupplierID, string BatchNo, string ReportType, string Document)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_PurchaseAnalysisReport", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@ProductId", ProductID);
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierId", SupplierID);
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", ToDate);
                Adap.SelectCommand.Parameters.AddWithValue("@BatchNo", BatchNo);
                Adap.SelectCommand.Parameters.AddWithValue("@ReportType", ReportType);
                Adap.SelectCommand.Parameters.AddWithValue("@Document", Document);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalPurchaseReports", "LoadPurchaseAnalysis");
                }
                catch (Exception ex1)
                {
                }
                // Rethrowing lets the caller see the database error. The log entry written just
                // before carries only ex.Message, not the stack trace.
                throw;
            }
            return dt;
        }

        public static System.Data.DataSet LoadPurchaseRequestAnalysis(string FromDate, string ToDate, string CountryID, string WHID, string SupplierID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_PurchaseRequest", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@CountryID", CountryID);
                Adap.SelectCommand.Parameters.AddWithValue("@WarehouseID", WHID);
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierID", SupplierID);
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", ToDate);
                // Each result set from the procedure becomes its own DataTable in dt.
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    // The nested try keeps a failing Close or log call from hiding the original
                    // exception, which the bare throw below still rethrows.
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalPurchaseReports", "LoadPurchaseRequestAnalysis");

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
