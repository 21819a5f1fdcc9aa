<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="ModulesList.aspx.cs" Inherits="BELLERIO.Administration.ModulesList" Title="Modules" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Modules</h2>
</asp:Content>
