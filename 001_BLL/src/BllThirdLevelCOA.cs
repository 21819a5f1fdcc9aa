/*
 * Forwards third-level COA save or update, delete and grid loading to DALThirdLevelCOA unchanged;
 * each entry is saved with a SecondLevelCOAID.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllThirdLevelCOA
    {
        public static bool SaveUpdateThirdLevelCOA(string ID, string Name, string SecondLevelCOAID, bool isSave)
        {
            return DALThirdLevelCOA.SaveUpdateThirdLevelCOA(ID, Name, SecondLevelCOAID, isSave);
        }
        public static DataTable DeleteThirdLevelCOA(string p)
        {
            return DALThirdLevelCOA.DeleteThirdLevelCOA(p);
        }

        public static DataSet LoadGridData()
        {
            return DALThirdLevelCOA.LoadGridData();
        }
    }
}
