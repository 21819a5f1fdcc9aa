<%@ Page Title="Purchase Analysis" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="PurchaseAnalysis.aspx.cs" Inherits="BELLERIO.Reports.Purchase.PurchaseAnalysis" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Purchase Analysis</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Product</td><td><asp:DropDownList ID="txtProductID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Supplier</td><td><asp:DropDownList ID="txtSupplierID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Batch No.</td><td><asp:TextBox ID="txtBatchNo" runat="server"></asp:TextBox></td></tr>
        <tr><td>Report Type</td><td><asp:DropDownList ID="txtReportType" runat="server">
                <asp:ListItem Value="Default" Text="Default"></asp:ListItem>
                <asp:ListItem Value="Monthly" Text="Monthly"></asp:ListItem>
                <asp:ListItem Value="Quarterly" Text="Quarterly"></asp:ListItem>
                <asp:ListItem Value="Annually" Text="Annually"></asp:ListItem>
            </asp:DropDownList></td></tr>
        <tr><td>Document</td><td><asp:DropDownList ID="txtDocument" runat="server">
                <asp:ListItem Value="Product Wise" Text="Product Wise"></asp:ListItem>
                <asp:ListItem Value="Supplier Wise" Text="Supplier Wise"></asp:ListItem>
            </asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
