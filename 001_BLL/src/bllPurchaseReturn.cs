/*
 * Forwards purchase return saving, loading by POID and ReturnType, and lookup by ID to
 * dalPurchaseReturn, passing each result through unchanged.
 */
using DAL;
using MDL;
using System.Data;

namespace BLL
{
    public static class bllPurchaseReturn
    {
        public static bool SavePurchaseReturn(mdlPurchaseReturn objMdlPurchaseReturn, string Operation)
        {
            return dalPurchaseReturn.SavePurchaseReturn(objMdlPurchaseReturn, Operation);
        }
        /// <summary>
        /// Returns a single table, where the goods receipt load by POID returns a data set.
        /// </summary>
        public static DataTable LoadPurchaseReturnfromPO(string POID, string ReturnType)
        {
            return dalPurchaseReturn.LoadPurchaseReturnfromPO(POID, ReturnType);
        }

        /// <summary>
        /// Calls dalPurchaseReturn.ShowData with the given ID.
        /// </summary>
        public static DataSet ShowData(string iD)
        {
            return dalPurchaseReturn.ShowData(iD);
        }
    }
}
