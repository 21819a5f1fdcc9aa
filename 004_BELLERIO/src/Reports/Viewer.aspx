<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Viewer.aspx.cs" Inherits="BELLERIO.Reports.Viewer" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BELLERIO - Report</title>
    <style>
        body { font-family: sans-serif; margin: 16px; font-size: 14px; }
        #message { display: none; margin: 8px 0; padding: 8px; }
        #message.Error { display: block; background: #f8d7da; }
        #message.Warning { display: block; background: #fff3cd; }
        #message.Success, #message.Info { display: block; background: #d4edda; }
    </style>
    <script>
        // Common.ShowMessage registers a call of ShowMessage(text, type) on the page.
        function ShowMessage(message, type) {
            var box = document.getElementById('message');
            box.className = type;
            box.textContent = message;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="message"></div>
        <div>
            <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="Print" />
            <asp:Button ID="btnPDF" runat="server" Text="PDF" OnClick="PDF" />
            <asp:Button ID="btnExcel" runat="server" Text="Excel" OnClick="Excel" />
        </div>
        <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
    </form>
</body>
</html>
