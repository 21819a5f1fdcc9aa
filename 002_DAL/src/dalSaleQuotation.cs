/*
 * Loads, searches and saves sale quotations through the one procedure stp_SaleQuotation_CRUD, with
 * @Operation choosing the action. LoadQuotation and SearchQuotation fill a DataSet and, on error,
 * log and return what was filled so far instead of throwing. SaveSaleQuotation writes the header
 * and then, in the same transaction, writes each detail row through SaveSaleQuotationDetails. It
 * commits only when both succeed; otherwise it rolls back and returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    /// <summary>
    /// Sale quotation persistence over stp_SaleQuotation_CRUD, each call on a connection of its own.
    /// </summary>
    public class dalSaleQuotation
    {
        public static DataSet LoadQuotation()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_SaleQuotation_CRUD", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadQuotation";
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "dalSaleQuotation", "LoadQuotation");
                }
                catch (Exception ex1)
                { }
            }
            return dt;
        }

        /// <summary>
        /// Returns true only after a commit. The caller's Operation is sent with the header, while
        /// each detail row is always sent with Operation Detail.
        /// </summary>
        public static bool SaveSaleQuotation(mdlSaleQuotation objMdlSaleQuotation, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            try
            {
                if (Con.State == ConnectionState.Open)
                    Con.Close();

                Con.Open();
                // The header command and every detail command are bound to this transaction, since
                // SqlClient rejects commands on a connection that has a pending local transaction
                // but no transaction set.
                SqlTransaction transaction = Con.BeginTransaction();
                SqlCommand cmd = new SqlCommand("stp_SaleQuotation_CRUD", Con, transaction);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@QuotationID", objMdlSaleQuotation.QuotationID);
                cmd.Parameters.AddWithValue("@QuotationDate", objMdlSaleQuotation.QuotationDate);
                cmd.Parameters.AddWithValue("@RefNo", objMdlSaleQuotation.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", objMdlSaleQuotation.RefDate);
                cmd.Parameters.AddWithValue("@FYear", objMdlSaleQuotation.FYear);
                cmd.Parameters.AddWithValue("@TotalAmount", objMdlSaleQuotation.TotalAmount);
                cmd.Parameters.AddWithValue("@TotalDiscount", objMdlSaleQuotation.TotalDiscount);
                cmd.Parameters.AddWithValue("@TotalTax", objMdlSaleQuotation.TotalTax);
                cmd.Parameters.AddWithValue("@Remarks", objMdlSaleQuotation.Remarks);
                cmd.Parameters.AddWithValue("@Status", objMdlSaleQuotation.Status);
                cmd.Parameters.AddWithValue("@AddDate", objMdlSaleQuotation.AddDate);
                cmd.Parameters.AddWithValue("@Customer", objMdlSaleQuotation.Customer);
                cmd.Parameters.AddWithValue("@POSID", objMdlSaleQuotation.POSID);
                cmd.Parameters.AddWithValue("@AddUser", objMdlSaleQuotation.AddUser);
                cmd.Parameters.AddWithValue("@Operation", Operation);

                // Example: the header returns 1 and dtSaleQuotation holds 2 rows with a
                // QuotationID, so two detail calls run and the quotation commits. With no detail
                // rows the helper returns false and the header is rolled back. A row count of 0
                // skips the details entirely.
                if (cmd.ExecuteNonQuery() != 0 && SaveSaleQuotationDetails(objMdlSaleQuotation, transaction, Operation))
                {
                    transaction.Commit();
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    return true;
                }
                else
                {
                    transaction.Rollback();
                    if (Con.State == ConnectionState.Open)
                        Con.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // No explicit rollback happens here; the pending transaction is rolled back when
                // the connection closes. The false result does not say whether the header or a
                // detail row failed.
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, objMdlSaleQuotation.AddUser, "Sale Quotation", Operation);
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Works on the caller's open connection and transaction. It returns false only when the
        /// detail table has no rows.
        /// </summary>
        private static bool SaveSaleQuotationDetails(mdlSaleQuotation objMdlSaleQuotation, SqlTransaction transaction, string Operation)
        {
            bool flag = false;
            if (objMdlSaleQuotation.dtSaleQuotation.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_SaleQuotation_CRUD", transaction.Connection, transaction);
                cmd.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i <= objMdlSaleQuotation.dtSaleQuotation.Rows.Count - 1; i++)
                {
                    // Rows with a blank or DBNull QuotationID cell are skipped without changing
                    // the result. The QuotationID actually sent is the model's, not the row's.
                    if (!string.IsNullOrEmpty(objMdlSaleQuotation.dtSaleQuotation.Rows[i]["QuotationID"].ToString()))
                    {
                        // The single command is reused across rows, so its parameter list is
                        // emptied first.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@QuotationID", objMdlSaleQuotation.QuotationID);
                        cmd.Parameters.AddWithValue("@ProductCode", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["ProductCode"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@BatchNo", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["BatchNo"].ToString());
                        cmd.Parameters.AddWithValue("@Qty", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["Qty"].ToString());
                        cmd.Parameters.AddWithValue("@POSID", objMdlSaleQuotation.POSID);
                        cmd.Parameters.AddWithValue("@QuotationDate", objMdlSaleQuotation.QuotationDate);
                        // The row's Brand value is bound to @Model. Each cell goes through
                        // ToString, so numbers reach the procedure as text in the current
                        // culture's format.
                        cmd.Parameters.AddWithValue("@Model", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@Tax", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["Tax"].ToString());
                        cmd.Parameters.AddWithValue("@Discount", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["Discount"].ToString());
                        cmd.Parameters.AddWithValue("@Amount", objMdlSaleQuotation.dtSaleQuotation.Rows[i]["Amount"].ToString());
                        cmd.Parameters.AddWithValue("@Operation", "Detail");
                        // A failing line throws to SaveSaleQuotation, which logs the error and
                        // abandons the transaction.
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                flag = true;
            }
            else
                flag = false;
            return flag;
        }

        /// <summary>
        /// Looks up one quotation by ID with Operation SearchQuotation. On failure it logs and
        /// returns the DataSet, possibly empty, rather than throwing.
        /// </summary>
        public static DataSet SearchQuotation(string QuotationID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet dt = new DataSet();
            try
            {
                SqlDataAdapter Adap = new SqlDataAdapter("stp_SaleQuotation_CRUD", Con);
                Adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                Adap.SelectCommand.Parameters.AddWithValue("@QuotationID", QuotationID);
                Adap.SelectCommand.Parameters.AddWithValue("@Operation", "SearchQuotation");
                Adap.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(ex.Message, "", "SearchQuotation", "LoadWhAndSupplier");
                }
                catch (Exception ex1)
                {
                }
            }
            return dt;
        }

    }
}
