// Stand-in for the Crystal Reports engine (CrystalDecisions.CrystalReports.Engine): it renders what it is
// handed plainly: the title, the text objects and every row and column of the data table, as HTML (CSV for Excel).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportObject
    {
    }

    public class TextObject : ReportObject
    {
        public string Text { get; set; }
    }

    public class ReportObjects
    {
        internal readonly Dictionary<string, ReportObject> Items = new Dictionary<string, ReportObject>();

        // A blank placeholder report holds a text object under every name it is asked for.
        public ReportObject this[string name]
        {
            get
            {
                if (!Items.TryGetValue(name, out var item))
                {
                    item = new TextObject();
                    Items[name] = item;
                }
                return item;
            }
        }
    }

    public class ReportDefinition
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }

    public class ReportDocument : Component
    {
        private DataTable data;

        public string FileName { get; private set; }

        public ReportDefinition ReportDefinition { get; private set; } = new ReportDefinition();

        public void Load(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Load report failed.", filename);
            }
            // Only the file's existence is checked and the definition starts empty, so the text
            // objects and fields of the .rpt file are not loaded; Crystal Reports' Load reads the
            // report's layout and objects from that file.
            FileName = filename;
            ReportDefinition = new ReportDefinition();
        }

        public void SetDataSource(DataTable dataTable)
        {
            data = dataTable;
        }

        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            // Always throws, whatever the arguments, where Crystal Reports sends the chosen pages
            // to the report's printer.
            throw new InvalidOperationException("No printer installed.");
        }

        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            response.Clear();
            // Excel gives CSV text, and every other format, PDF included, gives HTML; Crystal
            // Reports writes the requested format itself, such as an .xls workbook or a PDF.
            if (formatType == ExportFormatType.Excel)
            {
                response.ContentType = "text/csv";
                response.AddHeader("Content-Disposition", "attachment; filename=" + attachmentName + ".csv");
                foreach (var text in Texts())
                {
                    response.Write(Csv(text) + "\r\n");
                }
                response.Write(string.Join(",", Columns().Select(c => Csv(c.ColumnName))) + "\r\n");
                foreach (var row in Rows())
                {
                    response.Write(string.Join(",", row.ItemArray.Select(v => Csv(Convert.ToString(v)))) + "\r\n");
                }
            }
            else
            {
                response.ContentType = "text/html";
                if (asAttachment)
                {
                    response.AddHeader("Content-Disposition", "attachment; filename=" + attachmentName + ".html");
                }
                response.Write(Html(attachmentName));
            }
            // A download is the whole response; an inline report is shown above the page that exported
            // it, so that the page's own buttons (Print, PDF, Excel) follow it.
            if (asAttachment)
            {
                response.End();
            }
        }

        /// <summary>The report as HTML: its title, its text objects and the data table.</summary>
        internal string Html(string title)
        {
            var html = new StringBuilder();
            html.Append("<h1>" + HttpUtility.HtmlEncode(title) + "</h1>");
            foreach (var text in Texts())
            {
                html.Append("<p>" + HttpUtility.HtmlEncode(text).Replace("\n", "<br/>") + "</p>");
            }
            html.Append("<table border=\"1\"><tr>" + string.Concat(Columns().Select(c => "<th>" + HttpUtility.HtmlEncode(c.ColumnName) + "</th>")) + "</tr>");
            foreach (var row in Rows())
            {
                html.Append("<tr>" + string.Concat(row.ItemArray.Select(v => "<td>" + HttpUtility.HtmlEncode(Convert.ToString(v)) + "</td>")) + "</tr>");
            }
            html.Append("</table>");
            return html.ToString();
        }

        public void Close()
        {
            data = null;
        }

        private IEnumerable<string> Texts() => ReportDefinition.ReportObjects.Items.Values.OfType<TextObject>().Select(t => t.Text ?? "");

        private IEnumerable<DataColumn> Columns() => data == null ? Enumerable.Empty<DataColumn>() : data.Columns.Cast<DataColumn>();

        private IEnumerable<DataRow> Rows() => data == null ? Enumerable.Empty<DataRow>() : data.Rows.Cast<DataRow>();

        private static string Csv(string value) => "\"" + value.Replace("\"", "\"\"") + "\"";
    }
}
