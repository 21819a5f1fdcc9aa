/*
 * Reads, inserts, updates and deletes rows of dbo.M_Brands with parameterised SQL text, and each
 * method opens its own connection and disposes it on return. Errors are not thrown: each method
 * closes the connection, logs the message through DalCommon.LogException and ignores any failure
 * of that logging.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class DALBrand
    {
        public static DataTable LoadGridData()
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dtCategories = new DataTable();
	        try
	        {
		        // The aliases become the DataTable's column headers. Fill opens the closed
		        // connection and closes it again by itself, so no explicit Open is needed.
		        SqlDataAdapter da = new SqlDataAdapter("SELECT [BrandID] as [Brand ID],[BrandName] as [Brand Name]  FROM [dbo].[M_Brands]", Con) { SelectCommand = { CommandType = CommandType.Text } };
		        da.Fill(dtCategories);
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {ex.Message,"","dalBrand", "LoadGridData"};
			        DalCommon.LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtCategories;
        }

        /// <summary>
        /// Runs the INSERT when isSave is true and the UPDATE otherwise. CID is the new key for the
        /// insert and picks the row for the update.
        /// </summary>
        public static Boolean SaveUpdateBrand(string CID, string CName, bool isSave)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        try
	        {
		        SqlCommand com = new SqlCommand();
		        if (isSave)
		        {
			        com = new SqlCommand("INSERT INTO [dbo].[M_Brands] ( [BrandId],[BrandName]) VALUES (@CID,@CName)", Con) {CommandType = CommandType.Text};
		        }
		        else
		        {
			        com = new SqlCommand("UPDATE [dbo].[M_Brands] SET [BrandName] = @CName  WHERE BrandId = @CID ", Con) {CommandType = CommandType.Text};

		        }
		        com.Parameters.AddWithValue("@CID", CID);
		        com.Parameters.AddWithValue("@CName", CName);
		        if (Con.State==ConnectionState.Closed)Con.Open();
		        com.ExecuteNonQuery();
		        Con.Close();

		        // True means only that no exception was raised. The affected-row count is not
		        // read, so an update that matches no BrandId also returns true.
		        return true;
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {ex.Message,"","dalBrand", isSave?"Save":"Update"};
			        DalCommon.LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
		        // False after any error, including a duplicate key on insert if the table enforces
		        // one.
		        return false;
	        }
        }

        public static DataTable DeleteBrand(string p)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataTable dtCategories = new DataTable();
	        try
	        {
		        // Both statements run as one batch inside Fill, so the returned table lists the
		        // brands left after the delete, under the same aliases as LoadGridData.
		        SqlDataAdapter da = new SqlDataAdapter("DELETE FROM [dbo].[M_Brands] WHERE [BrandId] = @ID; SELECT [BrandId] as [Brand ID],[BrandName] as [Brand Name]  FROM [dbo].[M_Brands] ", Con) { SelectCommand = { CommandType = CommandType.Text } };
		        da.SelectCommand.Parameters.AddWithValue("@ID", p); 
		        da.Fill(dtCategories);

	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {ex.Message,"","dalBrand", "DeleteBrand"};
			        DalCommon.LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtCategories;
        }
    }
}
