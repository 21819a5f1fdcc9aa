/*
 * Passes warehouse save or update, load by ID and delete to DalWareHouse; DeleteWareHouse returns
 * an object whose type the data layer decides.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    public static class BllWareHouse
    {
        public static bool SaveUpdateWh(MdlWareHouse objMdlWareHouse,bool value)
        {
            return DalWareHouse.SaveUpdateWh(objMdlWareHouse,value);
        }

        public static DataTable LoadData(string id)
        {
            return DalWareHouse.LoadData(id);
        }

        public static object DeleteWareHouse(string p)
        {
            return DalWareHouse.DeleteWareHouse(p);
        }
    }
}
