/*
 * Writes products together with their per-warehouse opening balances, and reads or deletes
 * products, all through stp_Products_CRUD. SaveUpdateProduct opens one connection, starts a
 * transaction and hands it to SaveProductBalance, so the product row and its opening rows are
 * committed or rolled back together. The read and delete helpers use a data adapter on a fresh
 * connection each. They return a DataSet or DataTable even after an error, which goes to
 * DalCommon.LogException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Static data-access helpers for products and their opening stock rows. Every method works on
    /// a connection of its own, made for that call.
    /// </summary>
    public static class DalProducts
    {
        /// <summary>
        /// Runs the header operation ("Save" when value is true, "Update" otherwise). It commits
        /// only if that call reports a non-zero row count and SaveProductBalance returns true; if
        /// either check fails, it rolls back and returns false. For example, a model whose
        /// dtProductBalance has no rows is rolled back even when the header call affected a row.
        /// </summary>
        public static bool SaveUpdateProduct(MdlProducts objMdlProducts, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            // BeginTransaction below needs an open connection, so it is opened here, before the
            // try. A failure to open is not caught by this method.
            if (Con.State == ConnectionState.Open) Con.Close();
            Con.Open();
            var transaction = Con.BeginTransaction();
            var cmd = new SqlCommand("stp_Products_CRUD", Con, transaction) { CommandType = CommandType.StoredProcedure };
            try
            {
                cmd.Parameters.AddWithValue("@PK_ProductID", objMdlProducts.PkProductId);
                cmd.Parameters.AddWithValue("@ProductName", objMdlProducts.ProductName);
                cmd.Parameters.AddWithValue("@UnitPrice", objMdlProducts.UnitPrice);
                cmd.Parameters.AddWithValue("@TaxPer", objMdlProducts.TaxPer);
                cmd.Parameters.AddWithValue("@Brand", objMdlProducts.FkSupplier);
                cmd.Parameters.AddWithValue("@FK_Supplier", objMdlProducts.FkSupplier);
                cmd.Parameters.AddWithValue("@PurchaseRate", objMdlProducts.PurchaseRate);
                cmd.Parameters.AddWithValue("@PurchaseDiscPer", objMdlProducts.PurchaseDiscountPer);
                cmd.Parameters.AddWithValue("@UOMPurchase", objMdlProducts.UOMPurchase);
                cmd.Parameters.AddWithValue("@UOMSale", objMdlProducts.UOMSale);
                cmd.Parameters.AddWithValue("@MinLimit", objMdlProducts.MinLimit);
                cmd.Parameters.AddWithValue("@MaxLimit", objMdlProducts.MaxLimit);
                cmd.Parameters.AddWithValue("@AddUser", objMdlProducts.AddUser);
                cmd.Parameters.AddWithValue("@ProductOpening", objMdlProducts.ProductOpening);
                cmd.Parameters.AddWithValue("@Operation", value ? "Save" : "Update");
                // The && short-circuits: when the header call affects no rows, SaveProductBalance
                // is not run at all.
                if (cmd.ExecuteNonQuery() != 0 && SaveProductBalance(objMdlProducts, transaction) == true)
                {
                    transaction.Commit();
                    if (Con.State == ConnectionState.Open) Con.Close();
                    return true;
                }
                transaction.Rollback();
                if (Con.State == ConnectionState.Open) Con.Close();
                return false;
            }
            catch (Exception ex)
            {
                try
                {
                    // Rollback undoes the header write and any detail writes already made in the
                    // transaction before the error.
                    transaction.Rollback();
                    Con.Close();
                    DalCommon.LogException(new[] {ex.Message, objMdlProducts.AddUser, "dalProducts",value ? "Save" : "Update" });
                }
                catch (Exception) { }
                return false;
            }
        }
        /// <summary>
        /// Replaces the product's opening rows inside the caller's transaction. It first deletes
        /// all d_productopening rows for the id, then calls the "Detail" operation once per row of
        /// dtProductBalance. When the table is empty it returns false without touching the
        /// database, which makes the caller roll back.
        /// </summary>
        private static bool SaveProductBalance(MdlProducts objMdlProducts, SqlTransaction transaction)
        {
            bool flag = false;
            if (objMdlProducts.dtProductBalance.Rows.Count > 0)
            {
                // The delete runs on transaction.Connection under the same transaction, so it is
                // undone with the rest if anything later fails.
                SqlCommand delcmd = new SqlCommand("Delete from d_productopening where ProductID = @ProductID", transaction.Connection, transaction)
                {
                    CommandType = CommandType.Text
                };
                delcmd.Parameters.AddWithValue("@ProductID", string.Concat(objMdlProducts.PkProductId));
                delcmd.ExecuteNonQuery();
            }
            if (objMdlProducts.dtProductBalance.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_Products_CRUD", transaction.Connection, transaction)
                {
                    CommandType = CommandType.StoredProcedure//pass proc

                };
                // Rows whose warehouseid is null, DBNull or empty are skipped, since
                // DBNull.ToString() gives an empty string. With three rows and one blank
                // warehouse, two Detail calls run and the method still returns true.
                for (int i = 0; i <= objMdlProducts.dtProductBalance.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(objMdlProducts.dtProductBalance.Rows[i]["warehouseid"].ToString()))
                    {
                        // One command object is reused across rows, so the parameters are cleared
                        // before each row's set is added.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@PK_ProductID", objMdlProducts.PkProductId);
                        cmd.Parameters.AddWithValue("@WarehouseID", objMdlProducts.dtProductBalance.Rows[i]["warehouseid"].ToString());
                        cmd.Parameters.AddWithValue("@ProductBalance", objMdlProducts.dtProductBalance.Rows[i]["productbalance"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlProducts.dtProductBalance.Rows[i]["BatchNo"].ToString());
                        // Unit price and brand come from the product model, not from the row, so
                        // every opening row carries the same values.
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlProducts.UnitPrice);
                        cmd.Parameters.AddWithValue("@Brand", objMdlProducts.Brand);
                        cmd.Parameters.AddWithValue("@Operation", "Detail");
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }

                    
                }
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Sends "LoadBrandWHAndSUP" with the product id as a 30-character varchar. It returns the
        /// DataSet the adapter fills, holding as many tables as the procedure returns.
        /// </summary>
        public static DataSet LoadWhAndSupplier(string ProductID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                var cmd = new SqlDataAdapter("stp_Products_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadBrandWHAndSUP";
                cmd.SelectCommand.Parameters.Add("@ProductID", SqlDbType.VarChar, 30).Value = ProductID;
                cmd.Fill(dt);
            }

            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Products", "LoadWhAndSupplier" });
                }
                catch (Exception) { }
            }

            return dt;
        }
        /// <summary>
        /// Deletes by p through the "Delete" operation and returns whatever the procedure selects.
        /// Errors are logged and the table is still returned.
        /// </summary>
        public static DataTable DeleteProduct(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                var cmd = new SqlDataAdapter("stp_Products_CRUD", Con)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure //pass proc
                    }
                };
                cmd.SelectCommand.Parameters.AddWithValue("@PK_ProductID", p);
                cmd.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                cmd.Fill(dt);
            }
            
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new[] { ex.Message, "", "Products", "DeleteProduct" });
                }
                catch (Exception) { }
            }

            return dt;
        }
    }
}
