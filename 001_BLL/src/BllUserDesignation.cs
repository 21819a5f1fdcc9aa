/*
 * Forwards designation save or update, delete and grid loading to DALUserDesignation unchanged;
 * each designation is saved with a TierID and a department value.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllUserDesignation
    {
        public static bool SaveUpdateDesignation(string DesignationID, string DesignationName, string TierID, string Department,bool isSave)
        {

            return DALUserDesignation.SaveUpdateDesignation(DesignationID, DesignationName, TierID, Department, isSave);
        }
        public static DataTable DeleteDesignation(string p)
        {
            return DALUserDesignation.DeleteDesignation(p);
        }

        public static DataSet LoadGridData()
        {
            return DALUserDesignation.LoadGridData();
        }
    }
}
