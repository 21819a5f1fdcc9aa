/*
 * Returns the ERPConnString connection string from the application configuration; if that entry is
 * absent, the lookup yields null and the call throws.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace DAL
{
    class DbConnect 
    {
        
            public static string DbConnectionString()
            {
                return ConfigurationManager.ConnectionStrings["ERPConnString"].ConnectionString;

            }

     
    }
}
