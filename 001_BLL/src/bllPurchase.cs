using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business layer for purchase orders; loads are padded so grids always render.
    /// </summary>
    public static class bllPurchase
    {
        /// <summary>
        /// Loads Purchase Order
        /// </summary>
        /// <returns></returns>
        public static DataTable LoadPO()
        {
            DataTable dt = dalPurchase.LoadPO();
            if (dt.Rows.Count > 0)
                return dt;
            dt.Rows.Add(dt.NewRow());
            return dt;
        }
        /// <summary>
        /// saves purchase orcer
        /// </summary>
        /// <param name="objMdlPurchase"></param>
        /// <param name="Operation"></param>
        /// <returns></returns>
        public static bool SavePurchaseOrder(mdlPurchase objMdlPurchase, string Operation)
        {
            // An order with no lines returns false before the data layer is called.
            if (objMdlPurchase.dtPO.Rows.Count >= 1)
            {

                return dalPurchase.SavePurchaseOrder(objMdlPurchase, Operation);
            }
            return false;
        }
        /// <summary>
        /// Searches Purchase Order
        /// </summary>
        /// <param name="POID"></param>
        /// <returns></returns>
        public static DataSet SearchPO(string POID)
        {
            // Not padded, unlike LoadPO, so an unknown POID can return empty tables.
            return dalPurchase.SearchPO(POID);
        }
    }
}
