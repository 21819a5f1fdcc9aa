<%@ Page Title="Cash Collection" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="CashCollection.aspx.cs" Inherits="BELLERIO.Accounts.CashCollection" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Cash Collection</h2>
</asp:Content>
