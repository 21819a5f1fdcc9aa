// Stand-in for the Crystal Reports runtime (CrystalDecisions.Shared): only what BELLERIO uses.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { PortableDocFormat, Excel }

    public class ExportOptions { }

    public class RequestContext { }
}

namespace CrystalDecisions.ReportSource
{
    using System;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        bool ShareDBLogonInfo { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
    }
}

namespace CrystalDecisions.Web
{
    // Stand-in for the report viewer control: holds its report source and shows nothing itself.
    public class CrystalReportViewer : System.Web.UI.WebControls.WebControl
    {
        public object ReportSource { get; set; }
    }
}
