/*
 * Reads and writes sale invoices through stp_SaleInvoice_CRUD, selecting the action with
 * @Operation, and reads single values from two other procedures. The invoice list and a single
 * invoice come back as DataSets. The stock balance and the next reference number come back as text
 * taken from the first column of the first row, with "0" and an empty string as their fallbacks.
 * Saving writes the header and then one line per row of dtSaleInvoice inside one transaction,
 * committing only when both steps succeed and rolling back otherwise.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;


namespace DAL
{
    public class dalSaleInvoice
    {
        /// <summary>
        /// Fetches the invoice list with the LoadInvoice operation; an error is logged and the
        /// DataSet returned as far as it was filled.
        /// </summary>
        public static DataSet LoadInvoice()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet(); try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleInvoice_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadInvoice";

                da.Fill(ds);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "dalSaleInvoice", "LoadInvoice" });
                }
                catch (Exception)
                {
                }

            }
            return ds;
        }

        /// <summary>
        /// Returns the stock balance for one product, batch, unit price, point of sale and model as
        /// text. The result is "0" when the procedure returns no rows or anything fails, so callers
        /// cannot tell a zero balance from an error by the value alone.
        /// </summary>
        public static string LoadProductBalance(string ProductID, string BatchNo, string UnitPrice, string POSID, string Model)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            string Balance = "0";
            SqlDataReader dr = null;
            try
            {
                if (Con.State == System.Data.ConnectionState.Open)
                {
                    Con.Close();
                }

                // All five keys are passed as strings; AddWithValue makes them NVarChar parameters
                // and SQL Server converts them to the procedure's declared types.
                SqlCommand cmd = new SqlCommand("stp_ProductBalance", Con);
                cmd.Parameters.AddWithValue("@ProductID", ProductID);
                cmd.Parameters.AddWithValue("@BatchNo", BatchNo);
                cmd.Parameters.AddWithValue("@UnitPrice", UnitPrice);
                cmd.Parameters.AddWithValue("@POSID", POSID);
                cmd.Parameters.AddWithValue("@Model", Model);
                cmd.CommandType = CommandType.StoredProcedure;

                if (Con.State == System.Data.ConnectionState.Closed)
                {
                    Con.Open();
                }

                // The procedure runs twice: once here, with the row count discarded, and once more
                // through ExecuteReader, which supplies the balance.
                cmd.ExecuteNonQuery();
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    dr.Read();
                    // Only the first column of the first row is read; a DBNull value becomes an
                    // empty string, and a numeric value such as 12.5 comes back as text formatted
                    // by the current culture.
                    Balance = dr.GetValue(0).ToString();
                    dr.Close();
                }

                if (Con.State == System.Data.ConnectionState.Open)
                {
                    Con.Close();
                }
                return Balance;

            }
            catch (Exception x)
            {
                try
                {
                    // The reader is closed before the connection.
                    if (dr != null)
                    {
                        dr.Close();
                    }
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "dalSaleInvoice", "LoadProductBalance" });
                }
                catch (Exception)
                {
                }
                // After an error the balance is still returned, which is normally the "0" it
                // started with.
                return Balance;
            }


        }

        /// <summary>
        /// Commits and returns true only when the header write reports rows and
        /// SaveSaleInvoiceDetails returns true; the caller's Operation reaches the header only, as
        /// the lines always use Detail.
        /// </summary>
        public static bool SaveSaleInvoioce(mdlSaleInvoice objMdlSaleInvoice, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == System.Data.ConnectionState.Open)
            {
                Con.Close();
            }
            Con.Open();
            // The header and line commands share this transaction, so the invoice is stored whole
            // or not at all.
            SqlTransaction transaction = Con.BeginTransaction();
            SqlCommand cmd = new SqlCommand("stp_SaleInvoice_CRUD", Con, transaction);
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@InvoiceID", objMdlSaleInvoice.InvoiceID);
                // The dates are passed as they are held in the model, with no conversion here, so
                // AddWithValue picks the SQL type from their .NET type.
                cmd.Parameters.AddWithValue("@InvoiceDate", objMdlSaleInvoice.InvoiceDate);
                cmd.Parameters.AddWithValue("@RefNo", objMdlSaleInvoice.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", objMdlSaleInvoice.RefDate);
                cmd.Parameters.AddWithValue("@FYear", objMdlSaleInvoice.FYear);
                cmd.Parameters.AddWithValue("@TotalAmount", objMdlSaleInvoice.TotalAmount);
                cmd.Parameters.AddWithValue("@TotalDiscount", objMdlSaleInvoice.TotalDiscount);
                cmd.Parameters.AddWithValue("@TotalTax", objMdlSaleInvoice.TotalTax);
                cmd.Parameters.AddWithValue("@Remarks", objMdlSaleInvoice.Remarks);
                cmd.Parameters.AddWithValue("@Status", objMdlSaleInvoice.Status);
                // The model's COA value is sent as @COAID, for the header here and again for every
                // line.
                cmd.Parameters.AddWithValue("@COAID", objMdlSaleInvoice.COA);
                cmd.Parameters.AddWithValue("@ModifyUser", objMdlSaleInvoice.ModifyUser);
                cmd.Parameters.AddWithValue("@AddDate", objMdlSaleInvoice.AddDate);
                cmd.Parameters.AddWithValue("@Customer", objMdlSaleInvoice.Customer);
                cmd.Parameters.AddWithValue("@POSID", objMdlSaleInvoice.POSID);
                cmd.Parameters.AddWithValue("@AddUser", objMdlSaleInvoice.AddUser);
                cmd.Parameters.AddWithValue("@Operation", Operation);

                // Any nonzero row count counts as success, including -1 from a procedure that
                // turns row counting off; only zero leads to rollback.
                if (cmd.ExecuteNonQuery() != 0)
                {
                    if (dalSaleInvoice.SaveSaleInvoiceDetails(objMdlSaleInvoice, transaction))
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
                        // The lines step returns false when dtSaleInvoice has no rows, so an
                        // invoice without lines is rolled back.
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
                try
                {
                    // The transaction is rolled back before the connection closes; if Rollback
                    // itself throws, the Close and the log call after it are skipped, and
                    // disposing the connection at method end still ends the transaction.
                    transaction.Rollback();
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, objMdlSaleInvoice.AddUser, "Sale Invoice", Operation });
                }
                catch (Exception)
                {
                }
                return false;

            }
        }

        /// <summary>
        /// Sends each row of dtSaleInvoice to the procedure as one line with the Detail operation,
        /// on the caller's transaction. No stored lines are deleted first, unlike the challan save,
        /// so what happens to lines already stored for this invoice is left to the procedure.
        /// </summary>
        static bool SaveSaleInvoiceDetails(mdlSaleInvoice objMdlSaleInvoice, SqlTransaction transaction)
        {
            Boolean Flag = false;
            if (objMdlSaleInvoice.dtSaleInvoice.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_SaleInvoice_CRUD", transaction.Connection, transaction);

                cmd.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i <= objMdlSaleInvoice.dtSaleInvoice.Rows.Count - 1; i++)
                {

                    // Rows with an empty or DBNull InvoiceID cell are skipped, and @InvoiceID
                    // always carries the header's value. Two rows, one of them blank in that cell,
                    // give one line written and a true result.
                    if (!String.IsNullOrEmpty(objMdlSaleInvoice.dtSaleInvoice.Rows[i]["InvoiceID"].ToString()))
                    {

                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@InvoiceID", objMdlSaleInvoice.InvoiceID);
                        // Row values go as strings, with Brand sent as @Model; POSID and COAID are
                        // taken from the header for every line.
                        cmd.Parameters.AddWithValue("@ProductCode", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["ProductCode"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["BatchNo"].ToString());
                        cmd.Parameters.AddWithValue("@Qty", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["Qty"].ToString());
                        cmd.Parameters.AddWithValue("@POSID", objMdlSaleInvoice.POSID);
                        cmd.Parameters.AddWithValue("@Model", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@Tax", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["Tax"].ToString());
                        cmd.Parameters.AddWithValue("@Discount", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["Discount"].ToString());
                        cmd.Parameters.AddWithValue("@Amount", objMdlSaleInvoice.dtSaleInvoice.Rows[i]["Amount"].ToString());
                        cmd.Parameters.AddWithValue("@COAID", objMdlSaleInvoice.COA);
                        cmd.Parameters.AddWithValue("@Operation", "Detail");

                        cmd.ExecuteNonQuery();

                        cmd.Parameters.Clear();

                    }
                }
                // True means the table had rows, not that any line was written.
                Flag = true;
            }
            else
            {
                Flag = false;
            }
            return Flag;
        }

        /// <summary>
        /// Looks up one invoice by InvoiceID with the SearchInvoice operation; failures are logged
        /// and the DataSet is returned as far as it was filled.
        /// </summary>
        public static DataSet SearchInvoice(string InvoiceID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet(); try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_SaleInvoice_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@InvoiceID", InvoiceID);
                da.SelectCommand.Parameters.AddWithValue("@Operation", "SearchInvoice");

                da.Fill(ds);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "dalSaleInvoice", "SearchInvoice" });
                }
                catch (Exception)
                {
                }

            }
            return ds;
        }

        /// <summary>
        /// Returns the reference number that stp_RefNo_MaxID_SaleInvoice yields for a point of
        /// sale, as text from the first column of the first row. It stays an empty string when no
        /// row comes back or an error occurs.
        /// </summary>
        public static string LoadRefNo(string pOSID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            string RefNo = "";
            SqlDataReader objSqlDataReader = null;
            try
            {
                SqlCommand objSqlCommand = new SqlCommand("[stp_RefNo_MaxID_SaleInvoice]", Con);
                // @POSID is declared as VarChar of size 50 rather than inferred, unlike the
                // parameters of LoadProductBalance.
                objSqlCommand.Parameters.Add("@POSID", SqlDbType.VarChar, 50).Value = pOSID;
                objSqlCommand.CommandType = CommandType.StoredProcedure;

                if (Con.State == System.Data.ConnectionState.Closed)
                {
                    Con.Open();
                }

                // As in LoadProductBalance, the procedure runs once here with its result discarded
                // and a second time through ExecuteReader, which supplies the value.
                objSqlCommand.ExecuteNonQuery();
                objSqlDataReader = objSqlCommand.ExecuteReader();
                if (objSqlDataReader.HasRows)
                {
                    objSqlDataReader.Read();
                    RefNo = objSqlDataReader.GetValue(0).ToString();
                    objSqlDataReader.Close();

                }
                if (Con.State == System.Data.ConnectionState.Open)
                {
                    Con.Close();
                }
            }
            catch (Exception x)
            {
                try
                {
                    if (objSqlDataReader != null)
                    {
                        objSqlDataReader.Close();
                    }
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, "", "dalSaleInvoice", "LoadRefNo" });
                }
                catch (Exception)
                {
                }

            }
            return RefNo;

        }

    }
}
