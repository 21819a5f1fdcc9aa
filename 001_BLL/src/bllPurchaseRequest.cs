/*
 * Wraps dalPurchaseRequest. It pads an empty loaded table with one blank row and does not save a
 * request with no detail rows.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    public static class bllPurchaseRequest
    {
        public static DataTable LoadPR()
        {
            DataTable dt = dalPurchaseRequest.LoadPR();
            // 0 rows become 1 blank row; a table with 2 rows is returned with 2.
            if (dt.Rows.Count > 0)
                return dt;
            dt.Rows.Add(dt.NewRow());
            return dt;
        }
        public static bool SavePurchaseRequest(mdlPurchaseRequest objMdlPurchase, string Operation)
        {
            // With 0 rows, returns false without reaching the data layer.
            if (objMdlPurchase.dtPR.Rows.Count > 0)
            {

                return dalPurchaseRequest.SavePurchaseRequest (objMdlPurchase, Operation);
            }
            return false;
        }
        public static DataSet SearchPR(string PRID)
        {
            return dalPurchaseRequest.SearchPR(PRID);
        }
    }
}
