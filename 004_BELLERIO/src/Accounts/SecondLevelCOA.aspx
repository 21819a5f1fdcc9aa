<%@ Page Title="Second Level COA" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="SecondLevelCOA.cs" Inherits="BELLERIO.Accounts.SecondLevelCOA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Second Level COA</h2>
    <table class="form">
        <tr>
            <td>ID</td>
            <td><asp:TextBox ID="txtSubCategoryID" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtSubCategoryName" runat="server" MaxLength="100"></asp:TextBox></td>
        </tr>
        <tr>
            <td>First Level</td>
            <td><asp:DropDownList ID="txtCOACategory" runat="server"></asp:DropDownList></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <p>Search: <asp:TextBox ID="search_textbox" runat="server"></asp:TextBox></p>
    <asp:GridView ID="grdSubCategory" runat="server" AutoGenerateColumns="false" AllowPaging="false"
        OnSelectedIndexChanged="grdSubCategory_SelectedIndexChanged" OnRowCommand="grdSubCategory_RowCommand"
        OnRowDeleting="grdSubCategory_RowDeleting" OnPageIndexChanging="grdSubCategory_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="SubCategoryID" HeaderText="ID" />
            <asp:BoundField DataField="SubCategoryName" HeaderText="Name" />
            <asp:BoundField DataField="Category" HeaderText="First Level" />
        </Columns>
    </asp:GridView>
</asp:Content>
