<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="AddUser.aspx.cs" Inherits="BELLERIO.Administration.AddUser" Title="Users" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Users</h2>
    <table class="form">
        <tr>
            <td>User Name</td>
            <td><asp:TextBox ID="txtUsername" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvUsername" runat="server" ControlToValidate="txtUsername" ErrorMessage="Enter the user name" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td colspan="2"><div id="lblpassword" runat="server">Password
                <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Enter the password" Display="Dynamic" ForeColor="Red" /></div></td>
        </tr>
        <tr>
            <td colspan="2"><div id="lblConfirmpassword" runat="server">Confirm Password
                <asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="rfvConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" ErrorMessage="Type the password again" Display="Dynamic" ForeColor="Red" />
                <asp:CompareValidator ID="cvConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" ControlToCompare="txtPassword" ErrorMessage="The passwords do not match" Display="Dynamic" ForeColor="Red" /></div></td>
        </tr>
        <tr>
            <td>First Name</td>
            <td><asp:TextBox ID="txtFirstName" runat="server" MaxLength="100" /></td>
        </tr>
        <tr>
            <td>Last Name</td>
            <td><asp:TextBox ID="txtLastName" runat="server" MaxLength="100" /></td>
        </tr>
        <tr>
            <td>Email</td>
            <td><asp:TextBox ID="txtEmail" runat="server" MaxLength="100" /></td>
        </tr>
        <tr>
            <td>Mobile</td>
            <td><asp:TextBox ID="txtMobile" runat="server" MaxLength="50" /></td>
        </tr>
        <tr>
            <td>Country</td>
            <td><asp:DropDownList ID="txtCountry" runat="server" />
                <asp:RequiredFieldValidator ID="rfvCountry" runat="server" ControlToValidate="txtCountry" InitialValue="" ErrorMessage="Choose the country" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td>User Category</td>
            <td><asp:DropDownList ID="txtUserCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtDepartment_OnSelectedIndexChanged" />
                <asp:RequiredFieldValidator ID="rfvUserCategory" runat="server" ControlToValidate="txtUserCategory" InitialValue="" ErrorMessage="Choose the user category" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td>Designation</td>
            <td><asp:DropDownList ID="txtDesignation" runat="server" />
                <asp:RequiredFieldValidator ID="rfvDesignation" runat="server" ControlToValidate="txtDesignation" InitialValue="" ErrorMessage="Choose the designation" Display="Dynamic" ForeColor="Red" /></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnSignup_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <p><asp:TextBox ID="search_textbox" runat="server" placeholder="Search" /></p>
    <asp:GridView ID="grdUsers" runat="server" AutoGenerateColumns="false"
        OnSelectedIndexChanged="grdUsers_SelectedIndexChanged" OnRowCommand="grdUsers_RowCommand"
        OnRowDeleting="grdUsers_RowDeleting" OnPageIndexChanging="grdUsers_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" ShowDeleteButton="true" CausesValidation="false" />
            <asp:BoundField DataField="User ID" HeaderText="User ID" />
            <asp:BoundField DataField="User Name" HeaderText="User Name" />
            <asp:BoundField DataField="First Name" HeaderText="First Name" />
            <asp:BoundField DataField="Last Name" HeaderText="Last Name" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="User Category" HeaderText="User Category" />
            <asp:BoundField DataField="Mobile" HeaderText="Mobile" />
            <asp:BoundField DataField="Country" HeaderText="Country" />
            <asp:BoundField DataField="Designation" HeaderText="Designation" />
        </Columns>
    </asp:GridView>
</asp:Content>
