/*
 * Forwards COA loading, saving and deleting to dalCOA. The bool given to SaveCOA is passed as it
 * is, and DeleteCOA returns an object typed by dalCOA.
 */
using System.Data;
using MDL;
using DAL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for COA
    /// </summary>
    public static class bllCOA
    {
        public static DataSet LoadCOA()
        {
            return dalCOA.LoadCOA();
        }
        public static bool SaveCOA(mdlCOA objmdlCOA, bool value)
        {
            return dalCOA.SaveCOA(objmdlCOA, value);
        }
        public static object DeleteCOA(string Value)
        {
            return dalCOA.DeleteCOA(Value);
        }
    }
}
