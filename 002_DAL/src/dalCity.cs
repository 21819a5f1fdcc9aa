/*
 * Lists, saves and deletes cities with inline SQL against the City table, each method on its own
 * connection. A city row links to a country by CountryId, so the grid load also returns the
 * country list a caller can offer for that link. Failures are logged through
 * DalCommon.LogException and come back as an empty set or table, or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
	/// <summary>
	/// functions for city creation & editing
	/// </summary>
	public static class DALCity
	{
		/// <summary>
		/// loads city list
		/// </summary>
		/// <returns></returns>
		public static DataSet LoadGridData()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dSet = new DataSet();
			try
			{
				// Two SELECTs fill two tables, named Table and Table1: cities with their country
				// name, and all countries as ID and Name. The LEFT OUTER JOIN keeps any city whose
				// CountryId matches no country, with an empty Country cell.
				var adpt = new SqlDataAdapter("SELECT [CityID] as [City ID],[CityName] as [City Name], Country.CountryName as [Country]  FROM [dbo].[City] LEFT OUTER JOIN Country ON City.CountryId = Country.CountryId; SELECT CountryId AS [ID], CountryName AS [Name] FROM [dbo].Country", Con) { SelectCommand = { CommandType = CommandType.Text } };
				       
				adpt.Fill(dSet);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalCity", "LoadGridData" });
				}
				catch (Exception exc)
				{
				}
			}
			return dSet;
		}
		
		/// <summary>
		/// saves / updates the city
		/// </summary>
		/// <param name="CID"></param>
		/// <param name="CName"></param>
		/// <param name="CtryID"> </param>
		/// <param name="isSave"></param>
		/// <returns></returns>
		public static bool SaveUpdateCity(string CID, string CName, string CtryID, bool isSave)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			try
			{
				var comm = new SqlCommand();
				// isSave chooses between an INSERT of a new CityId and an UPDATE of name and
				// country for an existing one; CtryID is written in both cases.
				if (isSave)
				{
					comm = new SqlCommand("INSERT INTO [dbo].[City] ( [CityId],[CityName],CountryId) VALUES (@CID,@CName,@CtryID)", Con) { CommandType = CommandType.Text };
				}
				else
				{
					comm = new SqlCommand("UPDATE [dbo].[City] SET [CityName] = @CName, CountryId=@CtryID WHERE CityId = @CID ", Con) { CommandType = CommandType.Text };
				}
				comm.Parameters.AddWithValue("@CID", CID);
				comm.Parameters.AddWithValue("@CName", CName);
				comm.Parameters.AddWithValue("@CtryID", CtryID);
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
					DalCommon.LogException(new[] { ex.Message, "", "dalCity", isSave ? "Save" : "Update" });
				}
				catch (Exception exc)
				{
				}
				return false;
			}
		}
		/// <summary>
		/// deletes city
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static DataTable DeleteCity(string p)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			var dtable = new DataTable();
			try
			{
				// The reload after the DELETE returns only City ID and City Name, without the
				// Country column found in LoadGridData's first table.
				var adpt = new SqlDataAdapter("DELETE FROM [dbo].[City] WHERE [CityId] = @ID; SELECT [CityId] as [City ID],[CityName] as [City Name]  FROM [dbo].[City] ", Con) { SelectCommand = { CommandType = CommandType.Text } };

				adpt.SelectCommand.Parameters.AddWithValue("@ID", p);
				adpt.Fill(dtable);
			}
			catch (Exception ex)
			{
				try
				{
					Con.Close();
					DalCommon.LogException(new[] { ex.Message, "", "dalCountry", "DeleteCity" });
				}
				catch (Exception exc)
				{
				}
			}

			return dtable;

		}
	}
}
