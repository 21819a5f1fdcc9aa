/*
 * Forwards the sales analysis query to dalSalesReports, passing the date range, POSID, Brand,
 * ProductID, SalemanID and ReportType strings unchanged.
 */
using DAL;
using MDL;

using System.Data;

namespace BLL
{
    public static class bllSalesReports
    {

        /// <summary>
        /// Calls dalSalesReports.LoadSalesAnalysis.
        /// </summary>
        public static DataSet LoadSalesAnalysis(string FromDate, string ToDate, string POSID, string Brand, string ProductID,string SalemanID, string  ReportType)
        {
            return dalSalesReports.LoadSalesAnalysis(FromDate, ToDate, POSID, Brand, ProductID, SalemanID, ReportType);
        }
    }
}
