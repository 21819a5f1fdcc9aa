/*
 * Forwards city save or update, delete and grid loading to DALCity unchanged; each city is saved
 * with a country ID passed alongside it.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllCity
    {
        public static bool SaveUpdateCity(string cityID, string cityName, string countryID,bool isSave)
        {

            return DALCity.SaveUpdateCity(cityID, cityName, countryID,isSave);
        }
        public static DataTable DeleteCity(string p)
        {
            return DALCity.DeleteCity(p);
        }

        public static DataSet LoadGridData()
        {
            return DALCity.LoadGridData();
        }
    }
}
