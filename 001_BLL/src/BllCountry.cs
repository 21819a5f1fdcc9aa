/*
 * Forwards country save or update, delete and grid loading to DALCountry and returns each result
 * unchanged; this layer adds no checks of its own.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllCountry
    {
        public static bool SaveUpdateCountry(string countryID, string countryName, bool isSave)
        {

            return DALCountry.SaveUpdateCountry(countryID, countryName, isSave);
        }
        public static DataTable DeleteCountry(string p)
        {
            return DALCountry.DeleteCountry(p);
        }

        public static DataTable LoadGridData()
        {
            return DALCountry.LoadGridData();
        }
    }
}
