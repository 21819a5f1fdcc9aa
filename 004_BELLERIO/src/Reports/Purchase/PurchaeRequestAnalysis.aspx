<%@ Page Title="Purchase Request Analysis" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="PurchaeRequestAnalysis.aspx.cs" Inherits="BELLERIO.Reports.Purchase.PurchaeRequestAnalysis" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Purchase Request Analysis</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Country</td><td><asp:DropDownList ID="txtCountryID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtCountryID_SelectedIndexChanged"></asp:DropDownList></td></tr>
        <tr><td>Warehouse</td><td><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Supplier</td><td><asp:DropDownList ID="txtSupplierID" runat="server"></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
