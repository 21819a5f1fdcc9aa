/*
 * Forwards the LoadAccountLedger and LoadTrileBalance report queries to dalAccountsReports, with
 * dates and filters passed as strings.
 */
using DAL;
using MDL;
using System.Data;

namespace BLL
{
    public static class bllAccountsReports
    {
        public static DataSet LoadAccountLedger(string FromDate, string ToDate, string COACode, string Supplier)
        {
            return dalAccountsReports.LoadAccountLedger(FromDate, ToDate, COACode, Supplier);
        }

        /// <summary>
        /// Passes Status and Operation through as strings; this layer does not check them.
        /// </summary>
        public static DataSet LoadTrileBalance(string FromDate, string ToDate, string COALevel, string COACode, string Status, string Operation)
        {
            return dalAccountsReports.LoadTrileBalance(FromDate, ToDate, COALevel, COACode, Status, Operation);
        }
    }
}
