<%@ Page Title="First Level COA" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="FirstLevelCOA.cs" Inherits="BELLERIO.Accounts.FirstLevelCOA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>First Level COA</h2>
    <table class="form">
        <tr>
            <td>ID</td>
            <td><asp:TextBox ID="txtCategoryID" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtCategoryName" runat="server" MaxLength="100"></asp:TextBox></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <p>Search: <asp:TextBox ID="search_textbox" runat="server"></asp:TextBox></p>
    <asp:GridView ID="grdCategory" runat="server" AutoGenerateColumns="false" AllowPaging="false"
        OnSelectedIndexChanged="grdCategory_SelectedIndexChanged" OnRowCommand="grdCategory_RowCommand"
        OnRowDeleting="grdCategory_RowDeleting" OnPageIndexChanging="grdCategory_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="CategoryID" HeaderText="ID" />
            <asp:BoundField DataField="CategoryName" HeaderText="Name" />
        </Columns>
    </asp:GridView>
</asp:Content>
