/*
 * Forwards fourth-level COA save or update, delete and grid loading to DALFourthLevelCOA
 * unchanged. Each entry is saved with a third-level COA ID, the kind of value
 * BllCommon.BindThirdLevelCOA stores.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllFourthLevelCOA
    {
        public static bool SaveUpdateFourthLevelCOA(string fourthLevelCOAID, string fourthLevelCOAName, string thirdLevelCOAID,bool isSave)
        {

            return DALFourthLevelCOA.SaveUpdateFourthLevelCOA(fourthLevelCOAID, fourthLevelCOAName, thirdLevelCOAID, isSave);
        }
        public static DataTable DeleteFourthLevelCOA(string p)
        {
            return DALFourthLevelCOA.DeleteFourthLevelCOA(p);
        }

        public static DataSet LoadGridData()
        {
            return DALFourthLevelCOA.LoadGridData();
        }
    }
}
