/*
 * Reads and saves purchase requests through stp_PurchaseRequest_CRUD, choosing the action by
 * @Operation. LoadPR and SearchPR fill a table or DataSet and, on error, log and return what was
 * filled. SavePurchaseRequest writes the header and then, via SaveRequestDetails, one Detail call
 * per line of dtPR. Both steps run inside one transaction that commits only when both succeed.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
/// <summary>
/// Data access for purchase requests. Each call works on a connection of its own.
/// </summary>
public static class dalPurchaseRequest
{
    /// <summary>
    /// Lists requests (Operation LoadPR). Fill opens and closes the connection on its own, and on
    /// error the table comes back empty or partly filled.
    /// </summary>
    public static DataTable LoadPR()
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataTable dt = new DataTable();
        try
        {
            SqlDataAdapter Ds = new SqlDataAdapter("stp_PurchaseRequest_CRUD", Con);
            Ds.SelectCommand.CommandType = CommandType.StoredProcedure;
            Ds.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadPR";
            Ds.Fill(dt);
        }
        catch (Exception ex)
        {
            try
            {
                Con.Close();
                string[] lstrParam = { ex.Message, "", "dalPurchase", "LoadPR" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2)
            {
            }
        }
        return dt;
    }
    /// <summary>
    /// Returns true only after Commit. It returns false when the header affected no rows, when dtPR
    /// is empty, or when anything inside the try throws. The connection open and BeginTransaction
    /// precede the try, so their failures propagate to the caller.
    /// </summary>
    public static bool SavePurchaseRequest(mdlPurchaseRequest objMdlPurchase, string Operation)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        if (Con.State == ConnectionState.Open)
        {
            Con.Close();
        }
        Con.Open();
        SqlTransaction myTrans = Con.BeginTransaction();
        SqlCommand cmd = new SqlCommand("stp_PurchaseRequest_CRUD", Con, myTrans);
        try
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PRID", objMdlPurchase.PRID);
            // When PRDate and RefDate hold strings, Convert.ToDateTime without a culture reads
            // them with the current culture, so day and month order follows the machine's
            // settings. A value it cannot parse throws, is logged, and makes the method return
            // false.
            cmd.Parameters.AddWithValue("@PRDate", Convert.ToDateTime(objMdlPurchase.PRDate));
            cmd.Parameters.AddWithValue("@Status", objMdlPurchase.Status);
            cmd.Parameters.AddWithValue("@SupplierID", objMdlPurchase.SupplierID);
            cmd.Parameters.AddWithValue("@WarehouseID", objMdlPurchase.WarehouseID);
            cmd.Parameters.AddWithValue("@CountryID", objMdlPurchase.CountryID);
            cmd.Parameters.AddWithValue("@RefNo", objMdlPurchase.RefNo);
            cmd.Parameters.AddWithValue("@RefDate", Convert.ToDateTime(objMdlPurchase.RefDate));
            cmd.Parameters.AddWithValue("@Remarks", objMdlPurchase.Remarks);
            cmd.Parameters.AddWithValue("@AddUser", objMdlPurchase.AddUser);
            cmd.Parameters.AddWithValue("@Operation", Operation);
            // Only an exact 0 rows from the header stops the save, while -1 from SET NOCOUNT ON
            // passes. The details run only after the header succeeds.
            if (cmd.ExecuteNonQuery() != 0 && SaveRequestDetails(objMdlPurchase, myTrans))
            {
                myTrans.Commit();
                if (Con.State == ConnectionState.Open)
                {
                    Con.Close();
                }
                return true;
            }
            else
            {
                myTrans.Rollback();
                if (Con.State == ConnectionState.Open)
                {
                    Con.Close();
                }
                return false;
            }
        }
        catch (Exception ex)
        {
            try
            {
                // Closing the connection with the transaction uncommitted makes the server roll
                // back the header and any lines already written. Errors raised while logging are
                // swallowed.
                Con.Close();
                string[] lstrParam = { ex.Message, objMdlPurchase.AddUser, "dalPurchaseRequest", Operation };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2)
            {
            }
            return false;
        }
    }
    /// <summary>
    /// Uses the caller's transaction. An empty dtPR returns false, which rolls the request back.
    /// Rows whose PRID cell is empty are skipped, and the method returns true even when all of them
    /// are skipped. Each saved line takes the header's PRID, warehouse, supplier and date.
    /// </summary>
    private static bool SaveRequestDetails(mdlPurchaseRequest objMdlPurchase, SqlTransaction transaction)
    {
        bool Records = false;
        if (objMdlPurchase.dtPR.Rows.Count > 0)
        {
            SqlCommand cmd1 = new SqlCommand("stp_PurchaseRequest_CRUD", transaction.Connection, transaction);
            cmd1.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i <= objMdlPurchase.dtPR.Rows.Count - 1; i++)
            {
                if (!string.IsNullOrEmpty(objMdlPurchase.dtPR.Rows[i]["PRID"].ToString()))
                {
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.AddWithValue("@PRID", objMdlPurchase.PRID);
                    cmd1.Parameters.AddWithValue("@ProductCode", objMdlPurchase.dtPR.Rows[i]["ProductCode"].ToString());
                    cmd1.Parameters.AddWithValue("@UnitPrice", objMdlPurchase.dtPR.Rows[i]["UnitPrice"].ToString());
                    cmd1.Parameters.AddWithValue("@Qty", objMdlPurchase.dtPR.Rows[i]["Qty"].ToString());
                    cmd1.Parameters.AddWithValue("@BatchNo", objMdlPurchase.dtPR.Rows[i]["BatchNo"].ToString());
                    cmd1.Parameters.AddWithValue("@WarehouseID", objMdlPurchase.WarehouseID);
                    cmd1.Parameters.AddWithValue("@SupplierID", objMdlPurchase.SupplierID);
                    cmd1.Parameters.AddWithValue("@PRDate", objMdlPurchase.PRDate);
                    // The line's product name is read from the Name column and sent as
                    // @ProductName. All cells go as strings, with DBNull becoming an empty string.
                    cmd1.Parameters.AddWithValue("@ProductName", objMdlPurchase.dtPR.Rows[i]["Name"].ToString());
                    cmd1.Parameters.AddWithValue("@Brand", objMdlPurchase.dtPR.Rows[i]["Brand"].ToString());
                    cmd1.Parameters.AddWithValue("@Tax", objMdlPurchase.dtPR.Rows[i]["Tax"].ToString());
                    cmd1.Parameters.AddWithValue("@Discount", objMdlPurchase.dtPR.Rows[i]["Discount"].ToString());
                    cmd1.Parameters.AddWithValue("@Amount", objMdlPurchase.dtPR.Rows[i]["Amount"].ToString());
                    cmd1.Parameters.AddWithValue("@Operation", "Detail");

                    cmd1.ExecuteNonQuery();
                    cmd1.Parameters.Clear();
                }
            }
            Records = true;
        }
        else
        {
            Records = false;
        }
        return Records;
    }
    /// <summary>
    /// Loads one request by PRID (Operation SearchPR). On failure it logs and returns the DataSet
    /// as filled so far.
    /// </summary>
    public static DataSet SearchPR(string PRID)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataSet ds = new DataSet();
        try
        {
            SqlDataAdapter Ds = new SqlDataAdapter("stp_PurchaseRequest_CRUD", Con);
            Ds.SelectCommand.CommandType = CommandType.StoredProcedure;
            Ds.SelectCommand.Parameters.AddWithValue("@PRID", PRID);
            Ds.SelectCommand.Parameters.AddWithValue("@Operation", "SearchPR");
            Ds.Fill(ds);
        }
        catch (Exception ex)
        {
            try
            {
                Con.Close();
                string[] lstrParam = { ex.Message, "", "dalPurchaseRequest", "SearchPR" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2)
            {
            }
        }
        return ds;
    }
}
}
