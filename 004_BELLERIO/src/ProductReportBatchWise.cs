namespace BELLERIO
{
    using CrystalDecisions.CrystalReports.Engine;

    /// <summary>
    /// The typed report that CachedProductReportBatchWise creates.
    /// </summary>
    public class ProductReportBatchWise : ReportDocument
    {
    }
}
