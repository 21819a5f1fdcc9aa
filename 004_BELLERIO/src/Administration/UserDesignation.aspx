<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="UserDesignation.aspx.cs" Inherits="BELLERIO.Administration.UserDesignation" Title="Designations" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Designations</h2>
    <table class="form">
        <tr>
            <td>Designation ID</td>
            <td><asp:TextBox ID="txtDesignationID" runat="server" /></td>
        </tr>
        <tr>
            <td>Department</td>
            <td><asp:DropDownList ID="txtDepartment" runat="server" />
                <asp:RequiredFieldValidator ID="rfvDepartment" runat="server" ControlToValidate="txtDepartment" InitialValue="" ErrorMessage="Choose the department" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td>Designation Name</td>
            <td><asp:TextBox ID="txtDesignationName" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="rfvDesignationName" runat="server" ControlToValidate="txtDesignationName" ErrorMessage="Enter the designation name" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td>User Tier</td>
            <td><asp:DropDownList ID="txtTierID" runat="server">
                    <asp:ListItem Value="" Text="" />
                    <asp:ListItem Value="1" Text="1" />
                    <asp:ListItem Value="2" Text="2" />
                    <asp:ListItem Value="3" Text="3" />
                    <asp:ListItem Value="4" Text="4" />
                </asp:DropDownList>
                <asp:RequiredFieldValidator ID="rfvTierID" runat="server" ControlToValidate="txtTierID" InitialValue="" ErrorMessage="Choose the tier" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <p><asp:TextBox ID="search_textbox" runat="server" placeholder="Search" /></p>
    <asp:GridView ID="grdDesignation" runat="server" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdDesignation_SelectedIndexChanged" OnRowCommand="grdDesignation_RowCommand"
        OnRowDeleting="grdDesignation_RowDeleting" OnPageIndexChanging="grdDesignation_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" ShowDeleteButton="true" CausesValidation="false" />
            <asp:BoundField DataField="Designation ID" HeaderText="Designation ID" />
            <asp:BoundField DataField="Department Name" HeaderText="Department" />
            <asp:BoundField DataField="Designation Name" HeaderText="Designation Name" HtmlEncode="false" />
            <asp:BoundField DataField="User Tier" HeaderText="User Tier" />
        </Columns>
    </asp:GridView>
</asp:Content>
