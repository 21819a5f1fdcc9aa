/*
 * Wraps dalJournalVoucher. LoadJV and SearchJV make sure their voucher detail table has at least
 * one row, and a voucher with no rows is not sent for saving.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Journal Voucher
    /// </summary>
    public static class bllJournalVoucher
    {
        public static DataTable LoadJV()
        {
            DataTable dt = dalJournalVoucher.LoadJV();
            // An empty table gets one blank row, so 0 rows become 1; a table that already has rows
            // is returned unchanged.
            if (dt.Rows.Count > 0)
                return dt;
            dt.Rows.Add(dt.NewRow());
            return dt;
        }
        public static bool SaveJV(mdlJournalVoucher objmdlJV, bool Operation)
        {
            // Counts all rows, blank or filled. With 0 rows it returns false without calling the
            // data layer; otherwise it returns the data layer's result.
            if (objmdlJV.dtJournalVoucher.Rows.Count >= 1)
            {
                if (dalJournalVoucher.SaveJV(objmdlJV, Operation))
                    return true;

            }
            return false;
        }
        public static DataSet SearchJV(string ID)
        {
            DataSet ds = dalJournalVoucher.SearchJV(ID);
            // Applies the same padding as LoadJV, but to table 1 of the search result.
            if (ds.Tables[1].Rows.Count > 0)
                return ds;

            ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
            return ds;
        }
        public static DataTable LoadJVType()
        {
            return dalJournalVoucher.LoadJVType();
        }
        public static DataTable LoadCOA()
        {
            return dalJournalVoucher.LoadCOA();
        }

    }
}
