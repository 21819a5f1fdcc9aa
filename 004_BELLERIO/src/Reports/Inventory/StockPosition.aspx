<%@ Page Title="Stock Position" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="StockPosition.aspx.cs" Inherits="BELLERIO.Reports.Inventory.StockPosition" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Stock Position</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Brand</td><td><asp:DropDownList ID="txtBrand" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtBrand_SelectedIndexChanged"></asp:DropDownList></td></tr>
        <tr><td>Product</td><td><asp:DropDownList ID="txtProductID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Warehouse</td><td><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
