/*
 * Deletes and loads exception-log entries through one stored procedure, stp_LogException_CRUD,
 * whose @Operation value switches between "Delete" and "LoadException". Both methods return a
 * DataTable and log their own failures through DalCommon.LogException.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
	/// <summary>
	/// contains exception log operations
	/// </summary>
	public static class DalDalreza
	{
		/// <summary>
		/// deletes exception
		/// </summary>
		/// <param name="p"> </param>
		/// <returns></returns>
		public static DataTable DeleteException(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtException = new DataTable();
			try
			{
				var adpt = new SqlDataAdapter("stp_LogException_CRUD", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				// The entry to delete is identified by @MessageID. The table holds whatever rows
				// the procedure returns after the delete, or none.
				adpt.SelectCommand.Parameters.AddWithValue("@MessageID", p);
				adpt.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
				adpt.Fill(dtException);
			}
			catch (Exception ex)
			{
				// On failure the empty table is returned, and any error raised while closing or
				// logging is swallowed.
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalDalreza", "DeleteException" });
				}
				catch (Exception exc)
				{
				}
			}
			return dtException;
		}

		/// <summary>
		/// loads exceptions
		/// </summary>
		/// <returns></returns>
		public static DataTable LoadException()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtException = new DataTable();
			try
			{
				var adpt = new SqlDataAdapter("stp_LogException_CRUD", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				adpt.SelectCommand.Parameters.AddWithValue("@Operation", "LoadException");
				adpt.Fill(dtException);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalDalreza", "LoadException" });
				}
				catch (Exception exc)
				{

				}
			}
			return dtException;
		}
	}
}
