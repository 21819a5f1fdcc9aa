using System.Data;
using DAL;


namespace BLL
{
    /// <summary>
    /// Passes third-level chart-of-accounts requests straight to the data layer.
    /// </summary>
    public class BllThirdLevelCOA
    {
        public static bool SaveUpdateThirdLevelCOA(string ID, string Name, string SecondLevelCOAID, bool isSave)
        {
            return DALThirdLevelCOA.SaveUpdateThirdLevelCOA(ID, Name, SecondLevelCOAID, isSave);
        }
        /// <summary>
        /// Deletes a third-level account through DALThirdLevelCOA.DeleteThirdLevelCOA, despite the
        /// method's name.
        /// </summary>
        public static DataTable DeleteCoaSubCategory(string p)
        {
            return DALThirdLevelCOA.DeleteThirdLevelCOA(p);
        }

        public static DataSet LoadGridData()
        {
            return DALThirdLevelCOA.LoadGridData();
        }
    }
}
