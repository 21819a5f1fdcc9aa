/*
 * Runs the sale analysis procedure with the caller's filters and returns its result sets in a new
 * DataSet. It uses a connection owned by the call and rethrows any failure after logging it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Sales report queries, each on a connection of its own.
    /// </summary>
    public static class dalSalesReports
    {
        public static DataSet LoadSalesAnalysis(string FromDate, string ToDate, string POSID, string Brand, string ProductID, string SalemanID, string ReportType)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_SaleAnalysisReport", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@FromDate", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@ToDate", ToDate);
                Adap.SelectCommand.Parameters.AddWithValue("@POSID", POSID);
                Adap.SelectCommand.Parameters.AddWithValue("@Brand", Brand);
                Adap.SelectCommand.Parameters.AddWithValue("@ProductId", ProductID);
                Adap.SelectCommand.Parameters.AddWithValue("@SalemanID", SalemanID);
                Adap.SelectCommand.Parameters.AddWithValue("@ReportTypeRadio", ReportType);
                // Fill opens the connection, runs the procedure, adds one DataTable per result set
                // and closes the connection again.
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                // On error the exception is logged and rethrown, so a failure does not look like an
                // empty report.
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalSalesReports", "LoadSalesAnalysis");

                }
                catch (Exception ex1)
                {
                }
                // The bare throw keeps the original stack trace. Any failure from Close or the log
                // call has already been swallowed.
                throw;
            }
            return dt;
        }
    }

}
