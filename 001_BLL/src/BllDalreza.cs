using System.Data;
using DAL;

namespace BLL
{
    /// <summary>
    /// Passes exception-log requests straight to DalDalreza.
    /// </summary>
    public class BllDalreza
    {
        public static DataTable DeleteException(string p)
        {
            return DalDalreza.DeleteException(p);
        }
        public static DataTable LoadException()
        {
            return DalDalreza.LoadException();
        }
    }
}
