namespace BELLERIO.Reports;

public partial class Viewer
{
    protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
}
