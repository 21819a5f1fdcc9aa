<%@ Page Title="Third Level COA" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="ThirdLevelCOA.aspx.cs" Inherits="BELLERIO.Accounts.ThirdLevelCOA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Third Level COA</h2>
    <table class="form">
        <tr>
            <td>ID</td>
            <td><asp:TextBox ID="txtThirdLevelCOAID" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtThirdLevelCOAName" runat="server" MaxLength="100"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Second Level</td>
            <td><asp:DropDownList ID="txtSecondLevelCOA" runat="server"></asp:DropDownList></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <p>Search: <asp:TextBox ID="search_textbox" runat="server"></asp:TextBox></p>
    <asp:GridView ID="grdThirdLevelCOA" runat="server" AutoGenerateColumns="false" AllowPaging="false"
        OnSelectedIndexChanged="grdThirdLevelCOA_SelectedIndexChanged" OnRowCommand="grdThirdLevelCOA_RowCommand"
        OnRowDeleting="grdThirdLevelCOA_RowDeleting" OnPageIndexChanging="grdThirdLevelCOA_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="ThirdLevelCOAID" HeaderText="ID" />
            <asp:BoundField DataField="ThirdLevelCOAName" HeaderText="Name" />
            <asp:BoundField DataField="SecondLevelCOA" HeaderText="Second Level" />
        </Columns>
    </asp:GridView>
</asp:Content>
