<%@ Page Title="Trial Balance" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="TrialBalance.aspx.cs" Inherits="BELLERIO.Reports.Accounts.TrialBalance" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Trial Balance</h2>
    <table class="form">
        <tr><td>From Date</td><td><asp:TextBox ID="txtFromDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>To Date</td><td><asp:TextBox ID="txtToDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td></tr>
        <tr><td>COA Level</td><td><asp:DropDownList ID="txtCOALevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtCOALevel_SelectedIndexChanged"></asp:DropDownList></td></tr>
        <tr><td>COA Code</td><td><asp:DropDownList ID="txtCOACode" runat="server"></asp:DropDownList></td></tr>
        <tr><td>Status</td><td><asp:DropDownList ID="txtStatus" runat="server">
                <asp:ListItem Value="" Text="All accounts"></asp:ListItem>
                <asp:ListItem Value="NonZero" Text="Accounts with balances"></asp:ListItem>
            </asp:DropDownList></td></tr>
        <tr><td>Type</td><td><asp:DropDownList ID="txtType" runat="server">
                <asp:ListItem Value="Detail" Text="Detail"></asp:ListItem>
                <asp:ListItem Value="Summary" Text="Summary (first level)"></asp:ListItem>
            </asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="btnViewReport" runat="server" Text="View Report" OnClick="btnViewReport_Click" />
</asp:Content>
