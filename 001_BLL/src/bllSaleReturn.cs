/*
 * Forwards sale return calls to dalSaleReturn and adds two checks: an empty list of returns is
 * given one blank row, and saving is skipped when the return table is empty.
 */
using System.Data;
using MDL;
using DAL;

namespace BLL
{
    public class bllSaleReturn
    {

        #region SALE RETURN PROCEDURES

        public static DataTable LoadSaleReturn()
        {
            DataTable dtData = dalSaleReturn.LoadSaleReturn();
            if (dtData.Rows.Count > 0)
            {
                return dtData;
            }
            else
            {
                // With no rows found, one new row is added, so callers always get at least one
                // row; its columns hold their defaults.
                dtData.Rows.Add(dtData.NewRow());
                return dtData;
            }
        }
        public static DataSet LoadSaleInvoice(string InvoiceID)
        {
            return dalSaleReturn.LoadSaleInvoice(InvoiceID);
        }
        public static bool SaveSaleReturn(mdlSaleReturn objmdlSaleReturn, string Operation)
        {
            // An empty return table never reaches the data layer, and the method returns false.
            if (objmdlSaleReturn.dtSaleReturn.Rows.Count > 0)
            {
                return dalSaleReturn.SaveSaleReturn(objmdlSaleReturn, Operation);
            }
            return false;
        }
        public static DataSet SearchSaleReturn(string InvoiceID)
        {
            return dalSaleReturn.SearchSaleReturn(InvoiceID);
        }
        public static DataTable LoadSaleInvoiceID(string POSID, string FormMode)
        {
            return dalSaleReturn.LoadSaleInvoiceID(POSID, FormMode);
        }
        #endregion
    }
}
