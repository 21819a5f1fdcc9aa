<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="AddCountry.aspx.cs" Inherits="BELLERIO.Administration.AddCountry" Title="Countries" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Countries</h2>
    <table class="form">
        <tr>
            <td>Country ID</td>
            <td><asp:TextBox ID="txtCountryID" runat="server" /></td>
        </tr>
        <tr>
            <td>Country Name</td>
            <td><asp:TextBox ID="txtCountryName" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="rfvCountryName" runat="server" ControlToValidate="txtCountryName" ErrorMessage="Enter the country name" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <p><asp:TextBox ID="search_textbox" runat="server" placeholder="Search" /></p>
    <asp:GridView ID="grdCountry" runat="server" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdCountry_SelectedIndexChanged" OnRowCommand="grdCountry_RowCommand"
        OnRowDeleting="grdCountry_RowDeleting" OnPageIndexChanging="grdCountry_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" CausesValidation="false" />
            <asp:BoundField DataField="Country ID" HeaderText="Country ID" />
            <asp:BoundField DataField="Country Name" HeaderText="Country Name" HtmlEncode="false" />
        </Columns>
    </asp:GridView>
</asp:Content>
