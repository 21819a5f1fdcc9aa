/*
 * Forwards salesman save or update, grid loading and delete to DalSalesman, through its LoadGrid
 * and DeleteSaleman methods, and returns the results unchanged.
 */
using System.Data;
using MDL;
using DAL;

namespace BLL
{
    public static class BllSalesman
    {
        public static bool SaveUpdateSalesman(MdlSalesmane objMdlSalesmane, bool value)
        {
            return DalSalesman.SaveUpdateSalesman(objMdlSalesmane,value);
        }
        public static DataSet LoadGridData()
        {
            return DalSalesman.LoadGrid();
        }

        public static DataTable DeleteSalesman(string p)
        {
            return DalSalesman.DeleteSaleman(p);
        }
    }
}
