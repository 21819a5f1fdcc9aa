/*
 * Holds shared lookup queries for the data layer. Most methods run one stored procedure and return
 * its rows as a DataTable or DataSet, and a few return the first value of the first row as a
 * string. Each method builds its own SqlConnection from DbConnect.DbConnectionString and disposes
 * it when it returns, so calls share no connection or state and need no set order. LogException is
 * the common error path: every other method catches its own exception, closes the connection,
 * sends four strings to LogException and ignores any failure of that logging. A query that fails
 * therefore reaches the caller as an empty result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Every method here works on a connection of its own, made for that call.
    /// </summary>
    public static class DalCommon
    {
        /// <summary>
        /// The cast makes the call bind to the IReadOnlyList overload. Passed as string[], the
        /// argument would match this params overload better, and the method would call itself
        /// without end.
        /// </summary>
        public static void LogException(params string[] errorDetails) => LogException((IReadOnlyList<string>)errorDetails);

        /// <summary>
        /// Sends one row to stp_LogException and reads the entries by position as error message,
        /// user, form name and operation. The list must hold at least four items, or the indexer
        /// throws before anything is sent. Nothing here is caught, so a failure to connect or
        /// insert propagates, and every call in these files sits inside a catch that ignores it.
        /// </summary>
        public static void LogException(IReadOnlyList<string> errorDetails)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            SqlCommand com = new SqlCommand("stp_LogException", Con) {CommandType = CommandType.StoredProcedure};
            com.Parameters.AddWithValue("@ErrorMessage", errorDetails[0]);
            com.Parameters.AddWithValue("@AddUser",errorDetails[1]);
            com.Parameters.AddWithValue("@FormName", errorDetails[2]);
            com.Parameters.AddWithValue("@Operation", errorDetails[3]);
            // The connection was created just above and is closed, so this opens it. The state
            // check avoids the InvalidOperationException that opening an already open connection
            // would raise.
            if (Con.State==ConnectionState.Closed)Con.Open();
            com.ExecuteNonQuery();
            if(Con.State==ConnectionState.Open)Con.Close();

        }
	  	  
        /// <summary>
        /// Returns the ReportName stored in M_Reports for an exact title match. No match, a NULL
        /// ReportName and any error all give an empty string, because DBNull converts to an empty
        /// string and the catch leaves the initial value in place.
        /// </summary>
        public static string GetReportName(string title)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            string strMaxID = "";
            SqlDataReader rs = null;
            try
            {
                SqlCommand objDbCommand = new SqlCommand("SELECT ReportName FROM M_Reports WHERE Title = @title", Con);
                objDbCommand.Parameters.AddWithValue("@title", title);
                objDbCommand.CommandType = CommandType.Text;

                if (Con.State == ConnectionState.Closed) Con.Open();

                // The command runs once here without reading results and a second time through
                // ExecuteReader. Only the reader's rows reach the return value.
                objDbCommand.ExecuteNonQuery();
                rs = objDbCommand.ExecuteReader();
                if (rs.HasRows)
                {
                    // Only the first row is read, so if several reports share a title, the one SQL
                    // Server returns first wins.
                    rs.Read();
                    strMaxID = rs.GetValue(0).ToString();
                    rs.Close();
                }
                // This close runs only on success. On failure the catch closes the connection, and
                // the using declaration disposes it either way.
                if (Con.State == ConnectionState.Open) Con.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    // rs is null when the failure came before ExecuteReader, hence the
                    // null-conditional close.
                    rs?.Close();
                    Con.Close();
                    string[] errorDetails = { ex.Message, "", "DALCommon", "GetMaxId" };
                    LogException(errorDetails);
                }
                catch
                {
                    // ignored
                }
            }

            return strMaxID;
        }

        /// <summary>
        /// Returns the rows from stp_LoadWHID. The declared type is object, but the value is always
        /// a DataTable (empty after an error), so callers cast it back.
        /// </summary>
        public static object LoadWHID()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable biLevel = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadWHID", Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        // Opening before Fill makes Fill leave the connection open, which is why the next
		        // line closes it. Had it been left closed, Fill would open and close it by itself.
		        if (Con.State == ConnectionState.Closed)Con.Open();
		        da.Fill(biLevel);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if(Con.State==ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "LoadWHID"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return biLevel;
        }
	  
        /// <summary>
        /// Returns stp_LoadBrandList rows with the column names the procedure chooses, unlike
        /// DALBrand.LoadGridData, which renames them in its SQL.
        /// </summary>
        public static DataTable LoadBrand()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable dtBrand = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadBrandList",Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        if (Con.State==ConnectionState.Closed)Con.Open();
		        da.Fill(dtBrand);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "LoadBrand"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtBrand;
        }
	  
        public static DataTable LoadProducts(string productID)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable dtBrand = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadProducts", Con) {SelectCommand = {CommandType = CommandType.StoredProcedure}};
		        da.SelectCommand.Parameters.AddWithValue("@ProductID",productID);
		        if (Con.State==ConnectionState.Closed)Con.Open();
		        da.Fill(dtBrand);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "LoadProducts"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtBrand;
        }
	  

        public static DataSet LoadProductsWithBatchNoCombo(string productID,string POSID)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataSet dtBrand = new DataSet();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadProductsWithBatchNoCombo", Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        da.SelectCommand.Parameters.AddWithValue("@ProductID", productID);
		        da.SelectCommand.Parameters.AddWithValue("@POSID", POSID);
		        if (Con.State == ConnectionState.Closed)Con.Open();
		        da.Fill(dtBrand);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "LoadProducts"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtBrand;
        }

        public static DataTable LoadProductBalance(string productID)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable dtBrand = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadProductsBalance", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.SelectCommand.Parameters.AddWithValue("@ProductID", productID);
		        if (Con.State == ConnectionState.Closed)Con.Open();
		        da.Fill(dtBrand);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "LoadProducts"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtBrand;
        }
	  
        public static DataSet ShowReport(string SearchID, string Operation, string STPName)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            DataSet biLevel = new DataSet();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter(STPName, Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        da.SelectCommand.Parameters.AddWithValue("@DOCID", SearchID);
		        da.SelectCommand.Parameters.AddWithValue("@Operation", "GetReport");
		        // The connection is never opened by hand here: Fill opens it, reads and closes it
		        // again.
		        da.Fill(biLevel);
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "ShowReport"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return biLevel;
        }

        /// <summary>
        /// A single call to stp_LoadWHandSupplier fills one DataTable per result set the procedure
        /// returns, so several lists can arrive in one round trip.
        /// </summary>
        public static DataSet LoadWHAndSupplier()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataSet dsWHandSupplier = new DataSet();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadWHandSupplier", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.Fill(dsWHandSupplier);
	        }
	        catch (Exception e)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {e.Message,"","Products", "LoadWhAndSupplier"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dsWHandSupplier;
        }
        
		/// <summary>
		/// Returns the supplier rows inside a DataSet. If the error comes before the first result
		/// set is read, the DataSet holds no tables, so a caller that reads Tables[0] without
		/// checking Tables.Count would throw.
		/// </summary>
		public static DataSet LoadSupplier()
		{
		    using var Con = new SqlConnection(DbConnect.DbConnectionString());
		    DataSet dsWHandSupplier = new DataSet();
		    try
		    {
		        SqlDataAdapter da = new SqlDataAdapter("[stp_LoadSupplier]", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.Fill(dsWHandSupplier);
		    }
		    catch (Exception e)
		    {
		        try
		        {
		            Con.Close();
		            string[] errorDetails = {e.Message,"","dalCommon", "LoadSupplier"};
		            LogException(errorDetails);
		        }
		        catch
		        {
		            // ignored
		        }
		    }
		    return dsWHandSupplier;
			
		}

        /// <summary>
        /// Returns the stp_LoadSalemanID rows in a DataSet, one table per result set.
        /// </summary>
        public static DataSet LoadSalemanID()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataSet dsWHandSupplier = new DataSet();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadSalemanID", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.Fill(dsWHandSupplier);
	        }
	        catch (Exception e)
	        {
		        try
		        {
			        Con.Close();
			        string[] errorDetails = {e.Message,"","dalCommon", "LoadSalemanID"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dsWHandSupplier;
        }

	      
		public static DataTable BindReturnType(string pRType)
		{
			 using var Con = new SqlConnection(DbConnect.DbConnectionString());
			 DataTable dtGrnType=new DataTable();
			 try
			 {
			     SqlDataAdapter da = new SqlDataAdapter("stp_ReturnType", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
			     da.SelectCommand.Parameters.AddWithValue("@Type", pRType);

				 if (Con.State==ConnectionState.Closed)Con.Open();
				 da.Fill(dtGrnType);
				 if(Con.State==ConnectionState.Open)Con.Close();
			 }
			 catch(Exception ex)
			 {
				 try
				 {
				     if (Con.State == ConnectionState.Open)Con.Close();
				     string[] errorDetails = {ex.Message,"","DalCommon", "BindGRNType"};
				     LogException(errorDetails);
				 }
				 catch
				 {
					 // ignored
				 }
			 }
			 return dtGrnType;
		}
		public static DataTable BindGRNType(string gRNType, string FormMode)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable dtGrnType=new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_GRNType", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				da.SelectCommand.Parameters.AddWithValue("@Type", gRNType);
				da.SelectCommand.Parameters.AddWithValue("@FormMode", FormMode);
				if (Con.State==ConnectionState.Closed)Con.Open();
				da.Fill(dtGrnType);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "BindGRNType"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtGrnType;
		}

		public static DataTable LoadProductsBrandWise(string brand)
		{
		    using var Con = new SqlConnection(DbConnect.DbConnectionString());
		    DataTable dtProduct = new DataTable();
			try
			{
			    SqlDataAdapter da = new SqlDataAdapter("[stp_LoadProductsBrandWise]", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
			    da.SelectCommand.Parameters.AddWithValue("@Brand", brand);
				if (Con.State == ConnectionState.Closed)Con.Open();
				da.Fill(dtProduct);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "LoadProductsBrandWise"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtProduct;
		}


        public static DataTable BindCountryWH(string CountryID)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable dtWareHouse = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadCountryWH", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.SelectCommand.Parameters.AddWithValue("@CountryID", CountryID);
		        if (Con.State == ConnectionState.Closed)Con.Open();
		        da.Fill(dtWareHouse);
		        if(Con.State==ConnectionState.Open)Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "BindCountryWH"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtWareHouse;
        }
        /// <summary>
        /// Returns, as text, the first column of the first row that GET_TABLE_MAX_ID gives for a
        /// table name and a column name. Both names go in as VarChar(50), so longer names are cut
        /// to 50 characters before the procedure sees them. No row, a NULL value or an error all
        /// give an empty string, and an error is logged with tableName in the form-name slot.
        /// </summary>
        public static string GetMaxId(string tableName, string columnName)
        {
            using var Con = new SqlConnection(DbConnect.DbConnectionString());
            string strMaxID = "";
            SqlDataReader rs = null;
            try
            {
                SqlCommand objDbCommand = new SqlCommand("GET_TABLE_MAX_ID", Con);
                // These are typed parameters with a fixed size, unlike the AddWithValue calls
                // elsewhere, so the procedure receives VarChar rather than an inferred Unicode
                // type.
                objDbCommand.Parameters.Add("@Table", SqlDbType.VarChar, 50).Value = tableName;
                objDbCommand.Parameters.Add("@Column", SqlDbType.VarChar, 50).Value = columnName;
                objDbCommand.CommandType = CommandType.StoredProcedure;

                if (Con.State == ConnectionState.Closed) Con.Open();

                objDbCommand.ExecuteNonQuery();
                rs = objDbCommand.ExecuteReader();
                if (rs.HasRows)
                {
                    rs.Read();
                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    strMaxID = rs.GetValue(0).ToString();
                    rs.Close();
                }
                if (Con.State == ConnectionState.Open) Con.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    rs?.Close();
                    Con.Close();
                    string[] errorDetails = { ex.Message, "", tableName, "GetMaxId" };
                    LogException(errorDetails);
                }
                catch
                {
                    // ignored
                }
            }

            return strMaxID;
        }

        /// <summary>
        /// Returns the first value that stp_ERP_AvailableQTY gives for a batch, product and POS,
        /// turned to text with ToString, so a numeric result is formatted by the current culture. A
        /// missing row, a NULL or an error all return an empty string, which a caller that parses a
        /// number must expect.
        /// </summary>
        public static string LaodAvailableBalance(string BatchNo, string ProductID,string POSID)
        { 
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        string strMaxID = "";
	        SqlDataReader rs = null;
	        try
	        {
		        SqlCommand objDbCommand = new SqlCommand("stp_ERP_AvailableQTY", Con);
		        // Each id is a VarChar(50), so longer values are cut to 50 characters.
		        objDbCommand.Parameters.Add("@BatchNo", SqlDbType.VarChar, 50).Value = BatchNo;
                objDbCommand.Parameters.Add("@ProductID", SqlDbType.VarChar, 50).Value = ProductID;
		        objDbCommand.Parameters.Add("@POSID", SqlDbType.VarChar, 50).Value = POSID;
		        objDbCommand.CommandType = CommandType.StoredProcedure;

		        if (Con.State == ConnectionState.Closed) Con.Open();

		        objDbCommand.ExecuteNonQuery();
		        rs = objDbCommand.ExecuteReader();
		        if (rs.HasRows)
		        {
			        rs.Read();
			        strMaxID = rs.GetValue(0).ToString();
			        rs.Close();
		        }
		        if (Con.State == ConnectionState.Open) Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        rs?.Close();
			        Con.Close();
			        // BatchNo fills the form-name slot of the log row, so the batch that failed
			        // can be found in the log.
			        string[] errorDetails = { ex.Message, "", BatchNo, "LaodAvailableBalance" };
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return strMaxID;

        }

        /// <summary>
        /// Returns the rows from stp_COACategory, which is called with no parameters.
        /// </summary>
        public static DataTable BindCOACategory()
		{
			 using var Con = new SqlConnection(DbConnect.DbConnectionString());
			 DataTable dtCOAType=new DataTable();
			 try
			 {
				 SqlDataAdapter da = new SqlDataAdapter("stp_COACategory", Con);
				 da.SelectCommand.CommandType = CommandType.StoredProcedure;
				 if (Con.State==ConnectionState.Closed)Con.Open();
				 da.Fill(dtCOAType);
				 if(Con.State==ConnectionState.Open)Con.Close();
			 }
			 catch(Exception ex)
			 {
				 try
				 {
				     if (Con.State == ConnectionState.Open)Con.Close();
				     string[] errorDetails = {ex.Message,"","DalCommon", "BindCOACategory"};
				     LogException(errorDetails);
				 }
				 catch
				 {
					 // ignored
				 }
			 }
			 return dtCOAType;
		}

		/// <summary>
		/// Returns the rows of stp_LoadBatchNo, which is called with no parameters.
		/// </summary>
		public static DataTable LoadBatchNo()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable dtCOAType = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("[stp_LoadBatchNo]", Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        if (Con.State == ConnectionState.Closed) Con.Open();
		        da.Fill(dtCOAType);
		        if (Con.State == ConnectionState.Open) Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open) Con.Close();
			        string[] errorDetails = {ex.Message, "", "DalCommon", "BindCOACategory"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }
	        return dtCOAType;
        }

        public static DataTable BindSubCategory(string CategoryID)
		{
			 using var Con = new SqlConnection(DbConnect.DbConnectionString());
			 DataTable dtSubCOAType=new DataTable();
			 try
			 {
				 SqlDataAdapter da = new SqlDataAdapter("stp_COASubCategory", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				 da.SelectCommand.Parameters.AddWithValue("@Category", CategoryID);
				 if (Con.State==ConnectionState.Closed)Con.Open();
				 da.Fill(dtSubCOAType);
				 if(Con.State==ConnectionState.Open)Con.Close();
			 }
			 catch(Exception ex)
			 {
				 try
				 {
				     if (Con.State == ConnectionState.Open)Con.Close();
				     string[] errorDetails = {ex.Message,"","DalCommon", "BindSubCategory"};
				     LogException(errorDetails);
				 }
				 catch
				 {
					 // ignored
				 }
			 }
			 return dtSubCOAType;
		}
	  
		public static DataTable BindThirdLevelCOA(string SecondLevelCOAID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable bindCoa = new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_COAThirdLevel", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				da.SelectCommand.Parameters.AddWithValue("@SecondLevelCOAID", SecondLevelCOAID);
				if (Con.State == ConnectionState.Closed)Con.Open();
				da.Fill(bindCoa);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch (Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "BindThirdLevelCOA"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return bindCoa;
		}

		public static DataTable BindFourthLevelCOA(string ThirdLevelCOAID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable bindCoa = new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_COAFourthLevel", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				da.SelectCommand.Parameters.AddWithValue("@ThirdLevelCOAID", ThirdLevelCOAID);
				if (Con.State == ConnectionState.Closed)Con.Open();
				da.Fill(bindCoa);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch (Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "BindThirdLevelCOA"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return bindCoa;
		}
	  
		  
		/// <summary>
		/// Returns the rows of stp_Country; no parameters are sent.
		/// </summary>
		public static DataTable BindCountry()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable dtCountries=new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_Country", Con);
				da.SelectCommand.CommandType = CommandType.StoredProcedure;
				if (Con.State==ConnectionState.Closed)Con.Open();
				da.Fill(dtCountries);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
				    if (Con.State == ConnectionState.Open)Con.Close();
				    string[] errorDetails = {ex.Message,"","DalCommon", "BindCountry"};
				    LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtCountries;
		}
		
		
		public static DataTable BindDesignation(string DepartmentID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable dtDesignation=new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_Designation", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
				da.SelectCommand.Parameters.AddWithValue("@Department",DepartmentID);
				if (Con.State==ConnectionState.Closed)Con.Open();
				da.Fill(dtDesignation);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "BindDesignation"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtDesignation;
		}

        public static DataTable BindCity(string countryID)
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable dtCity = new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_City", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };

				da.SelectCommand.Parameters.AddWithValue("@Country",countryID);
				if (Con.State==ConnectionState.Closed)Con.Open();
				da.Fill(dtCity);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
					if (Con.State == ConnectionState.Open)Con.Close();
					string[] errorDetails = {ex.Message,"","DalCommon", "BindCity"};
					LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtCity;
		}
		/// <summary>
		/// Returns the rows of stp_LoadUser, which is called with no parameters.
		/// </summary>
		public static DataTable BindUser()
		{
			using var Con = new SqlConnection(DbConnect.DbConnectionString());
			DataTable dtbiBranch = new DataTable();
			try
			{
				SqlDataAdapter da = new SqlDataAdapter("stp_LoadUser", Con);
				da.SelectCommand.CommandType = CommandType.StoredProcedure;
				if (Con.State==ConnectionState.Closed)Con.Open();
				da.Fill(dtbiBranch);
				if(Con.State==ConnectionState.Open)Con.Close();
			}
			catch(Exception ex)
			{
				try
				{
				    if (Con.State == ConnectionState.Open)Con.Close();
				    string[] errorDetails = {ex.Message,"","DalCommon", "BindUser"};
				    LogException(errorDetails);
				}
				catch
				{
					// ignored
				}
			}
			return dtbiBranch;
		}

        public static DataTable LoadPOS()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable biLevel = new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_GRN_CRUD", Con);
		        da.SelectCommand.CommandType = CommandType.StoredProcedure;
		        da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadPOS";
		        da.Fill(biLevel);
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if (Con.State == ConnectionState.Open) Con.Close();
			        string[] errorDetails = { ex.Message, "", "DALCommon", "LoadPOS" };
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return biLevel;
        }

        public static DataTable LoadCOALevel()
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable biLevel=new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadCOALeve", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadCOALevel";
		        da.Fill(biLevel);
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if(Con.State==ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DALCommon", "LoadCOALevel"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return biLevel;
        }

        public static DataTable BindCOACode(string COALevel)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        DataTable biLevel=new DataTable();
	        try
	        {
		        SqlDataAdapter da = new SqlDataAdapter("stp_LoadCOALeve", Con) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
		        da.SelectCommand.Parameters.Add("@Operation", SqlDbType.VarChar, 30).Value = "LoadCOACode";
		        // The COA level is passed as @COALeve, cut to 30 characters.
		        da.SelectCommand.Parameters.Add("@COALeve", SqlDbType.VarChar, 30).Value = COALevel;
		        da.Fill(biLevel);
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        if(Con.State==ConnectionState.Open)Con.Close();
			        string[] errorDetails = {ex.Message, "", "DALCommon", "BindCOACode"};
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return biLevel;
        }

        public static string LoadRefNo(string ID, string ProcedureName)
        {
	        using var Con = new SqlConnection(DbConnect.DbConnectionString());
	        string strMaxID = "";
	        SqlDataReader rs = null;
	        try
	        {
		        SqlCommand objDbCommand = new SqlCommand(ProcedureName, Con);
		        objDbCommand.Parameters.Add("@POSID", SqlDbType.VarChar, 50).Value = ID;
		        objDbCommand.CommandType = CommandType.StoredProcedure;

		        if (Con.State == ConnectionState.Closed) Con.Open();

		        objDbCommand.ExecuteNonQuery();
		        rs = objDbCommand.ExecuteReader();
		        if (rs.HasRows)
		        {
			        rs.Read();
			        strMaxID = rs.GetValue(0).ToString();
			        rs.Close();
		        }
		        if (Con.State == ConnectionState.Open) Con.Close();
	        }
	        catch (Exception ex)
	        {
		        try
		        {
			        rs?.Close();
			        Con.Close();
			        string[] errorDetails = { ex.Message, "", "dalCommon", "LoadRefNo" };
			        LogException(errorDetails);
		        }
		        catch
		        {
			        // ignored
		        }
	        }

	        return strMaxID;

        }
    }
}
