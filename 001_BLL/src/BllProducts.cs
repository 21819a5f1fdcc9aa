using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Products
    /// </summary>
    public static class BllProducts
    {
        public static bool SaveUpdateProduct(MdlProducts objMdlProducts, bool value)
        {
            return DalProducts.SaveUpdateProduct(objMdlProducts,value);

        }
        /// <summary>
        /// Only the fourth table (index 3) is padded with a blank row; tables 0 to 2 are returned
        /// as loaded, and the data set needs at least four tables.
        /// </summary>
        public static DataSet LoadWHAndSupplier(string ProductID)
        {
            DataSet ds = DalProducts.LoadWhAndSupplier(ProductID);
            if (ds.Tables[3].Rows.Count > 0)
                return ds;
            // The blank row keeps the grid bound to table 3 visible when the product has no rows
            // there.
            ds.Tables[3].Rows.Add(ds.Tables[3].NewRow());
            return ds;
        }

        public static DataTable DeleteProduct(string p)
        {
            return DalProducts.DeleteProduct(p);
        }
    }
}
