/*
 * Lists, saves and deletes designations in M_Designations with inline SQL. Each designation
 * carries a TierID and belongs to a department, stored as DepartmentID and matched to CategoryID
 * in M_UserCategory. Every method opens its own connection. Failures are logged through
 * DalCommon.LogException and returned as an empty set or table, or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
	/// <summary>
	/// contains functions for creating new designations
	/// </summary>
	public static class DALUserDesignation
	{
		/// <summary>
		/// fetches the designation list
		/// </summary>
		/// <returns></returns>
		public static DataSet LoadGridData()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dSet = new DataSet();
			try
			{
				// The INNER JOIN drops any designation whose DepartmentID has no matching
				// CategoryID, so such rows never reach the grid. The result is a DataSet holding a
				// single table named Table.
				var adpt = new SqlDataAdapter("SELECT [DesignationID] as [Designation ID],Category [Department Name],[DesignationName] as [Designation Name], TierID [User Tier]  FROM [dbo].[M_Designations] INNER JOIN M_UserCategory ON M_UserCategory.categoryID=[M_Designations].DepartmentID ", Con) { SelectCommand = { CommandType = CommandType.Text } };
				       
				adpt.Fill(dSet);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalDesignation", "LoadGridData" });
				}
				catch (Exception exc)
				{
				}
			}
			return dSet;
		}
		
		/// <summary>
		/// saves / updates the designation
		/// </summary>
		/// <param name="CID"></param>
		/// <param name="CName"></param>
		/// <param name="TierID"> </param>
		/// <param name="Department" ></param>
		/// <param name="isSave"></param>
		/// <returns></returns>
		public static bool SaveUpdateDesignation(string CID, string CName,string TierID,string Department, bool isSave)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				var comm = new SqlCommand();
				// isSave chooses between an INSERT of a new DesignationId and an UPDATE of name,
				// department and tier for an existing one; the Department argument is stored in
				// DepartmentID.
				if (isSave)
				{
					comm = new SqlCommand("INSERT INTO [dbo].[M_Designations] ( [DesignationId],[DesignationName],DepartmentID,TierId) VALUES (@CID,@CName,@Department,@TierID)", Con) { CommandType = CommandType.Text };
				}
				else
				{
					comm = new SqlCommand("UPDATE [dbo].[M_Designations] SET [DesignationName] = @CName, DepartmentID = @Department, TierId=@TierID WHERE DesignationId = @CID ", Con) { CommandType = CommandType.Text };
				}
				// SqlClient binds these parameters by name, so the order of these calls need not
				// match the column order in the SQL.
				comm.Parameters.AddWithValue("@CID", CID);
				comm.Parameters.AddWithValue("@CName", CName);
				comm.Parameters.AddWithValue("@Department", Department);
				comm.Parameters.AddWithValue("@TierID", TierID);
				if (Con.State == ConnectionState.Closed)
				{
					Con.Open();
				}
				// The affected-row count is not read, so true only means the statement ran without
				// an exception.
				comm.ExecuteNonQuery();
				Con.Close();
				return true;
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalDesignation", isSave ? "Save" : "Update" });
				}
				catch (Exception exc)
				{
				}
				return false;
			}
		}
		
		/// <summary>
		/// deletes the designation specified
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static DataTable DeleteDesignation(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtable = new DataTable();
			try
			{
				// The reload lists the designations as LoadGridData does; if that batch fails the
				// table comes back empty.
				var adpt = new SqlDataAdapter("DELETE FROM [dbo].[M_Designations] WHERE [DesignationId] = @ID; SELECT [DesignationID] as [Designation ID],Category [Department Name],[DesignationName] as [Designation Name], TierID [User Tier]  FROM [dbo].[M_Designations] INNER JOIN M_UserCategory ON M_UserCategory.categoryID=[M_Designations].DepartmentID ", Con) { SelectCommand = { CommandType = CommandType.Text } };

				// The delete is matched on DesignationId. The reload uses the same INNER JOIN, so
				// designations without a matching category are missing from it as well.
				adpt.SelectCommand.Parameters.AddWithValue("@ID", p);
				adpt.Fill(dtable);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalDesignation", "DeleteDesignation" });
				}
				catch (Exception exc)
				{
				}
			}

			return dtable;

		}
	}
}
