/*
 * Passes POS saves and updates, grid loading and deletes to DalPOS; DeletePos returns an object
 * whose type DalPOS decides.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    public static class BllPOS
    {
        public static bool SaveUpdatePos(MdlPOS objMdlPos, bool value)
        {
            return DalPOS.SaveUpdatePOS(objMdlPos,value);
        }
        public static DataSet LoadGridData()
        {
            return DalPOS.LoadGridData();
        }

        public static object DeletePos(string p)
        {
            return DalPOS.DeletePos(p);
        }
    }
}
