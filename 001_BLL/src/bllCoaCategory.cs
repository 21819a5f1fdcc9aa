/*
 * Forwards COA category save or update, delete and grid loading to DalCoaCategory unchanged; the
 * class holds no state.
 */
using System.Data;
using DAL;


namespace BLL
{
   public class BllCoaCategory
    {
       public static bool SaveUpdateCategory(string categoryID, string categoryName, bool isSave)
       {
           return DalCoaCategory.SaveUpdateCategory(categoryID, categoryName,isSave);
       }
       public static DataTable DeleteCategory(string p)
       {
           return DalCoaCategory.DeleteCategory(p);
       }

       public static DataTable LoadGridData()
       {
           return DalCoaCategory.LoadGridData();
       }
    }
}
