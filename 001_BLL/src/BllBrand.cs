/*
 * Passes brand save or update, delete and grid-loading requests straight to DALBrand and returns
 * each result unchanged; the isSave flag is forwarded as given.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllBrand
    {
        public static bool SaveUpdateBrand(string BrandID, string BrandName, bool isSave)
        {

            return DALBrand.SaveUpdateBrand(BrandID, BrandName,isSave);
        }
        public static DataTable DeleteBrand(string p)
        {
            return DALBrand.DeleteBrand(p);
        }

        public static DataTable LoadGridData()
        {
            return DALBrand.LoadGridData();
        }
    }
}
