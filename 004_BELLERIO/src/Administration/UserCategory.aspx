<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="UserCategory.aspx.cs" Inherits="BELLERIO.Administration.UserCategory" Title="User Categories" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>User Categories</h2>
    <table class="form">
        <tr>
            <td>Category ID</td>
            <td><asp:TextBox ID="txtCategoryID" runat="server" /></td>
        </tr>
        <tr>
            <td>Category Name</td>
            <td><asp:TextBox ID="txtCategoryName" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="rfvCategoryName" runat="server" ControlToValidate="txtCategoryName" ErrorMessage="Enter the category name" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <p><asp:TextBox ID="search_textbox" runat="server" placeholder="Search" /></p>
    <asp:GridView ID="grdCategory" runat="server" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdCategory_SelectedIndexChanged" OnRowCommand="grdCategory_RowCommand"
        OnRowDeleting="grdCategory_RowDeleting" OnPageIndexChanging="grdCategory_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" ShowDeleteButton="true" CausesValidation="false" />
            <asp:BoundField DataField="Category ID" HeaderText="Category ID" />
            <asp:BoundField DataField="Category Name" HeaderText="Category Name" HtmlEncode="false" />
        </Columns>
    </asp:GridView>
</asp:Content>
