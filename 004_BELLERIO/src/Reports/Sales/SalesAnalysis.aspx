<%@ Page Title="Sales Analysis" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="SalesAnalysis.aspx.cs" Inherits="BELLERIO.Reports.Sales.SalesAnalysis" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Sales Analysis</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Product</td><td><asp:DropDownList ID="txtProductID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Brand / Model</td><td><asp:TextBox ID="txtBrand" runat="server"></asp:TextBox></td></tr>
        <tr><td>Point of Sale</td><td><asp:DropDownList ID="txtPOSID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Salesman</td><td><asp:DropDownList ID="txtSaleManID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Report Type</td><td><asp:DropDownList ID="txtReportType" runat="server">
                <asp:ListItem Value="Default" Text="Default"></asp:ListItem>
                <asp:ListItem Value="Monthly" Text="Monthly"></asp:ListItem>
                <asp:ListItem Value="Quarterly" Text="Quarterly"></asp:ListItem>
                <asp:ListItem Value="Annually" Text="Annually"></asp:ListItem>
            </asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
