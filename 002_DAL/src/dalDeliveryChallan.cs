/*
 * Reads and writes delivery challans through the stored procedure stp_DeliveryChallan_CRUD, whose
 * @Operation parameter selects the action. The load and search calls fill a DataSet through a data
 * adapter. If filling fails, the error is logged and the DataSet comes back as far as it was
 * filled, often with no tables. A save writes the header and then its lines inside one transaction
 * on one connection. The lines step first deletes the stored lines for the DeliveryID and then
 * sends each table row, and the transaction commits only when the header write reports rows and
 * the lines step returns true.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using MDL;


namespace DAL
{
    /// <summary>
    /// Each call works on a connection of its own, as in the other sales classes.
    /// </summary>
    public class dalDeliveryChallan
    {
        public static DataSet LoadDeliveryChallan()
        {
            // The using declaration disposes, and so closes, the connection when the method
            // returns; Fill opens the closed connection itself and closes it again afterwards.
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet(); try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_DeliveryChallan_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                // The operation name is sent as VarChar sized 30, so any name used here has to fit
                // in 30 characters.
                da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadDeliveryChallan";

                da.Fill(ds);

            }
            catch (Exception x)
            {
                try
                {
                    Con.Close();
                    // Log entries are arrays of message, user, label and action; the user slot
                    // stays empty because this call has no user to pass.
                    DalCommon.LogException(new string[] { x.Message, "", "Products", "LoadWhAndSupplier" });
                }
                catch (Exception)
                {
                }

            }
            return ds;
        }

        public static bool SaveDeliveryChallan(mdlDeliveryChallan objMdlDeliveryChallan, string Operation)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            if (Con.State == System.Data.ConnectionState.Open)
            {
                Con.Close();
            }
            Con.Open();
            // The header command and the line commands all run on this one transaction, so a
            // failure in either step leaves neither in the database.
            SqlTransaction transaction = Con.BeginTransaction();
            SqlCommand cmd = new SqlCommand("stp_DeliveryChallan_CRUD", Con, transaction);
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@DeliveryID", objMdlDeliveryChallan.DeliveryID);
                // A DeliveryDate that Convert.ToDateTime cannot convert throws here, and the catch
                // below turns it into a false return with a log entry.
                cmd.Parameters.AddWithValue("@DeliveryDate", Convert.ToDateTime(objMdlDeliveryChallan.DeliveryDate));
                cmd.Parameters.AddWithValue("@Customer", objMdlDeliveryChallan.Customer);
                cmd.Parameters.AddWithValue("@POSID", objMdlDeliveryChallan.POSID);
                cmd.Parameters.AddWithValue("@RefNo", objMdlDeliveryChallan.RefNo);
                cmd.Parameters.AddWithValue("@RefDate", Convert.ToDateTime(objMdlDeliveryChallan.RefDate));
                cmd.Parameters.AddWithValue("@Remarks", objMdlDeliveryChallan.Remarks);
                cmd.Parameters.AddWithValue("@TotalAmount", objMdlDeliveryChallan.TotalAmount);
                cmd.Parameters.AddWithValue("@TotalDiscount", objMdlDeliveryChallan.TotalDiscount);
                cmd.Parameters.AddWithValue("@TotalTax", objMdlDeliveryChallan.TotalTax);
                cmd.Parameters.AddWithValue("@Status", objMdlDeliveryChallan.Status);
                cmd.Parameters.AddWithValue("@AddUser", objMdlDeliveryChallan.AddUser);
                cmd.Parameters.AddWithValue("@AddDate", objMdlDeliveryChallan.AddDate);
                cmd.Parameters.AddWithValue("@ModifyUser", objMdlDeliveryChallan.ModifyUser);
                cmd.Parameters.AddWithValue("@Operation", Operation);

                // ExecuteNonQuery returns the rows affected and only zero is treated as failure,
                // so a procedure that reports -1 because row counting is switched off still goes
                // on to the lines.
                if (cmd.ExecuteNonQuery() != 0)
                {
                    if (dalDeliveryChallan.SaveDeliveryChallanDetails(objMdlDeliveryChallan, transaction, Operation))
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
                        // The lines step returns false when the challan has no line rows, so a
                        // challan without lines is rolled back and never stored.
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
                // There is no explicit Rollback here; closing a connection with a pending
                // transaction rolls it back, which discards the header and any lines written
                // before the exception.
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { x.Message, objMdlDeliveryChallan.AddUser, "Delivery Challan", Operation });
                }
                catch (Exception)
                {
                }
                return false;

            }
        }

        /// <summary>
        /// Replaces the stored lines of the challan with the rows of dtDeliveryChallan, using the
        /// caller's transaction and its connection. Any exception here propagates to
        /// SaveDeliveryChallan, which reports false.
        /// </summary>
        static bool SaveDeliveryChallanDetails(mdlDeliveryChallan objMdlDeliveryChallan, SqlTransaction transaction, string Operation)
        {
            Boolean Flag = false;

            // The old lines are deleted first, inside the same transaction, so re-saving an
            // existing challan replaces its lines rather than adding duplicates; a later rollback
            // restores them.
            if (objMdlDeliveryChallan.dtDeliveryChallan.Rows.Count > 0)
            {
                SqlCommand cmd1 = new SqlCommand("Delete from D_DeliveryChallan where DeliveryID = @DeliveryID", transaction.Connection, transaction);
                cmd1.CommandType = CommandType.Text;
                cmd1.Parameters.AddWithValue("@DeliveryID", objMdlDeliveryChallan.DeliveryID);
                cmd1.ExecuteNonQuery();
            }

            if (objMdlDeliveryChallan.dtDeliveryChallan.Rows.Count > 0)
            {
                SqlCommand cmd = new SqlCommand("stp_DeliveryChallan_CRUD", transaction.Connection, transaction);

                cmd.CommandType = CommandType.StoredProcedure;
                // Rows whose DeliveryID cell is empty or DBNull (DBNull converts to an empty
                // string) are skipped, and the value sent as @DeliveryID is the header's, not the
                // row's. With three rows and a blank middle one, two lines are written and the
                // method still returns true.
                for (int i = 0; i <= objMdlDeliveryChallan.dtDeliveryChallan.Rows.Count - 1; i++)
                {

                    if (!String.IsNullOrEmpty(objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["DeliveryID"].ToString()))
                    {

                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@DeliveryID", objMdlDeliveryChallan.DeliveryID);
                        // Cell values are passed as strings, with the Brand cell sent as @Model,
                        // so SQL Server converts them to the column types and throws on a value it
                        // cannot convert.
                        cmd.Parameters.AddWithValue("@ProductCode", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["ProductCode"].ToString());
                        cmd.Parameters.AddWithValue("@UnitPrice", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["UnitPrice"].ToString());
                        cmd.Parameters.AddWithValue("@Qty", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["Qty"].ToString());
                        cmd.Parameters.AddWithValue("@Model", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["Brand"].ToString());
                        cmd.Parameters.AddWithValue("@Tax", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["Tax"].ToString());
                        cmd.Parameters.AddWithValue("@Discount", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["Discount"].ToString());
                        cmd.Parameters.AddWithValue("@Amount", objMdlDeliveryChallan.dtDeliveryChallan.Rows[i]["Amount"].ToString());
                        // Detail makes the procedure write one line, while @SaveType passes on the
                        // caller's operation.
                        cmd.Parameters.AddWithValue("@Operation", "Detail");
                        cmd.Parameters.AddWithValue("@SaveType", Operation);

                        cmd.ExecuteNonQuery();

                        cmd.Parameters.Clear();

                    }
                }
                // True is returned once the table has rows, even if every row was skipped by the
                // check above.
                Flag = true;
            }
            else
            {
                Flag = false;
            }
            return Flag;
        }

        /// <summary>
        /// Looks up one challan by DeliveryID with the SearchDeliveryChallan operation; failures
        /// are logged and the DataSet is returned as far as it was filled.
        /// </summary>
        public static DataSet SearchDeliveryChallan(string DeliveryID)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet(); try
            {

                SqlDataAdapter da = new SqlDataAdapter("stp_DeliveryChallan_CRUD", Con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("@DeliveryID", DeliveryID);
                da.SelectCommand.Parameters.AddWithValue("@Operation", "SearchDeliveryChallan");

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


    }
}
