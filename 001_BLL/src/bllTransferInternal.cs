/*
 * Wraps dalTransferInternal. Loading pads an empty table with one blank row, saving needs more
 * than one row, and searching passes straight through.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Internal Transfer
    /// </summary>
    public class bllTransferInternal
    {

        public static DataTable LoadTransferInternal()
        {
            DataTable dt = dalTransferInternal.LoadTransferInternal();
            // 0 rows become 1 blank row; any rows already present are returned unchanged.
            if (dt.Rows.Count > 0)
                return dt;
            dt.Rows.Add(dt.NewRow());
            return dt;
        }

        public static bool SaveTransferInternal(mdlTransferInternal objmdlTransferInternal, string Operation)
        {
            // The test is greater than 1, so a table with exactly one row returns false without a
            // save; with 2 rows the data layer is called and its result returned.
            if (objmdlTransferInternal.dtTransferInternal.Rows.Count > 1)
            {
                return dalTransferInternal.SaveTransferInternal(objmdlTransferInternal, Operation);
            }
            return false;


        }

        public static DataSet SearchTransferInternal(string TransferID)
        {

            return dalTransferInternal.SearchTransferInternal(TransferID);
        }

    }
}
