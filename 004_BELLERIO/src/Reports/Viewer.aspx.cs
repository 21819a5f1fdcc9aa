/*
 * Renders a report from data that an earlier page left in session, as PDF, as Excel or on a
 * printer. The GetReport query value names both the session entry that holds a DataSet and,
 * through AppKeys.ReadKeyValue, the report file to load. On the first request Page_Init streams
 * the report inline as PDF. The Print, PDF and Excel postbacks each reload the same file and data
 * into the shared ReportDocument themselves, and Page_UnLoad releases it.
 */
using System;
using System.Data;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using MDL;

namespace BELLERIO.Reports;

public partial class Viewer : Page
{
    /// <summary>
    /// Each handler loads into this one document, and Page_UnLoad closes and disposes it when the
    /// page is done.
    /// </summary>
    ReportDocument rpt = new();
    protected void Page_Init(object sender, EventArgs e)
    {
        if (Session[SessionManager.UserID] == null)
        {
            var returnUrl = Server.UrlEncode(Request.Url.PathAndQuery);
            Response.Redirect(AppSettings.AppKeys.ReturnToLogin + returnUrl);
            return;
        }
        // The GetReport value is the session key: SalesReturn stores its data under "SR" and
        // redirects here with GetReport=SR.
        var objdataset = (DataSet)Session[Request.QueryString["GetReport"]];
        // A postback (Print, PDF, Excel) is left to its button's handler.
        if (objdataset == null || IsPostBack)
        {
            return;
        }
        // ReadKeyValue maps the same GetReport value to the report's virtual path, and MapPath
        // turns that into a file path.
        rpt.Load(Server.MapPath(AppSettings.AppKeys.ReadKeyValue(Request.QueryString["GetReport"])));
        // Report files whose name contains "Form" get no parameter text; every other file gets the
        // text from Session["ReportParameters"] in its txtParameters object.
        if (!rpt.FileName.Contains("Form"))
        {
            ((TextObject)rpt.ReportDefinition.ReportObjects["txtParameters"]).Text = (string)Session["ReportParameters"];
        }
        rpt.SetDataSource(objdataset.Tables[0]);
        // false sends the PDF inline rather than as an attachment, so the browser shows it in
        // place.
        rpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, false, Request.QueryString["GetReport"]);
    }
    protected void Page_UnLoad(object sender, EventArgs e)
    {
        rpt.Close();
        rpt.Dispose();
        rpt = null;
        GC.Collect();
    }
    protected void Print(object sender, System.EventArgs e)
    {
        var objdataset = (DataSet)Session[Request.QueryString["GetReport"]];
        if (objdataset == null)
        {
            return;
        }
        rpt.Load(Server.MapPath(AppSettings.AppKeys.ReadKeyValue(Request.QueryString["GetReport"])));
        if (!rpt.FileName.Contains("Form"))
        {
            ((TextObject)rpt.ReportDefinition.ReportObjects["txtParameters"]).Text = (string)Session["ReportParameters"];
        }
        rpt.SetDataSource(objdataset.Tables[0]);
        CrystalReportViewer1.ReportSource = rpt;
        try
        {
            // Prints one copy, collated, pages 1 through 10; any exception here is shown to the
            // user as a missing printer.
            rpt.PrintToPrinter(1, true, 1, 10);
        }
        catch (Exception)
        {
            Common.ShowMessage("No printer installed.", Common.MessageType.Warning, this);
        }

    }
    protected void PDF(object sender, System.EventArgs e)
    {
        var objdataset = (DataSet)Session[Request.QueryString["GetReport"]];
        if (objdataset == null)
        {
            return;
        }
        rpt.Load(Server.MapPath(AppSettings.AppKeys.ReadKeyValue(Request.QueryString["GetReport"])));
        if (!rpt.FileName.Contains("Form"))
        {
            ((TextObject)rpt.ReportDefinition.ReportObjects["txtParameters"]).Text = (string)Session["ReportParameters"];
        }
        // Clears any page output already buffered, so only the exported file reaches the browser.
        Response.Clear();
        rpt.SetDataSource(objdataset.Tables[0]);
        CrystalReportViewer1.ReportSource = rpt;
        // true sends the file as an attachment named after the GetReport value.
        rpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, Request.QueryString["GetReport"]);
    }
    protected void Excel(object sender, System.EventArgs e)
    {
        var objdataset = (DataSet)Session[Request.QueryString["GetReport"]];
        if (objdataset == null)
        {
            return;
        }
        rpt.Load(Server.MapPath(AppSettings.AppKeys.ReadKeyValue(Request.QueryString["GetReport"])));
        if (!rpt.FileName.Contains("Form"))
        {
            ((TextObject)rpt.ReportDefinition.ReportObjects["txtParameters"]).Text = (string)Session["ReportParameters"];
        }
        rpt.SetDataSource(objdataset.Tables[0]);
        CrystalReportViewer1.ReportSource = rpt;
        rpt.ExportToHttpResponse(ExportFormatType.Excel, Response, true, Request.QueryString["GetReport"]);
    }
}
