<%@ Page Title="Cash Summary" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="CashSummary.aspx.cs" Inherits="BELLERIO.Accounts.CashSummary" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Cash Summary</h2>
</asp:Content>
