/*
 * Reads and saves purchase orders through stp_PurchaseOrder_CRUD, with @Operation selecting the
 * action. LoadPO and SearchPO fill a table or DataSet and, on error, log and return what was
 * filled. SavePurchaseOrder writes the header and then, through SaveOrderDetails, one Detail call
 * per line of dtPO. Both steps run inside one transaction that commits only when both succeed.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
/// <summary>
/// Data access for purchase orders. Each call works on a connection of its own.
/// </summary>
public static class dalPurchase
{
    /// <summary>
    /// Lists purchase orders (Operation LoadPO). The parameter is given an explicit VarChar(30)
    /// type instead of an inferred one. Fill opens and closes the connection itself.
    /// </summary>
    public static DataTable LoadPO()
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataTable dt = new DataTable();
        try
        {

            SqlDataAdapter Ds = new SqlDataAdapter("stp_PurchaseOrder_CRUD", Con);
            Ds.SelectCommand.CommandType = CommandType.StoredProcedure;
            Ds.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadPO";
            Ds.Fill(dt);

        }
        catch (Exception ex)
        {
            try
            {
                Con.Close();
                string[] lstrParam = { ex.Message, "", "dalPurchase", "LoadPO" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2) { }
        }
        return dt;
    }
    /// <summary>
    /// Returns true only after Commit. It returns false when the header affected no rows, when dtPO
    /// is empty, or when any step inside the try throws. Open and BeginTransaction run before the
    /// try, so their failures reach the caller as exceptions.
    /// </summary>
    public static bool SavePurchaseOrder(mdlPurchase objMdlPurchase, string Operation)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        if (Con.State == ConnectionState.Open)
        {
            Con.Close();
        }
        Con.Open();
        SqlTransaction myTrans = Con.BeginTransaction();
        SqlCommand cmd = new SqlCommand("stp_PurchaseOrder_CRUD", Con, myTrans);
        try
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@POID", objMdlPurchase.POID);
            cmd.Parameters.AddWithValue("@PODate", objMdlPurchase.PODate);
            cmd.Parameters.AddWithValue("@Status", objMdlPurchase.Status);
            cmd.Parameters.AddWithValue("@SupplierID", objMdlPurchase.SupplierID);
            cmd.Parameters.AddWithValue("@WarehouseID", objMdlPurchase.WarehouseID);
            cmd.Parameters.AddWithValue("@RefNo", objMdlPurchase.RefNo);
            cmd.Parameters.AddWithValue("@RefDate", objMdlPurchase.RefDate);
            cmd.Parameters.AddWithValue("@Remarks", objMdlPurchase.Remarks);
            cmd.Parameters.AddWithValue("@TotalAmount", objMdlPurchase.TotalAmount);
            cmd.Parameters.AddWithValue("@TotalDiscount", objMdlPurchase.TotalDiscount);
            cmd.Parameters.AddWithValue("@TotalTax", objMdlPurchase.TotalTax);
            // The model's COA value is sent as @COAID, both here and on every detail row.
            cmd.Parameters.AddWithValue("@COAID", objMdlPurchase.COA);
            cmd.Parameters.AddWithValue("@AddUser", objMdlPurchase.AddUser);
            cmd.Parameters.AddWithValue("@Operation", Operation);
            // Only an exact 0 from ExecuteNonQuery stops the save, while -1 from a procedure with
            // SET NOCOUNT ON passes. SaveOrderDetails runs only after the header succeeds.
            if (cmd.ExecuteNonQuery() != 0 && SaveOrderDetails(objMdlPurchase, myTrans))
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
                // Rollback comes before Close because a transaction cannot be rolled back once its
                // connection is closed. Any error in these steps or in logging is swallowed.
                myTrans.Rollback();
                Con.Close();
                string[] lstrParam = { ex.Message, objMdlPurchase.AddUser, "dalPurchaseOrder", Operation };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2) { }
            return false;
        }
    }
    /// <summary>
    /// Uses the caller's transaction. An empty dtPO returns false, so an order without lines is
    /// rolled back. Rows with an empty POID cell are skipped, yet the method still returns true.
    /// Every saved line takes the header's POID, not the row's.
    /// </summary>
    private static bool SaveOrderDetails(mdlPurchase objMdlPurchase, SqlTransaction transaction)
    {
        bool Records = false;
        if (objMdlPurchase.dtPO.Rows.Count > 0)
        {
            SqlCommand cmd1 = new SqlCommand("stp_PurchaseOrder_CRUD", transaction.Connection, transaction);
            cmd1.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i <= objMdlPurchase.dtPO.Rows.Count - 1; i++)
            {
                if (!string.IsNullOrEmpty(objMdlPurchase.dtPO.Rows[i]["POID"].ToString()))
                {
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.AddWithValue("@POID", objMdlPurchase.POID);
                    // Cells go as strings, and DBNull becomes an empty string, leaving conversion
                    // to the procedure. A missing column throws into SavePurchaseOrder's catch,
                    // which returns false.
                    cmd1.Parameters.AddWithValue("@ProductCode", objMdlPurchase.dtPO.Rows[i]["ProductCode"].ToString());
                    cmd1.Parameters.AddWithValue("@UnitPrice", objMdlPurchase.dtPO.Rows[i]["UnitPrice"].ToString());
                    cmd1.Parameters.AddWithValue("@Qty", objMdlPurchase.dtPO.Rows[i]["Qty"].ToString());
                    cmd1.Parameters.AddWithValue("@BatchNo", objMdlPurchase.dtPO.Rows[i]["BatchNo"].ToString());
                    cmd1.Parameters.AddWithValue("@Brand", objMdlPurchase.dtPO.Rows[i]["Brand"].ToString());
                    cmd1.Parameters.AddWithValue("@Tax", objMdlPurchase.dtPO.Rows[i]["Tax"].ToString());
                    cmd1.Parameters.AddWithValue("@Discount", objMdlPurchase.dtPO.Rows[i]["Discount"].ToString());
                    cmd1.Parameters.AddWithValue("@Amount", objMdlPurchase.dtPO.Rows[i]["Amount"].ToString());
                    cmd1.Parameters.AddWithValue("@COAID", objMdlPurchase.COA);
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
    /// Loads one order by POID (Operation SearchPO). Each result set becomes a table of the
    /// DataSet, and a failure returns what was filled so far.
    /// </summary>
    public static DataSet SearchPO(string POID)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataSet ds = new DataSet();
        try
        {
            SqlDataAdapter Ds = new SqlDataAdapter("stp_PurchaseOrder_CRUD", Con);
            Ds.SelectCommand.CommandType = CommandType.StoredProcedure;
            Ds.SelectCommand.Parameters.AddWithValue("@POID", POID);
            Ds.SelectCommand.Parameters.AddWithValue("@Operation", "SearchPO");
            Ds.Fill(ds);
        }
        catch (Exception ex)
        {
            try
            {
                Con.Close();
                string[] lstrParam = { ex.Message, "", "dalPurchase", "SearchPO" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2) { }
        }
        return ds;
    }
}
}
