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
        /// The fourth table (index 3) gets a blank first row; tables 0 to 2 are returned
        /// as loaded, and the data set needs at least four tables.
        /// </summary>
        public static DataSet LoadWHAndSupplier(string ProductID)
        {
            DataSet ds = DalProducts.LoadWhAndSupplier(ProductID);
            // The blank first row is the placeholder the page hides (Rows[0]), so a product's
            // own opening rows all stay visible.
            ds.Tables[3].Rows.InsertAt(ds.Tables[3].NewRow(), 0);
            return ds;
        }

        public static DataTable DeleteProduct(string p)
        {
            return DalProducts.DeleteProduct(p);
        }
    }
}
