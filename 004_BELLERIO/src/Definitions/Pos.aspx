<%@ Page Title="Points of Sale" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="Pos.aspx.cs" Inherits="BELLERIO.Definitions.Pos" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Points of Sale</h2>
    <table>
        <tr>
            <td>POS ID</td>
            <td><asp:TextBox ID="txtPosID" runat="server" /></td>
        </tr>
        <tr>
            <td>POS Name</td>
            <td><asp:TextBox ID="txtPosName" runat="server" MaxLength="100" /></td>
        </tr>
        <tr>
            <td>Country</td>
            <td><asp:DropDownList ID="txtPosCountry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtPosCountry_OnSelectedIndexChanged" /></td>
        </tr>
        <tr>
            <td>City</td>
            <td><asp:DropDownList ID="txtPosCity" runat="server" /></td>
        </tr>
        <tr>
            <td>Address</td>
            <td><asp:TextBox ID="txtAddress" runat="server" MaxLength="255" /></td>
        </tr>
        <tr>
            <td></td>
            <td>
                <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_OnClick" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td>
        </tr>
    </table>
    <p>Search: <asp:TextBox ID="search_textbox" runat="server" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        OnSelectedIndexChanged="GridView1_OnSelectedIndexChanged" OnRowCommand="GridView1_OnRowCommand"
        OnRowDeleting="GridView1_OnRowDeleting" OnPageIndexChanging="GridView1_OnPageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" ShowDeleteButton="true" />
            <asp:BoundField DataField="PK_POSID" HeaderText="POS ID" />
            <asp:BoundField DataField="POSName" HeaderText="POS Name" />
            <asp:BoundField DataField="CountryName" HeaderText="Country" />
            <asp:BoundField DataField="CityName" HeaderText="City" />
            <asp:BoundField DataField="Address" HeaderText="Address" />
        </Columns>
    </asp:GridView>
</asp:Content>
