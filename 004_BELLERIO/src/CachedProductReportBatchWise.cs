/*
 * Crystal Reports cache wrapper that tells the report engine to cache ProductReportBatchWise and
 * builds new instances of it when asked. Every property returns a fixed value and ignores
 * assignments, so the cache settings cannot change at run time. Caching is always on, the timeout
 * is the shared default constant, and database logon info is not shared.
 */
namespace BELLERIO
{
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.ReportSource;
    using CrystalDecisions.Shared;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedProductReportBatchWise : Component, ICachedReport
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get
            {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Builds a fresh report on each call and gives it this component's Site, so the report
        /// shares the same container site.
        /// </summary>
        public virtual ReportDocument CreateReport()
        {
            ProductReportBatchWise report = new ProductReportBatchWise();
            report.Site = base.Site;
            return report;
        }

        /// <summary>
        /// Returns no custom key, so cached copies are not split by anything in the request beyond
        /// the engine's own default key.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            return null;
        }

    }
}
