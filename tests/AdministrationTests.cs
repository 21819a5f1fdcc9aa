using System;
using Xunit;

namespace BELLERIO.Tests
{
    public class AdministrationTests
    {
        [Fact]
        public void Scratch_GetMaxId()
        {
            var sql = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["ERPConnString"].ConnectionString);
            sql.Open();
            var cmd = new System.Data.SqlClient.SqlCommand("GET_TABLE_MAX_ID", sql) { CommandType = System.Data.CommandType.StoredProcedure };
            cmd.Parameters.Add("@Table", System.Data.SqlDbType.VarChar, 50).Value = "Country";
            cmd.Parameters.Add("@Column", System.Data.SqlDbType.VarChar, 50).Value = "CountryId";
            cmd.ExecuteNonQuery();
            var rs = cmd.ExecuteReader(); rs.Read();
            Assert.Equal("x", rs.GetValue(0).ToString());
        }
    }
}
