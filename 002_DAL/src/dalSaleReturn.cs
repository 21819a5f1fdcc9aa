/*
 * Reads and writes sale returns through stp_SaleReturn_CRUD, choosing the action with @Operation.
 * The lists of returns and of invoice IDs come back as DataTables holding only the first result
 * set. The invoice being returned and a saved return come back as DataSets. A save writes the
 * return header with the fixed operation SaveMaster and then one line per row of dtSaleReturn in
 * one transaction, committing only when the header write reports rows and the lines step returns
 * true.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
    /// <summary>
    /// Each call works on a connection of its own, as in the other sales classes.
    /// </summary>
    public class dalSaleReturn
    {
        /// <summary>
        /// Fills a DataTable, so only the first result set of the LoadSaleReturn operation is kept;
        /// on error it is logged and the table returned as far as it was filled.
        /// </summary>
        public static DataTable LoadSaleReturn()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleReturn_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadSaleReturn";

                da.Fill(dt);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "Products", "LoadWhAndSupplier" });
                }
                catch (Exception)
                {
                }

            }
            return dt;
        }

        /// <summary>
        /// Loads the invoice with the given InvoiceID through the LoadSaleInvoice operation of the
        /// return procedure; every result set becomes a table of the DataSet.
        /// </summary>
        public static DataSet LoadSaleInvoice(string InvoiceID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet();
            try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleReturn_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@InvoiceID", InvoiceID);
                da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadSaleInvoice";

                da.Fill(ds);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "Products", "LoadWhAndSupplier" });
                }
                catch (Exception)
                {
                }

            }
            return ds;
        }



        /// <summary>
        /// Returns true only after committing the header and its lines. The Operation argument is
        /// used only in the log entry; the header always goes to the procedure as SaveMaster,
        /// whatever Operation holds.
        /// </summary>
        public static bool SaveSaleReturn(mdlSaleReturn objMdlSaleReturn, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == System.Data.ConnectionState.Open)
            {
                Con.Close();
            }
            Con.Open();
            // The header and line commands share this transaction, so a failure in either step
            // stores neither.
            SqlTransaction transaction = Con.BeginTransaction();
            SqlCommand cmd = new SqlCommand("stp_SaleReturn_CRUD", Con, transaction);
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@InvoiceID", objMdlSaleReturn.InvoiceID);
                cmd.Parameters.AddWithValue("@InvoiceDate", objMdlSaleReturn.InvoiceDate);
                cmd.Parameters.AddWithValue("@Status", objMdlSaleReturn.Status);
                cmd.Parameters.AddWithValue("@COAID", objMdlSaleReturn.COA);
                cmd.Parameters.AddWithValue("@POSID", objMdlSaleReturn.POSID);
                cmd.Parameters.AddWithValue("@RefNo", objMdlSaleReturn.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", objMdlSaleReturn.RefDate);
                cmd.Parameters.AddWithValue("@Remarks", objMdlSaleReturn.Remarks);
                cmd.Parameters.AddWithValue("@TotalAmount", objMdlSaleReturn.TotalAmount);
                cmd.Parameters.AddWithValue("@TotalDiscount", objMdlSaleReturn.TotalDiscount);
                cmd.Parameters.AddWithValue("@TotalTax", objMdlSaleReturn.TotalTax);
                cmd.Parameters.AddWithValue("@ModifyUser", objMdlSaleReturn.ModifyUser);
                // The return header sends ModifyDate, where the invoice header sends AddDate.
                cmd.Parameters.AddWithValue("@ModifyDate", objMdlSaleReturn.ModifyDate);
                cmd.Parameters.AddWithValue("@FYear", objMdlSaleReturn.FYear);
                cmd.Parameters.AddWithValue("@AddUser", objMdlSaleReturn.AddUser);
                cmd.Parameters.AddWithValue("@Operation", "SaveMaster");


                // Only a zero row count stops the save; -1 from a procedure with row counting
                // turned off passes.
                if (cmd.ExecuteNonQuery() != 0)
                {
                    if (dalSaleReturn.SaveSaleReturnDetails(objMdlSaleReturn, transaction))
                    {
                        transaction.Commit();
                        if (Con.State == System.Data.ConnectionState.Open)
                        {
                            Con.Close();
                        }
                        return true;
                    }
                    else
                    {
                        // Rolled back when dtSaleReturn has no rows, because the lines step then
                        // returns false.
                        transaction.Rollback();
                        if (Con.State == System.Data.ConnectionState.Open)
                        {
                            Con.Close();
                        }
                        return false;
                    }
                }
                else
                {
                    transaction.Rollback();
                    if (Con.State == System.Data.ConnectionState.Open)
                    {
                        Con.Close();
                    }
                    return false;

                }


            }
            catch (Exception x)
            {
                // No Rollback is called here; closing the connection rolls back the pending
                // transaction and discards anything written before the exception.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, objMdlSaleReturn.AddUser, "Sale Return", Operation });
                }
                catch (Exception)
                {
                }
                return false;

            }
        }

        /// <summary>
        /// Sends each row of dtSaleReturn as one line with the Detail operation on the caller's
        /// transaction, without deleting earlier lines first. Returns false only for an empty
        /// table.
        /// </summary>
        static bool SaveSaleReturnDetails(mdlSaleReturn objMdlSaleReturn, SqlTransaction transaction)
        {
            Boolean Flag = false;
            if (objMdlSaleReturn.dtSaleReturn.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_SaleReturn_CRUD", transaction.Connection, transaction);
                cmd.CommandType = CommandType.StoredProcedure;


                for (int i = 0; i <= objMdlSaleReturn.dtSaleReturn.Rows.Count - 1; i++)
                {

                    // The filter reads the ReturnID cell, while the line is sent under the
                    // header's InvoiceID; rows whose ReturnID is empty or DBNull are skipped. If
                    // that cell is blank in every row, nothing is written, yet true comes back.
                    if (!String.IsNullOrEmpty(objMdlSaleReturn.dtSaleReturn.Rows[i]["ReturnID"].ToString()))
                    {

                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@InvoiceID", objMdlSaleReturn.InvoiceID);
                        // Row values are sent as strings and Brand as @Model; POSID and COAID come
                        // from the header for every line.
                        cmd.Parameters.AddWithValue("@ProductCode", objMdlSaleReturn.dtSaleReturn.Rows[i]["ProductCode"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlSaleReturn.dtSaleReturn.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@Qty", objMdlSaleReturn.dtSaleReturn.Rows[i]["Qty"].ToString());
                        cmd.Parameters.AddWithValue("@Model", objMdlSaleReturn.dtSaleReturn.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@Tax", objMdlSaleReturn.dtSaleReturn.Rows[i]["Tax"].ToString());
                        cmd.Parameters.AddWithValue("@Discount", objMdlSaleReturn.dtSaleReturn.Rows[i]["Discount"].ToString());
                        cmd.Parameters.AddWithValue("@Amount", objMdlSaleReturn.dtSaleReturn.Rows[i]["Amount"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlSaleReturn.dtSaleReturn.Rows[i]["BatchNo"].ToString());
                        cmd.Parameters.AddWithValue("@POSID", objMdlSaleReturn.POSID);
                        cmd.Parameters.AddWithValue("@COAID", objMdlSaleReturn.COA);
                        cmd.Parameters.AddWithValue("@Operation", "Detail");

                        cmd.ExecuteNonQuery();

                        cmd.Parameters.Clear();

                    }
                }
                Flag = true;
            }
            else
            {
                Flag = false;
            }
            return Flag;
        }

        /// <summary>
        /// Looks up a return by InvoiceID with the SearchSaleReturn operation; failures are logged
        /// and the DataSet returned as far as it was filled.
        /// </summary>
        public static DataSet SearchSaleReturn(string InvoiceID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet(); try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleReturn_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@InvoiceID", InvoiceID);
                da.SelectCommand.Parameters.AddWithValue("@Operation", "SearchSaleReturn");

                da.Fill(ds);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "Products", "LoadWhAndSupplier" });
                }
                catch (Exception)
                {
                }

            }
            return ds;
        }
        

        /// <summary>
        /// Lists invoice IDs for one point of sale through the LoadInvoiceID operation, passing
        /// FormMode as well; only the first result set is kept because a DataTable is filled.
        /// </summary>
        public static DataTable LoadSaleInvoiceID(string POSID, string FormMode)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleReturn_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@Operation", "LoadInvoiceID");
                da.SelectCommand.Parameters.AddWithValue("@FormMOde", FormMode);
                da.SelectCommand.Parameters.AddWithValue("@POSID", POSID);

                da.Fill(dt);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "dalSaleReturn", "LoadSaleInvoiceID" });
                }
                catch (Exception)
                {
                }

            }
            return dt;
        }


    }
}
