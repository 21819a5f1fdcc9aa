<%@ Page Title="Stock Aging" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="StockAging.aspx.cs" Inherits="BELLERIO.Reports.Inventory.StockAging" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Stock Aging</h2>
    <table class="form">
        <tr><td>Till Date</td><td><asp:TextBox ID="txtTillDate" runat="server"></asp:TextBox></td></tr>
        <tr><td>Product</td><td><asp:DropDownList ID="txtProductID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Supplier</td><td><asp:DropDownList ID="txtSupplierID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Batch No.</td><td><asp:DropDownList ID="txtBatchNo" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Warehouse</td><td><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
