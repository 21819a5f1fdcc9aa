using System;
using BLL;
using Xunit;

namespace BELLERIO.Tests
{
    // The shared look-ups of DalCommon (next ID, report name; 00_core.sql), called as the pages call them,
    // against the started program's database through the SQL Server stand-in.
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
    }
}
