<%@ Page Title="Fourth Level COA" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="FourthLevelCOA.cs" Inherits="BELLERIO.Accounts.FourthLevelCOA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Fourth Level COA</h2>
    <table class="form">
        <tr>
            <td>ID</td>
            <td><asp:TextBox ID="txtFourthLeveCOAID" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtFourthLeveCOAName" runat="server" MaxLength="100"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Third Level</td>
            <td><asp:DropDownList ID="txtCOACategory" runat="server"></asp:DropDownList></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <p>Search: <asp:TextBox ID="search_textbox" runat="server"></asp:TextBox></p>
    <asp:GridView ID="grdFourthLevelCOA" runat="server" AutoGenerateColumns="false" AllowPaging="false"
        OnSelectedIndexChanged="grdFourthLevelCOA_SelectedIndexChanged" OnRowCommand="grdFourthLevelCOA_RowCommand"
        OnRowDeleting="grdFourthLevelCOA_RowDeleting" OnPageIndexChanging="grdFourthLevelCOA_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="FourthLevelCOAID" HeaderText="ID" />
            <asp:BoundField DataField="FourthLevelCOAName" HeaderText="Name" />
            <asp:BoundField DataField="Category" HeaderText="Third Level" />
        </Columns>
    </asp:GridView>
</asp:Content>
