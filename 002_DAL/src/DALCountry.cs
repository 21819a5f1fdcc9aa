/*
 * Reads, inserts, updates and deletes rows of the Country table with inline SQL. Each method opens
 * its own connection and returns either a grid-ready DataTable or a success flag. Column aliases
 * such as [Country ID] become the column names the caller sees. Errors are not thrown to the
 * caller: each method logs the message through DalCommon.LogException, with a class tag and
 * operation name, and returns an empty table or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
	/// <summary>
	/// functions for country creation & editing
	/// </summary>
	public static class DALCountry
	{
		/// <summary>
		/// loads country list
		/// </summary>
		/// <returns></returns>
		public static DataTable LoadGridData()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dTab = new DataTable();
			try
			{
				var adpt = new SqlDataAdapter("SELECT [CountryID] as [Country ID],[CountryName] as [Country Name]  FROM [dbo].[Country]", Con) { SelectCommand = { CommandType = CommandType.Text } };
				       
				// Fill opens the closed connection itself and closes it again afterwards, so no
				// Open call is needed before it.
				adpt.Fill(dTab);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalCountry", "LoadGridData" });
				}
				catch (Exception exc)
				{
				}
			}
			return dTab;
		}
		/// <summary>
		/// saves / updates the country
		/// </summary>
		/// <param name="CID"></param>
		/// <param name="CName"></param>
		/// <param name="isSave"></param>
		/// <returns></returns>
		public static bool SaveUpdateCountry(string CID, string CName, bool isSave)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				var comm = new SqlCommand();
				// isSave chooses between two statements: an INSERT, which needs a new CountryId,
				// or an UPDATE, which renames the existing row with that id.
				if (isSave)
				{
					comm = new SqlCommand("INSERT INTO [dbo].[Country] ( [CountryId],[CountryName]) VALUES (@CID,@CName)", Con) { CommandType = CommandType.Text };
				}
				else
				{
					comm = new SqlCommand("UPDATE [dbo].[Country] SET [CountryName] = @CName  WHERE CountryId = @CID ", Con) { CommandType = CommandType.Text };
				}
				comm.Parameters.AddWithValue("@CID", CID);
				comm.Parameters.AddWithValue("@CName", CName);
				if (Con.State == ConnectionState.Closed)
				{
					Con.Open();
				}
				// The affected-row count is not read, so true only means no exception occurred; an
				// UPDATE whose id matches no row also returns true.
				comm.ExecuteNonQuery();
				Con.Close();
				return true;
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalCountry", isSave ? "Save" : "Update" });
				}
				catch (Exception exc)
				{
				}
				return false;
			}
		}
		/// <summary>
		/// deletes country
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static DataTable DeleteCountry(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtable = new DataTable();
			try
			{
				// The batch runs the DELETE and then reselects every country. Fill(DataTable)
				// keeps that SELECT's rows, so the caller gets the refreshed list. If the DELETE
				// is rejected, the batch errors and the table stays empty.
				var adpt = new SqlDataAdapter("DELETE FROM [dbo].[Country] WHERE [CountryId] = @ID; SELECT [CountryId] as [Country ID],[CountryName] as [Country Name]  FROM [dbo].[Country] ", Con) { SelectCommand = { CommandType = CommandType.Text } };

				adpt.SelectCommand.Parameters.AddWithValue("@ID", p);
				adpt.Fill(dtable);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalCountry", "DeleteCountry" });
				}
				catch (Exception exc)
				{
				}
			}

			return dtable;

		}
	}
}
