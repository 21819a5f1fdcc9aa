<%@ Page Title="Brands" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="Brands.aspx.cs" Inherits="BELLERIO.Definitions.Brands" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Brands</h2>
    <table>
        <tr>
            <td>Brand ID</td>
            <td><asp:TextBox ID="txtBrandID" runat="server" /></td>
        </tr>
        <tr>
            <td>Brand Name</td>
            <td><asp:TextBox ID="txtBrandName" runat="server" MaxLength="100" /></td>
        </tr>
        <tr>
            <td></td>
            <td>
                <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td>
        </tr>
    </table>
    <p>Search: <asp:TextBox ID="search_textbox" runat="server" /></p>
    <asp:GridView ID="grdBrand" runat="server" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdBrand_SelectedIndexChanged" OnRowCommand="grdBrand_RowCommand"
        OnRowDeleting="grdBrand_RowDeleting" OnPageIndexChanging="grdBrand_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="Brand ID" HeaderText="Brand ID" />
            <asp:BoundField DataField="Brand Name" HeaderText="Brand Name" />
        </Columns>
    </asp:GridView>
</asp:Content>
