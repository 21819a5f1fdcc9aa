/*
 * Wraps dalSaleInvoice for sale invoices. Loading pads table 1 with a blank row when it is empty,
 * saving is skipped when the invoice table has no rows, and the other calls pass straight through.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Sale Invoice
    /// </summary>
    public class bllSales
    {
        public static DataSet LoadInvoice()
        {
            DataSet ds = dalSaleInvoice.LoadInvoice();
            // If table 1 of the invoice set is empty, it gets one blank row, so 0 rows become 1;
            // the set must hold at least two tables.
            if (ds.Tables[1].Rows.Count > 0)
                return ds;
            ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
            return ds;
        }

        /// <summary>
        /// All five arguments are strings, UnitPrice included, and the balance comes back as a
        /// string.
        /// </summary>
        public static string LoadProductBalance(string ProductID, string BatchNo, string UnitPrice, string POSID, string Model)
        {
            return  dalSaleInvoice.LoadProductBalance( ProductID, BatchNo, UnitPrice, POSID, Model);
        }
        

        public static bool SaveSaleInvoice(mdlSaleInvoice objmdlSaleInvoice, string Operation)
        {

            // Counts all rows. With 0 rows it returns false without calling the data layer;
            // otherwise it returns true only when the data layer does.
            if (objmdlSaleInvoice.dtSaleInvoice.Rows.Count >= 1)
            {
                if (dalSaleInvoice.SaveSaleInvoioce(objmdlSaleInvoice, Operation))
                    return true;

            }
            return false;
        }
        public static  DataSet SearchSaleInvoice(string InvoiceID)
        {
            return dalSaleInvoice.SearchInvoice(InvoiceID);
        }

        /// <summary>
        /// Looks up the reference number by POSID alone.
        /// </summary>
        public static string LoadRefNo(string POSID)
        {
            return dalSaleInvoice.LoadRefNo(POSID);
        }
       
    }
}
