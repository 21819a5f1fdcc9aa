/*
 * Passes chart-of-accounts work to the stored procedure stp_COA_CRUD, with @Operation naming the
 * action it should take. The load and delete methods return the result sets the procedure
 * produces, and the save method sends every field of an mdlCOA. Each method disposes its own
 * connection and logs errors through DalCommon.LogException. Load and delete then return empty or
 * partial data, and save returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    public static class dalCOA
    {
        public static DataSet LoadCOA()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet ds = new DataSet();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("stp_COA_CRUD", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // @Operation is sized VarChar(30); every result set the procedure returns for
                // LoadCOA becomes one table of the DataSet.
                SAfilter.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadCOA";
                SAfilter.Fill(ds);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalCOA", "LoadCOA" });
                }
                catch (Exception)
                {
                }
            }
            return ds;
        }
        /// <summary>
        /// The declared type is Object, but the value returned is the DataTable: the first result
        /// set the procedure gives for the Delete operation, or an empty table after a logged
        /// error.
        /// </summary>
        public static Object DeleteCOA(string value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dt = new DataTable();
            try
            {
                SqlDataAdapter SAfilter = new SqlDataAdapter("stp_COA_CRUD", Con);
                SAfilter.SelectCommand.CommandType = CommandType.StoredProcedure;
                SAfilter.SelectCommand.Parameters.AddWithValue("@PK_COAID", value);
                SAfilter.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
                SAfilter.Fill(dt);
            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    DalCommon.LogException(new string[] { ex.Message, "", "dalCOA", "DeleteCOA" });
                }
                catch (Exception)
                {
                }
            }
            return dt;
        }
        /// <summary>
        /// Which action the procedure performs comes from objMdlCOA.Operation, not from value;
        /// value only chooses the Save or Update label written to the log.
        /// </summary>
        public static bool SaveCOA(mdlCOA objMdlCOA, bool value)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());

            if (Con.State == ConnectionState.Open)
            {
                Con.Close();
            }

            // The connection opens before the try, so a failure to connect propagates to the
            // caller instead of being logged and returned as false.
            Con.Open();
            try
            {
                SqlCommand objCommand = new SqlCommand("stp_COA_CRUD", Con);
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.CommandType = CommandType.StoredProcedure;

                // All thirteen parameters go with every call, whatever the operation; the model's
                // ThirdLevelCOA and FourthLevelCOA properties map to @ThirdLevelCOAID and
                // @FourthLevelCOAID.
                objCommand.Parameters.AddWithValue("@PK_COAID", objMdlCOA.PK_COAID);
                objCommand.Parameters.AddWithValue("@COAName", objMdlCOA.COAName);
                objCommand.Parameters.AddWithValue("@COALevel", objMdlCOA.COALevel);
                objCommand.Parameters.AddWithValue("@Category", objMdlCOA.Category);
                objCommand.Parameters.AddWithValue("@SubCategory", objMdlCOA.SubCategory);
                objCommand.Parameters.AddWithValue("@ThirdLevelCOAID", objMdlCOA.ThirdLevelCOA);
                objCommand.Parameters.AddWithValue("@FourthLevelCOAID", objMdlCOA.FourthLevelCOA);
                objCommand.Parameters.AddWithValue("@CreditDebit", objMdlCOA.CreditDebit);
                objCommand.Parameters.AddWithValue("@COAOpening", objMdlCOA.COAOpening);
                objCommand.Parameters.AddWithValue("@SupplierID", objMdlCOA.SupplierID);
                objCommand.Parameters.AddWithValue("@Remarks", objMdlCOA.Remarks);
                objCommand.Parameters.AddWithValue("@AddUser", objMdlCOA.AddUser);
                objCommand.Parameters.AddWithValue("@Operation", objMdlCOA.Operation);

                // True is returned whenever the procedure completes without an exception, whatever
                // the number of rows it changed.
                objCommand.ExecuteNonQuery();
                Con.Close();
                return true;

            }
            catch (Exception ex)
            {
                try
                {
                    Con.Close();
                    // Unlike the other loggers here, this call passes the model's AddUser as the
                    // second entry.
                    DalCommon.LogException(new string[] { ex.Message, objMdlCOA.AddUser, "DALCOA", (value == true ? "Save" : "Update") });
                }
                catch (Exception exp) { }
                return false;
            }
            
        }

    }
}
