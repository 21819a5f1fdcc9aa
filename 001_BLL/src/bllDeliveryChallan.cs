using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Delivery Challan
    /// </summary>
    public class bllDeliveryChallan
    {
        /// <summary>
        /// Pads only the second table (index 1) with a blank row so the challan grid renders.
        /// </summary>
        public static DataSet LoadDeliveryChallan()
        {
            DataSet ds = dalDeliveryChallan.LoadDeliveryChallan();
            if (ds.Tables[1].Rows.Count > 0)
                return ds;
            ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
            return ds;
        }

        public static bool SaveDeliveryChallan(mdlDeliveryChallan objmdlDeliveryChallan, string Operation)
        {

            // Saves only when the detail table holds an item row (the blank placeholder row that
            // LoadDeliveryChallan pads it with is none); with none it returns false.
            if (objmdlDeliveryChallan.dtDeliveryChallan.Select("DeliveryID <> ''").Length >= 1)
            {
                return dalDeliveryChallan.SaveDeliveryChallan(objmdlDeliveryChallan, Operation);

            }
            return false;
        }

        public static DataSet SearchDeliveryChallan(string DeliveryID)
        {
            return dalDeliveryChallan.SearchDeliveryChallan(DeliveryID);
        }


    }
}
