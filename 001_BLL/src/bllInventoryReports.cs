/*
 * Forwards four inventory reports to dalInventoryReports, each returned as a data set, with every
 * date and filter passed as a string and left unchecked.
 */
using DAL;
using MDL;

using System.Data;

namespace BLL
{
    public static class bllInventoryReports
    {

        public static DataSet LoadInventoryMovement(string FromDate, string ToDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            // The public name differs from the data-layer call it makes,
            // dalInventoryReports.InventoryMovement.
            return dalInventoryReports.InventoryMovement(FromDate, ToDate, ProductID, SupplierID, BatchNo, WHID);
        }
        public static DataSet LoadProductStockLedger(string TillDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            // Takes a single TillDate instead of a date range, as LoadStockAging also does.
            return dalInventoryReports.LoadProductStockLedger(TillDate, ProductID, SupplierID, BatchNo, WHID);
        }
        public static DataSet LoadStockAging(string TillDate, string ProductID, string SupplierID, string BatchNo, string WHID)
        {
            return dalInventoryReports.LoadStockAging(TillDate, ProductID, SupplierID, BatchNo, WHID);
        }
        public static DataSet LoadStockPosition(string FromDate, string ToDate, string ProductID, string WHID)
        {
            // Filters only by date range, product and warehouse, with no supplier or batch
            // argument.
            return dalInventoryReports.LoadStockPosition(FromDate, ToDate, ProductID, WHID);
        }
    }
}
