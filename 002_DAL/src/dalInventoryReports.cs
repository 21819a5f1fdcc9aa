/*
 * Fetches inventory reports (stock aging, product stock ledger, movement over a date range and
 * stock position) from stored procedures, each into a new DataSet. Every method builds its own
 * connection and fills it through SqlDataAdapter. On failure it closes the connection, logs under
 * this class name and its own method name, then rethrows. The methods share no state. Stock aging
 * and the stock ledger take one cutoff date, while movement and position take a from/to range.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Inventory report queries, each on a connection of its own. On error they log and rethrow.
    /// </summary>
    public static class dalInventoryReports
    {
        public static DataSet LoadStockAging(string TillDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                // The bracketed name is passed as the command text. SQL Server treats the
                // delimited identifier the same way as the plain name used by LoadStockPosition.
                SqlDataAdapter Adap = new SqlDataAdapter("[stp_ERP_Reports_StockAging]", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierID", SupplierID);
                Adap.SelectCommand.Parameters.AddWithValue("@ProductID", ProductID);
                Adap.SelectCommand.Parameters.AddWithValue("@TillDate", TillDate);
                Adap.SelectCommand.Parameters.AddWithValue("@BatchNo", BatchNo);
                Adap.SelectCommand.Parameters.AddWithValue("@WHID", WHID);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                // A failed close or log is ignored; the query's own exception is rethrown.
                try
                {
                    // Close runs before logging. The using declaration also disposes the
                    // connection once the exception leaves the method.
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalInventoryReports", "LoadStockAging");

                }
                catch (Exception ex1)
                {
                }
                throw;
            }
            return dt;
        }

        public static DataSet LoadProductStockLedger(string TillDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("[stp_ERP_Reports_ProductStockLedgerReport]", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@ProductID", ProductID);
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierID", SupplierID);
                Adap.SelectCommand.Parameters.AddWithValue("@TillDate", TillDate);
                Adap.SelectCommand.Parameters.AddWithValue("@BatchNo", BatchNo);
                Adap.SelectCommand.Parameters.AddWithValue("@WarehouseID", WHID);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalInventoryReports", "LoadProductStockLedger");

                }
                catch (Exception ex1)
                {
                }
                throw;
            }
            return dt;
        }

        public static DataSet InventoryMovement(string FromDate, string ToDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("[stp_ERP_Reports_InventoryMovement]", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@ProductID", ProductID);
                Adap.SelectCommand.Parameters.AddWithValue("@SupplierID", SupplierID);
                Adap.SelectCommand.Parameters.AddWithValue("@DateFrom", FromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@DateTo", ToDate);
                Adap.SelectCommand.Parameters.AddWithValue("@BatchNo", BatchNo);
                Adap.SelectCommand.Parameters.AddWithValue("@WHID", WHID);
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalInventoryReports", "InventoryMovement");

                }
                catch (Exception ex1)
                {
                }
                throw;
            }
            return dt;
        }

        /// <summary>
        /// Unlike the other three reports, this one takes no supplier or batch. It takes only a
        /// product, a date range and a warehouse, all as strings.
        /// </summary>
        public static DataSet LoadStockPosition(string fromDate, string toDate, string productID, string wHID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_ERP_Reports_InventoryPosition", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@ProductID", productID);
                Adap.SelectCommand.Parameters.AddWithValue("@DateFrom", fromDate);
                Adap.SelectCommand.Parameters.AddWithValue("@DateTo", toDate);
                Adap.SelectCommand.Parameters.AddWithValue("@WHID", wHID);
                // Fill opens the closed connection for the call and closes it again afterwards, so
                // no explicit Open is needed.
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                // A failure is logged and rethrown.
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalInventoryReports", "LoadStockPosition");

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
