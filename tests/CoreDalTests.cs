using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BLL;
using Xunit;

namespace BELLERIO.Tests
{
    // The core lookups the pages call (BllCommon/BllDalreza -> DalCommon/DalDalreza -> 00_core.sql),
    // against the started program's database through the SQL Server stand-in.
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

        [Fact]
        public void LogException_IsListedByDalreza_AndDeleted()
        {
            var message = "Test failure " + DateTime.Now.Ticks;
            BllCommon.LogException(new[] { message, "tester", "CoreDalTests", "LogTest" });

            var row = BllDalreza.LoadException().Rows.Cast<DataRow>().Single(r => r["ErrorMessage"].ToString() == message);
            Assert.Equal("tester", row["AddUser"]);
            Assert.Equal("CoreDalTests", row["FormName"]);
            Assert.Equal("LogTest", row["Operation"]);

            BllDalreza.DeleteException(row["MessageID"].ToString());
            Assert.DoesNotContain(BllDalreza.LoadException().Rows.Cast<DataRow>(), r => r["ErrorMessage"].ToString() == message);
        }

        [Fact]
        public void GetReportName_GivesTheNameOfATitle_AndEmptyForAnUnknownOne()
        {
            var title = "Test report " + DateTime.Now.Ticks;
            Execute("INSERT INTO M_Reports (Title, ReportName) VALUES (@p0, @p1)", title, "TestReport.rpt");
            try
            {
                Assert.Equal("TestReport.rpt", BllCommon.GetReportName(title));
                Assert.Equal("", BllCommon.GetReportName(title + " missing"));
            }
            finally
            {
                Execute("DELETE FROM M_Reports WHERE Title = @p0", title);
            }
        }
    }
}
