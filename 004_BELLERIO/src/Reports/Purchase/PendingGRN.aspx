<%@ Page Title="Pending GRN" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="PendingGRN.aspx.cs" Inherits="BELLERIO.Reports.Purchase.PendingGRN" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Pending GRN</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>Warehouse</td><td><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></td></tr>
        <tr><td>GRN Type</td><td><asp:DropDownList ID="txtGRNType" runat="server">
                <asp:ListItem Value="" Text=""></asp:ListItem>
                <asp:ListItem Value="PO" Text="Purchase Order"></asp:ListItem>
                <asp:ListItem Value="Inventory" Text="Inventory Transfer"></asp:ListItem>
            </asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
