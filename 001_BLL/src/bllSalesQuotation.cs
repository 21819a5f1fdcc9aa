/*
 * Wraps dalSaleQuotation. A loaded quotation set with an empty table 1 gets one blank row, a
 * quotation with no rows is not saved, and searches pass straight through.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Sale Quotation
    /// </summary>
    public class bllSalesQuotation
    {
        public static DataSet LoadQuotation()
        {
            DataSet ds = dalSaleQuotation.LoadQuotation();
            // 0 rows in table 1 become 1 blank row; a table that already has rows is left as it
            // is.
            if (ds.Tables[1].Rows.Count > 0)
                return ds;
            ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
            return ds;
        }



        public static bool SaveSaleQuotation(mdlSaleQuotation objmdlSaleQuotation, string Operation)
        {

            // With 0 rows, returns false and never reaches the data layer; otherwise it mirrors
            // the data layer's result.
            if (objmdlSaleQuotation.dtSaleQuotation.Rows.Count >= 1)
            {
                // Calls dalSaleQuotation.SaveSaleQuotation, the data-layer method for quotations.
                if (dalSaleQuotation.SaveSaleQuotation(objmdlSaleQuotation, Operation))
                    return true;

            }
            return false;
        }

        public static DataSet SearchSaleQuotation(string QuotationID)
        {
            return dalSaleQuotation.SearchQuotation(QuotationID);
        }


    }
}
