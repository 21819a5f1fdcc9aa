/*
 * Handles user administration: saving, updating and deleting users, checking a login, writing a
 * login log, loading menus and rights, saving rights and keeping user categories. Most calls go to
 * stored procedures such as stp_AddUser and stp_LoginUser, where one procedure serves several
 * tasks chosen by an @Operation string like "Save", "Update", "Load", "Delete", "Login" or
 * "LoadRights". Each method opens its own connection. Failures inside the try blocks are logged
 * through DalCommon.LogException and become false, an empty table or set, or nothing.
 * LoadSystemMenu has no such block, and SaveUserRights opens its connection and transaction before
 * its block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MDL;

namespace DAL
{
	/// <summary>
	/// contains user operations
	/// </summary>
	public static class DalUser
	{
		/// <summary>
		/// saves new user details
		/// </summary>
		/// <param name="objMdlUser"></param>
		/// <param name="isSave"></param>
		/// <returns></returns>
		public static bool AddUser(mdlUser objMdlUser, bool isSave)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				var comm = new SqlCommand("stp_AddUser", Con) { CommandType = CommandType.StoredProcedure };
				comm.Parameters.AddWithValue("@UserID", objMdlUser.UserID);
				comm.Parameters.AddWithValue("@Username", objMdlUser.Username);
				// The password is added only on save, so an update call sends no @Password value
				// to stp_AddUser.
				if (isSave) { comm.Parameters.AddWithValue("@Password", objMdlUser.Password); }
				comm.Parameters.AddWithValue("@Email", objMdlUser.Email);
				comm.Parameters.AddWithValue("@Mobile", objMdlUser.Mobile);
				comm.Parameters.AddWithValue("@FirstName", objMdlUser.FirstName);
				comm.Parameters.AddWithValue("@LastName", objMdlUser.LastName);
				comm.Parameters.AddWithValue("@UserCategory", objMdlUser.UserCategoryID);
				comm.Parameters.AddWithValue("@Designation", objMdlUser.DesignationID);
				comm.Parameters.AddWithValue("@Country", objMdlUser.Country);
				// The same procedure also serves "Load" in LoadUserDetails and "Delete" in
				// DeleteUser.
				comm.Parameters.AddWithValue("@Operation", isSave ? "Save" : "Update");
				if (Con.State == ConnectionState.Closed)
				{
					Con.Open();
				}
				comm.ExecuteNonQuery();
				Con.Close();
				return true;
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					// objMdlUser.AddUser fills the second log entry. If objMdlUser is null, the
					// first parameter line throws, reading it here throws again, the inner catch
					// swallows that, and false comes back with nothing logged.
					DalCommon.LogException(new[] { ex.Message, objMdlUser.AddUser, "dalUser", isSave ? "Save" : "Update" });
				}
				catch (Exception exc)
				{
				}
				return false;
			}
		}
		
		/// <summary>
		/// logs user details
		/// </summary>
		/// <param name="mdlLogUser"></param>
		public static void LogUser(MdlLogUser mdlLogUser)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				// Writes one row of login activity through stp_ERP_LogUser. The method returns
				// nothing, so a failure is visible only in the exception log.
				var comm = new SqlCommand("stp_ERP_LogUser", Con) { CommandType = CommandType.StoredProcedure };
				comm.Parameters.AddWithValue("@UserID", mdlLogUser.UserId);
				comm.Parameters.AddWithValue("@ComputerName", mdlLogUser.ComputerName);
				comm.Parameters.AddWithValue("@Description", mdlLogUser.Description);
				comm.Parameters.AddWithValue("@IpAddress", mdlLogUser.IpAddress);
				comm.Parameters.AddWithValue("@LoggedInStatus", mdlLogUser.LoggedInStatus);
				comm.Parameters.AddWithValue("@SessionId", mdlLogUser.Sessionid);
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				comm.ExecuteNonQuery();
				if (Con.State == ConnectionState.Open) { Con.Close(); }
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "DalUser", "LogUser" });
				}
				catch (Exception exc)
				{
				}
			}
		}
		
		/// <summary>
		/// loads user modules
		/// </summary>
		/// <param name="userID"></param>
		/// <returns></returns>
		public static IEnumerable<SystemMenu> LoadSystemMenu(string userID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			// No try block here: a failed open, a missing column or a null ID or ParentId throws
			// to the caller; the reader and the connection are closed on the way out.
			var menu = new List<SystemMenu>();
			var comm = new SqlCommand("stp_LoadMenu", Con) { CommandType = CommandType.StoredProcedure };
			comm.Parameters.AddWithValue("@Username", userID);
			if (Con.State == ConnectionState.Closed) { Con.Open(); }
			using var reader = comm.ExecuteReader();
			while (reader.Read())
			{
				// ID and ParentId go through Convert.ToInt16, so a value above 32767 throws
				// OverflowException. MenuOrder stays a string, so compared as text "10" sorts
				// before "2".
				var objMenu = new SystemMenu
								  {
									  Id = Convert.ToInt16(reader["ID"]),
									  Url = reader["Url"].ToString(),
									  ParentId = Convert.ToInt16(reader["ParentId"]),
									  Name = reader["Name"].ToString(),
									  MenuOrder = reader["MenuOrder"].ToString(),
									  MenuImage = reader["MenuImage"].ToString()
								  };
				menu.Add(objMenu);

			}
			Con.Close();
			// The list is filled completely before the connection closes, so the caller can
			// enumerate it after the reader is gone. Rows keep the order in which stp_LoadMenu
			// returned them.
			return menu;

		}
		
		/// <summary>
		/// loads the rights of the specified user
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		public static DataTable LoadRights(string v)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dTab = new DataTable();
			try
			{
				// stp_LoginUser is shared with LoginUser; here it is called with @Operation
				// "LoadRights" and no password.
				var adpt = new SqlDataAdapter("stp_LoginUser", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };

				adpt.SelectCommand.Parameters.AddWithValue("@Username", v);
				adpt.SelectCommand.Parameters.AddWithValue("@Operation", "LoadRights");
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				adpt.Fill(dTab);
				if (Con.State == ConnectionState.Open) { Con.Close(); }
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "DalUser", "LoadRights" });
				}
				catch (Exception exc)
				{
				}
			}
			return dTab;
		}
		
		/// <summary>
		/// saves user rights
		/// </summary>
		/// <param name="dataTable"></param>
		/// <param name="userID"></param>
		/// <param name="AddUser"></param>
		/// <returns></returns>
		public static bool SaveUserRights(DataTable dataTable, string userID, string AddUser)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var isSaved = false;
			if (Con.State == ConnectionState.Open) { Con.Close(); }
			// The connection and transaction are opened before the try, so a failure to connect or
			// begin throws to the caller instead of returning false.
			Con.Open();
			var trans = Con.BeginTransaction();
			try
			{
				// With no rows, nothing is deleted or inserted, the transaction is neither
				// committed nor rolled back, and false is returned.
				if (dataTable.Rows.Count > 0)
				{
					// All existing rights for the user are deleted first and then re-inserted row
					// by row, inside one transaction. A failure on any row therefore also rolls
					// back the delete, and the old rights remain. Example: three rows give one
					// DELETE and three stp_SaveUserRights calls, committed together.
					var comm = new SqlCommand("Delete from D_UserSecurity where UserID = @ID", Con, trans) { CommandType = CommandType.Text };
					comm.Parameters.AddWithValue("@ID", userID);
					comm.ExecuteNonQuery();
					comm = new SqlCommand("stp_SaveUserRights", Con, trans) { CommandType = CommandType.StoredProcedure };
					for (var i = 0; i <= dataTable.Rows.Count - 1; i++)
					{
						// The command object is reused, so its parameters are cleared before each
						// row; otherwise the second row would carry a second set of the same
						// parameter names.
						comm.Parameters.Clear();
						comm.Parameters.AddWithValue("@UserID", userID);
						// Each cell is passed as text via ToString(). A missing column throws
						// ArgumentException inside the try, and a DBNull cell becomes an empty
						// string.
						comm.Parameters.AddWithValue("@ModuleID", dataTable.Rows[i]["ModuleID"].ToString());
						comm.Parameters.AddWithValue("@CanView", dataTable.Rows[i]["CanView"].ToString());
						comm.Parameters.AddWithValue("@CanAdd", dataTable.Rows[i]["CanAdd"].ToString());
						comm.Parameters.AddWithValue("@CanEdit", dataTable.Rows[i]["CanEdit"].ToString());
						comm.Parameters.AddWithValue("@CanDelete", dataTable.Rows[i]["CanDelete"].ToString());
						comm.Parameters.AddWithValue("@CanPost", dataTable.Rows[i]["CanPost"].ToString());
						comm.Parameters.AddWithValue("@AddUser", AddUser);
						comm.ExecuteNonQuery();
						comm.Parameters.Clear();
						isSaved = true;
					}
					trans.Commit();
					if (Con.State == ConnectionState.Open) { Con.Close(); }
				}
			}
			catch (Exception ex)
			{
				try
				{
					trans.Rollback();
					if (Con.State == ConnectionState.Open) { Con.Close(); }
					DalCommon.LogException(new[] { ex.Message, AddUser, "DalUser", "SaveUserRights" });
				}
				catch (Exception exc)
				{
					// Reached when the rollback or close itself fails; the original message is
					// then logged under a separate operation name.
					DalCommon.LogException(new[] { ex.Message, AddUser, "DalUser", "SaveUserRightsCatchBlock" });
				}
			}
			return isSaved;
		}
		
		/// <summary>
		/// loads rights for speciifed user
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public static DataSet LoadUserRightsData(string UserID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dSet = new DataSet();
			try
			{
				// Fill(DataSet) adds one table per result set of stp_LoadUserRightsData, named
				// Table, Table1 and so on.
				var adpt = new SqlDataAdapter("stp_LoadUserRightsData", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };

				adpt.SelectCommand.Parameters.AddWithValue("@UserID", UserID);
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				adpt.Fill(dSet);
				if (Con.State == ConnectionState.Open) { Con.Close(); }
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "DalUser", "LoadUserRightsData" });
				}
				catch (Exception exc)
				{
				}
			}
			return dSet;
		}
		
		/// <summary>
		/// deletes user
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static DataTable DeleteUser(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtable = new DataTable();
			try
			{
				// Deletion reuses stp_AddUser with @Operation "Delete" and identifies the user by
				// @Username. The table holds whatever the procedure returns afterwards, or
				// nothing.
				var adpt = new SqlDataAdapter("stp_AddUser", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };

				adpt.SelectCommand.Parameters.AddWithValue("@Username", p);
				adpt.SelectCommand.Parameters.AddWithValue("@Operation", "Delete");
				adpt.Fill(dtable);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalUser", "DeleteUser" });
				}
				catch (Exception exc)
				{
				}
			}
			return dtable;
		}
		
		/// <summary>
		/// logs user in
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool LoginUser(string userName, string password)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var flag = false;
			SqlDataReader reader = null;
			try
			{
				var comm = new SqlCommand("stp_LoginUser", Con) { CommandType = CommandType.StoredProcedure };
				comm.Parameters.AddWithValue("@Username", userName);
				comm.Parameters.AddWithValue("@Password", password);
				comm.Parameters.AddWithValue("@Operation", "Login");
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				reader = comm.ExecuteReader();
				// Login succeeds when stp_LoginUser returns at least one row for the username and
				// password; the row contents are not read.
				if (reader.HasRows)
				{
					flag = true;
					reader.Close();
				}
				if (Con.State == ConnectionState.Open) { Con.Close(); }
			}
			catch (Exception ex)
			{
				try
				{
					reader?.Close();
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalUser", "LoginUser" });
					// An error during the check counts as a failed login.
					flag = false;
				}
				catch (Exception exc)
				{
				}
			}
			return flag;
		}
		
		/// <summary>
		/// loads user categories
		/// </summary>
		/// <returns></returns>
		public static DataTable LoadGridData()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dTab = new DataTable();
			try
			{
				// Rows with CategoryID 10 are left out of this list.
				var adpt = new SqlDataAdapter("SELECT [CategoryID] as [Category ID],[Category] as [Category Name]  FROM [dbo].[M_UserCategory] where CategoryID not in (10)", Con) { SelectCommand = { CommandType = CommandType.Text } };
			             
				adpt.Fill(dTab);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "daluser", "LoadGridData" });
				}
				catch (Exception exc)
				{
				}
			}
			return dTab;
		}

		/// <summary>
		/// loads users data
		/// </summary>
		/// <returns></returns>
		public static DataSet LoadUserDetails()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dset = new DataSet();
			try
			{
				var adpt = new SqlDataAdapter("stp_AddUser", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };

				// With only @Operation "Load" supplied, each result set stp_AddUser returns
				// becomes one table of the DataSet.
				adpt.SelectCommand.Parameters.AddWithValue("@Operation", "Load");
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				adpt.Fill(dset);
				if (Con.State == ConnectionState.Open) { Con.Close(); }
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalUser", "LoadUserDetails" });
				}
				catch (Exception exc)
				{
				}
			}
			return dset;
		}
		
		/// <summary>
		/// saves user category
		/// </summary>
		/// <param name="ID"></param>
		/// <param name="Category"></param>
		/// <param name="isSave"></param>
		/// <returns></returns>
		public static bool AddUserCategory(string ID, string Category, bool isSave)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				var comm = new SqlCommand();
				// isSave chooses between an INSERT with a caller-supplied CategoryID and an UPDATE
				// of the name for that ID. The affected-row count is not read, so true only means
				// no exception occurred.
				if (isSave)
				{
					comm = new SqlCommand("INSERT INTO [dbo].[M_UserCategory] ( [CategoryID],[Category]) VALUES (@ID, @Category)", Con) { CommandType = CommandType.Text };
				}
				else
				{
					comm = new SqlCommand("UPDATE [dbo].[M_UserCategory] SET [Category] = @Category WHERE CategoryID = @ID", Con) { CommandType = CommandType.Text };
				}
				comm.Parameters.AddWithValue("@ID", ID);
				comm.Parameters.AddWithValue("@Category", Category);
				if (Con.State == ConnectionState.Closed) { Con.Open(); }
				comm.ExecuteNonQuery();
				Con.Close();
				return true;
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalUser", isSave ? "SaveUserCategory" : "UpdateUserCategory" });
				}
				catch (Exception exc)
				{
				}
				return false;
			}
		}
		
		/// <summary>
		/// deletes user category
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static DataTable DeleteCategory(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtable = new DataTable();
			try
            {
                // Fill(DataTable) keeps the SELECT that follows the DELETE, so the caller gets the
                // remaining categories, including CategoryID 10, unlike LoadGridData. If the
                // DELETE is rejected, the batch errors and the table is empty.
                var adpt = new SqlDataAdapter("DELETE FROM [dbo].[M_UserCategory] WHERE [CategoryID] = @ID; SELECT [CategoryID] as [Category ID],[Category] as [Category Name]  FROM [dbo].[M_UserCategory] ", Con) { SelectCommand = { CommandType = CommandType.Text } };

				adpt.SelectCommand.Parameters.AddWithValue("@ID", p);
				adpt.Fill(dtable);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalUser", "DeleteCategory" });
				}
				catch (Exception exc)
				{
				}
			}

			return dtable;

		}

	}
}
