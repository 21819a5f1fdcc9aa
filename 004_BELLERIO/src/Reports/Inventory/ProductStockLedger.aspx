<%@ Page Title="Product Stock Ledger" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="ProductStockLedger.aspx.cs" Inherits="BELLERIO.Reports.Inventory.ProductStockLedger" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Product Stock Ledger</h2>
    <table class="form">
        <tr><td>Till Date</td><td><asp:TextBox ID="txtTillDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Brand</td><td><asp:DropDownList ID="txtBrand" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtBrand_SelectedIndexChanged"></asp:DropDownList></td></tr>
        <tr><td>Product</td><td><asp:DropDownList ID="txtProductID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Supplier</td><td><asp:DropDownList ID="txtSupplierID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Batch No.</td><td><asp:DropDownList ID="txtBatchNo" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Warehouse</td><td><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
