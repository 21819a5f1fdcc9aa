/*
 * Forwards three purchase report queries to dalPurchaseReports, with every date, filter and report
 * selector passed as a string.
 */
using DAL;
using MDL;
using System.Data;

namespace BLL
{
    public static class bllPurchaseReports
    {
        /// <summary>
        /// Returns a plain object rather than a data set; its real type comes from
        /// dalPurchaseReports.
        /// </summary>
        public static object LoadPendingGRN(string FromDate, string ToDate, string WHID, string GRNType)
        {
            return dalPurchaseReports.LoadPendingGRN(FromDate, ToDate, WHID, GRNType);
        }
        public static DataSet LoadPurchaseAnalysis(string FromDate, string ToDate, string ProductID, string SupplierID, string BatchNo, string ReportType, string Document)
        {
            // Passes ReportType and Document through unchanged; this layer does not check them.
            return dalPurchaseReports.LoadPurchaseAnalysis(FromDate, ToDate, ProductID, SupplierID, BatchNo, ReportType, Document);
        }

        public static DataSet LoadPurchaseRequestAnalysis(string FromDate, string ToDate, string CountryID, string WHID, string SupplierID)
        {
            return dalPurchaseReports.LoadPurchaseRequestAnalysis(FromDate, ToDate, CountryID,WHID,SupplierID);
        
        }
    }
}
