using System.Data;
using DAL;


namespace BLL
{
    /// <summary>
    /// Passes fourth-level chart-of-accounts requests straight to the data layer.
    /// </summary>
    public class BllFourthLevelCOA
    {
        /// <summary>
        /// Arguments go to the fourth-level data layer in the same order as received; isSave
        /// chooses insert or update.
        /// </summary>
        public static bool SaveUpdateCoaSubCategory(string cityID, string cityName, string countryID,bool isSave)
        {

            return DALFourthLevelCOA.SaveUpdateFourthLevelCOA(cityID, cityName, countryID, isSave);
        }
        public static DataTable DeleteCoaSubCategory(string p)
        {
            return DALFourthLevelCOA.DeleteFourthLevelCOA(p);
        }

        public static DataSet LoadGridData()
        {
            return DALFourthLevelCOA.LoadGridData();
        }
    }
}
