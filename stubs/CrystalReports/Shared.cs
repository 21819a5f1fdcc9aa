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
    // Stand-in for the report viewer control: shows the report document it is given (title, texts, table).
    public class CrystalReportViewer : System.Web.UI.WebControls.WebControl
    {
        public object ReportSource { get; set; }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Renders nothing unless ReportSource is a ReportDocument with a file name; the
            // Crystal Reports viewer also takes other sources, such as a report's file path.
            if (ReportSource is CrystalDecisions.CrystalReports.Engine.ReportDocument report && report.FileName != null)
            {
                writer.Write("<div id=\"" + ClientID + "\">" + report.Html(System.IO.Path.GetFileNameWithoutExtension(report.FileName)) + "</div>");
            }
        }
    }
}
