using System;
using System.Configuration;
using System.Data.SqlClient;
using BLL;
using Xunit;

namespace BELLERIO.Tests
{
    // The next-ID lookup the pages call (BllCommon -> DalCommon -> 00_core.sql), against the started
    // program's database through the SQL Server stand-in.
    public class CoreDalTests
    {
        internal static void Execute(string sql, params object[] values)
        {
            using (var con = new SqlConnection(ConfigurationManager.ConnectionStrings["ERPConnString"].ConnectionString))
            using (var com = new SqlCommand(sql, con))
            {
                for (var i = 0; i < values.Length; i++) com.Parameters.AddWithValue("@p" + i, values[i]);
                con.Open();
                com.ExecuteNonQuery();
            }
        }

        [Fact]
        public void GetMaxId_IsOneOnAnEmptyTable_AndMaxPlusOneOnAFilledOne()
        {
            var table = "T_MaxId" + DateTime.Now.Ticks;
            Execute("CREATE TABLE " + table + " (ItemID INT)");
            try
            {
                Assert.Equal("1", BllCommon.GetMaxId(table, "[ItemID]"));
                Execute("INSERT INTO " + table + " (ItemID) VALUES (@p0), (@p1)", 7, 3);
                Assert.Equal("8", BllCommon.GetMaxId(table, "[ItemID]"));
            }
            finally
            {
                Execute("DROP TABLE " + table);
            }
        }
    }
}
