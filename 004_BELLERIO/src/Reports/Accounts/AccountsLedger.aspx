<%@ Page Title="Accounts Ledger" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="AccountsLedger.aspx.cs" Inherits="BELLERIO.Reports.Accounts.AccountsLedger" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Accounts Ledger</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>COA Code</td><td><asp:DropDownList ID="txtCOACODE" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Supplier</td><td><asp:DropDownList ID="txtSupplier" runat="server"></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
