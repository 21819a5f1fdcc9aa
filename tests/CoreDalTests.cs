using System;
using System.Data;
using System.Linq;
using BLL;
using Xunit;

namespace BELLERIO.Tests
{
    // The shared look-ups of DalCommon (next ID, report name; 00_core.sql) and the DAL's connections, called as
    // the pages call them, against the started program's database through the SQL Server stand-in.
    public class CoreDalTests
    {
        [Fact]
        public void GetMaxId_IsOneOnAnEmptyTable_AndMaxPlusOneOnAFilledOne()
        {
            var table = "T_MaxId" + DateTime.Now.Ticks;
            Db.Execute("CREATE TABLE " + table + " (ItemID INT)");
            try
            {
                Assert.Equal("1", BllCommon.GetMaxId(table, "[ItemID]"));
                Db.Execute("INSERT INTO " + table + " (ItemID) VALUES (@p0), (@p1)", 7, 3);
                Assert.Equal("8", BllCommon.GetMaxId(table, "[ItemID]"));
            }
            finally
            {
                Db.Execute("DROP TABLE " + table);
            }
        }

        [Fact]
        public void GetReportName_GivesTheNameOfATitle_AndEmptyForAnUnknownOne()
        {
            var title = "Test report " + DateTime.Now.Ticks;
            Db.Execute("INSERT INTO M_Reports (Title, ReportName) VALUES (@p0, @p1)", title, "TestReport.rpt");
            try
            {
                Assert.Equal("TestReport.rpt", BllCommon.GetReportName(title));
                Assert.Equal("", BllCommon.GetReportName(title + " missing"));
            }
            finally
            {
                Db.Execute("DELETE FROM M_Reports WHERE Title = @p0", title);
            }
        }

        // The web host serves requests on several threads: calls of one DAL class made at the same time each get their data.
        [Fact]
        public void Calls_MadeAtTheSameTime_EachGetTheirData()
        {
            Func<bool>[] calls =
            {
                () => BllUser.LoadUserDetails().Tables.Count > 0,
                () => BllWareHouse.LoadData("").Columns.Count > 0,
                () => bllGoodsReceiptNote.SearchGRN("0").Tables.Count > 0
            };
            foreach (var call in calls)
                Assert.All(Enumerable.Range(0, 40).AsParallel().WithDegreeOfParallelism(8).Select(i => call()).ToList(), Assert.True);
        }

        // An empty rights table saves nothing and says so, and the calls that follow it still work.
        [Fact]
        public void SaveUserRights_WithAnEmptyTable_IsRefused_AndLaterCallsWork()
        {
            Assert.False(BllUser.SaveUserRights(new DataTable(), "0", WebClient.AdminUser));
            Assert.True(BllUser.LoadUserDetails().Tables.Count > 0);
        }
    }
}
