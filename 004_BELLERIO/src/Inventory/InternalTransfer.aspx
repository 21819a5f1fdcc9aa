<%@ Page Title="Internal Transfer" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="InternalTransfer.aspx.cs" Inherits="BELLERIO.Inventory.InternalTransfer" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Internal Transfer</h2>
</asp:Content>
