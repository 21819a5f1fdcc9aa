/*
 * Reads and saves goods receipt notes through the stored procedure stp_GRN_CRUD, with the
 * @Operation parameter choosing the action. LoadGRNfromPO and SearchGRN fill a DataSet. On any
 * error they log it and return whatever was filled, so an empty result can mean either no rows or
 * a failure. SaveGRN writes the header row and then, through SaveGRNDetails, one Detail call per
 * line in dtGRN. Both steps run on one transaction that commits only if both succeed, and every
 * failure path logs through DalCommon.LogException.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MDL;

namespace DAL
{
/// <summary>
/// Data access for goods receipt notes. Each call works on a connection of its own.
/// </summary>
public static class dalGoodsReceiptNote
{
    /// <summary>
    /// Fetches purchase order lines for a receipt (Operation LoadFromPO), with GRNType passed
    /// through to the procedure. Fill opens and closes the connection itself, so no Open call is
    /// needed.
    /// </summary>
    public static DataSet LoadGRNfromPO(string POID, string GRNType)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataSet dtLoadProd = new DataSet();
        try
        {
            SqlDataAdapter da = new SqlDataAdapter("stp_GRN_CRUD", Con);
            da.SelectCommand.CommandType = CommandType.StoredProcedure;
            da.SelectCommand.Parameters.AddWithValue("@POID", POID);
            da.SelectCommand.Parameters.AddWithValue("@GRNType", GRNType);
            da.SelectCommand.Parameters.AddWithValue("@Operation", "LoadFromPO");
            // Each result set becomes a table in the DataSet (Table, Table1, and so on), and a
            // failure midway leaves the tables filled so far.
            da.Fill(dtLoadProd);
        }
        catch (Exception ex)
        {

            try
            {

                Con.Close();
                // The log array is message, user, module and operation. The user slot takes
                // AddUser in the save methods and is empty here.
                string[] lstrParam = { ex.Message, "", "GRN", "LoadGRNfromPO" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2) { }
        }
        return dtLoadProd;
    }
    /// <summary>
    /// Returns true only after Commit. It returns false when the header touched no rows, when the
    /// details report false, or when anything inside the try throws. Operation goes to the header
    /// call and the log, while detail rows always use Detail.
    /// </summary>
    public static bool SaveGRN(mdlGoodsReceiptNote objMdlGoodsReceiptNote, string Operation)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        if (Con.State == System.Data.ConnectionState.Open)
        {
            Con.Close();
        }
        // Open and BeginTransaction sit outside the try, so a connection or transaction failure
        // reaches the caller as an exception instead of a false return.
        Con.Open();
        SqlTransaction myTrans = Con.BeginTransaction();
        // Every command in this save must carry myTrans, because SqlClient rejects a command on a
        // connection with a pending local transaction unless the command is enlisted in it.
        SqlCommand cmd = new SqlCommand("stp_GRN_CRUD", Con, myTrans);
        try
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GRNID", objMdlGoodsReceiptNote.GRNID);
            cmd.Parameters.AddWithValue("@POID", objMdlGoodsReceiptNote.POID);
            // GRNDate comes from Common.ToMDY (MM/dd/yyyy), so it is read month first. Convert.ToDateTime
            // is inside the try, so a GRNDate that cannot be parsed is logged and returns false.
            cmd.Parameters.AddWithValue("@GRNDate", Convert.ToDateTime(objMdlGoodsReceiptNote.GRNDate, System.Globalization.CultureInfo.InvariantCulture));
            cmd.Parameters.AddWithValue("@Status", objMdlGoodsReceiptNote.Status);
            cmd.Parameters.AddWithValue("@SupplierID", objMdlGoodsReceiptNote.SupplierID);
            cmd.Parameters.AddWithValue("@WarehouseID", objMdlGoodsReceiptNote.WarehouseID);
            cmd.Parameters.AddWithValue("@POSID", objMdlGoodsReceiptNote.POSID);
            cmd.Parameters.AddWithValue("@Remarks", objMdlGoodsReceiptNote.Remarks);
            cmd.Parameters.AddWithValue("@TotalAmount", objMdlGoodsReceiptNote.TotalAmount);
            cmd.Parameters.AddWithValue("@TotalDiscount", objMdlGoodsReceiptNote.TotalDiscount);
            cmd.Parameters.AddWithValue("@TotalTax", objMdlGoodsReceiptNote.TotalTax);
            cmd.Parameters.AddWithValue("@GRNType", objMdlGoodsReceiptNote.GRNType);
            cmd.Parameters.AddWithValue("@AddUser", objMdlGoodsReceiptNote.AddUser);
            cmd.Parameters.AddWithValue("@BaseDocDate", objMdlGoodsReceiptNote.BaseDocDate);
            cmd.Parameters.AddWithValue("@Operation", Operation);
            // Only an exact 0 from the header stops the save. A procedure running with SET NOCOUNT
            // ON returns -1, which passes. Because of the &&, SaveGRNDetails runs only after the
            // header succeeds.
            if (cmd.ExecuteNonQuery() != 0 && SaveGRNDetails(objMdlGoodsReceiptNote, myTrans, objMdlGoodsReceiptNote.GRNType))
            {
                myTrans.Commit();
                if (Con.State == System.Data.ConnectionState.Open)
                {
                    Con.Close();
                }
                return true;
            }
            else
            {
                // Rollback discards the header row written above.
                myTrans.Rollback();
                if (Con.State == System.Data.ConnectionState.Open)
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
                // back the header and any detail rows already written. Errors raised while logging
                // are swallowed.
                Con.Close();
                string[] lstrParam = { ex.Message, objMdlGoodsReceiptNote.AddUser, "GRN", Operation };
                DalCommon.LogException(lstrParam);


            }
            catch (Exception ex2) { }
            return false;

        }
    }
    /// <summary>
    /// Loads one receipt by GRNID (Operation SearchGRN). On failure it logs and returns the DataSet
    /// as filled so far.
    /// </summary>
    public static DataSet SearchGRN(string GRNID)
    {
        using var Con = new SqlConnection(DbConnect.DbConnectionString());
        DataSet dslst = new DataSet();
        try
        {
            SqlDataAdapter da = new SqlDataAdapter("[stp_GRN_CRUD]", Con);
            da.SelectCommand.CommandType = CommandType.StoredProcedure;
            da.SelectCommand.Parameters.AddWithValue("@GRNID", GRNID);
            da.SelectCommand.Parameters.AddWithValue("@Operation", "SearchGRN");
            da.Fill(dslst);
        }
        catch (Exception ex)
        {
            try
            {
                Con.Close();
                string[] lstrParam = { ex.Message, "", "GRN", "LoadGRN" };
                DalCommon.LogException(lstrParam);
            }
            catch (Exception ex2) { }
        }
        return dslst;
    }
    /// <summary>
    /// Runs on the caller's transaction and handles only GRNType "PO" or "Inventory". Any other
    /// value returns false, as does an empty dtGRN, and either makes SaveGRN roll back. Rows with
    /// an empty or DBNull POID cell are skipped, yet the result is still true. Example: three rows
    /// with the second POID blank give two Detail calls and return true. Exceptions go to SaveGRN's
    /// catch.
    /// </summary>
    private static bool SaveGRNDetails(mdlGoodsReceiptNote objMdlGoodsReceiptNote, SqlTransaction transaction, string GRNType)
    {
        bool Records = false;
        if (GRNType == "PO")
        {
            if (objMdlGoodsReceiptNote.dtGRN.Rows.Count > 0)
            {
                // One command is reused for every row. Parameters.Clear before each row keeps the
                // previous row's values out of the call.
                SqlCommand cmd1 = new SqlCommand("stp_GRN_CRUD", transaction.Connection, transaction);
                cmd1.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i <= objMdlGoodsReceiptNote.dtGRN.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(objMdlGoodsReceiptNote.dtGRN.Rows[i]["POID"].ToString()))
                    {
                        cmd1.Parameters.Clear();
                        cmd1.Parameters.AddWithValue("@GRNID", objMdlGoodsReceiptNote.GRNID);
                        // Cells go as strings (AddWithValue infers nvarchar), and a DBNull cell
                        // becomes an empty string, so the procedure's parameter types decide the
                        // conversion. A missing column throws, and SaveGRN logs it and returns
                        // false.
                        cmd1.Parameters.AddWithValue("@POID", objMdlGoodsReceiptNote.dtGRN.Rows[i]["POID"].ToString());
                        cmd1.Parameters.AddWithValue("@ProductCode", objMdlGoodsReceiptNote.dtGRN.Rows[i]["ProductCode"].ToString());
                        cmd1.Parameters.AddWithValue("@UnitPrice", objMdlGoodsReceiptNote.dtGRN.Rows[i]["UnitPrice"].ToString());
                        cmd1.Parameters.AddWithValue("@Qty", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Qty"].ToString());
                        cmd1.Parameters.AddWithValue("@BatchNo", objMdlGoodsReceiptNote.dtGRN.Rows[i]["BatchNo"].ToString());
                        cmd1.Parameters.AddWithValue("@Brand", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Brand"].ToString());
                        cmd1.Parameters.AddWithValue("@Tax", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Tax"].ToString());
                        cmd1.Parameters.AddWithValue("@Discount", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Discount"].ToString());
                        cmd1.Parameters.AddWithValue("@Amount", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Amount"].ToString());
                        cmd1.Parameters.AddWithValue("@WarehouseID", objMdlGoodsReceiptNote.WarehouseID);
                        cmd1.Parameters.AddWithValue("@SupplierID", objMdlGoodsReceiptNote.SupplierID);
                        cmd1.Parameters.AddWithValue("@GRNDate", objMdlGoodsReceiptNote.GRNDate);
                        cmd1.Parameters.AddWithValue("@GRNType", objMdlGoodsReceiptNote.GRNType);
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
        }
        // Inventory lines send balance and transfer quantities and a per-row WHID instead of Qty,
        // Tax, Discount and Amount. Rows are still filtered on the POID column, so dtGRN needs
        // that column in this mode too.
        if (GRNType == "Inventory")
        {
            if (objMdlGoodsReceiptNote.dtGRN.Rows.Count > 0)
            {
                SqlCommand cmd1 = new SqlCommand("stp_GRN_CRUD", transaction.Connection, transaction);
                cmd1.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i <= objMdlGoodsReceiptNote.dtGRN.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(objMdlGoodsReceiptNote.dtGRN.Rows[i]["POID"].ToString()))
                    {
                        cmd1.Parameters.Clear();
                        cmd1.Parameters.AddWithValue("@GRNID", objMdlGoodsReceiptNote.GRNID);
                        cmd1.Parameters.AddWithValue("@POID", objMdlGoodsReceiptNote.dtGRN.Rows[i]["POID"].ToString());
                        cmd1.Parameters.AddWithValue("@ProductCode", objMdlGoodsReceiptNote.dtGRN.Rows[i]["ProductCode"].ToString());
                        cmd1.Parameters.AddWithValue("@UnitPrice", objMdlGoodsReceiptNote.dtGRN.Rows[i]["UnitPrice"].ToString());
                        cmd1.Parameters.AddWithValue("@Brand", objMdlGoodsReceiptNote.dtGRN.Rows[i]["Brand"].ToString());
                        cmd1.Parameters.AddWithValue("@BalanceQTY", objMdlGoodsReceiptNote.dtGRN.Rows[i]["BalanceQty"].ToString());
                        cmd1.Parameters.AddWithValue("@TransferQTY", objMdlGoodsReceiptNote.dtGRN.Rows[i]["TransferQty"].ToString());
                        cmd1.Parameters.AddWithValue("@BatchNo", objMdlGoodsReceiptNote.dtGRN.Rows[i]["BatchNo"].ToString());
                        cmd1.Parameters.AddWithValue("@WarehouseID", objMdlGoodsReceiptNote.WarehouseID);
                        cmd1.Parameters.AddWithValue("@WHID", objMdlGoodsReceiptNote.dtGRN.Rows[i]["WHID"].ToString());
                        cmd1.Parameters.AddWithValue("@GRNType", objMdlGoodsReceiptNote.GRNType);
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
        }
        return Records;
    }
}
}
