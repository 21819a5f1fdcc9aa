/*
 * Forwards COA sub-category save or update, delete and grid loading to DALCoaSubCategory, passing
 * each argument and result through unchanged; a sub-category is saved with a category ID.
 */
using System.Data;
using DAL;


namespace BLL
{
    public class BllCoaSubCategory
    {
        public static bool SaveUpdateCoaSubCategory(string subCategoryID, string subCategoryName, string categoryID,bool isSave)
        {

            return DALCoaSubCategory.SaveUpdateCoaSubCategory(subCategoryID, subCategoryName, categoryID,isSave);
        }
        public static DataTable DeleteCoaSubCategory(string p)
        {
            return DALCoaSubCategory.DeleteCoaSubCategory(p);
        }

        public static DataSet LoadGridData()
        {
            return DALCoaSubCategory.LoadGridData();
        }
    }
}
