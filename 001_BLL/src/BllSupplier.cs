/*
 * Hands supplier saves, grid loading and deletes to DalSuppliers, passing the MdlSuppliers model
 * and the boolean flag through as given.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    public static class BllSupplier
    {
        public static bool SaveUpdateSupplier(MdlSuppliers objMdlSuppliers,bool value)
        {
            return DalSuppliers.SaveUpdateSupplier(objMdlSuppliers,value);

        }
        public static DataTable LoadGridData()
        {
            return DalSuppliers.LoadGridData();
        }

        public static DataTable DeleteSupplier(string p)
        {
            return DalSuppliers.DeleteSupplier(p);
        }
    }
}
