<%@ Page Title="Salesmen" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="Saleman.cs" Inherits="BELLERIO.Definitions.Saleman" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Salesmen</h2>
    <table>
        <tr>
            <td>Salesman ID</td>
            <td><asp:TextBox ID="txtSalesmanID" runat="server" Enabled="false" /></td>
            <td>Salesman (user)</td>
            <td><asp:DropDownList ID="txtSalesmanName" runat="server" /></td>
        </tr>
        <tr>
            <td>Father Name</td>
            <td><asp:TextBox ID="txtFatherName" runat="server" MaxLength="100" /></td>
            <td>Date of Birth (dd/MM/yyyy)</td>
            <td><asp:TextBox ID="txtDOB" runat="server" MaxLength="10" /></td>
        </tr>
        <tr>
            <td>CNIC</td>
            <td><asp:TextBox ID="txtCNIC" runat="server" MaxLength="20" /></td>
            <td>Contact No</td>
            <td><asp:TextBox ID="txtContactNo" runat="server" MaxLength="30" /></td>
        </tr>
        <tr>
            <td>Joining Date (dd/MM/yyyy)</td>
            <td><asp:TextBox ID="txtJoiningDate" runat="server" MaxLength="10" /></td>
            <td>Leaving Date (dd/MM/yyyy)</td>
            <td><asp:TextBox ID="txtLeavingDate" runat="server" MaxLength="10" /></td>
        </tr>
        <tr>
            <td>Email</td>
            <td><asp:TextBox ID="txtEmail" runat="server" MaxLength="100" /></td>
            <td>Supervisor</td>
            <td><asp:TextBox ID="txtSuperVisor" runat="server" MaxLength="50" /></td>
        </tr>
        <tr>
            <td>Blood Group</td>
            <td><asp:TextBox ID="txtBloodGroup" runat="server" MaxLength="10" /></td>
            <td>Address</td>
            <td><asp:TextBox ID="txtAddress" runat="server" MaxLength="255" /></td>
        </tr>
        <tr>
            <td></td>
            <td colspan="3">
                <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_OnClick" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
            </td>
        </tr>
    </table>
    <p>Search: <asp:TextBox ID="search_textbox" runat="server" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        OnSelectedIndexChanged="GridView1_OnSelectedIndexChanged" OnRowCommand="GridView1_OnRowCommand"
        OnRowDeleting="GridView1_OnRowDeleting" OnPageIndexChanging="GridView1_OnPageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" ShowDeleteButton="true" />
            <asp:BoundField DataField="PK_SalemanID" HeaderText="ID" />
            <asp:BoundField DataField="SalemanName" HeaderText="Salesman" />
            <asp:BoundField DataField="FatherName" HeaderText="Father Name" />
            <asp:BoundField DataField="DateofBirth" HeaderText="Date of Birth" />
            <asp:BoundField DataField="NICNo" HeaderText="CNIC" />
            <asp:BoundField DataField="ContactNo" HeaderText="Contact No" />
            <asp:BoundField DataField="DateofJoing" HeaderText="Joining Date" />
            <asp:BoundField DataField="DateofLeaving" HeaderText="Leaving Date" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="SupervisorID" HeaderText="Supervisor" />
            <asp:BoundField DataField="BloodGroup" HeaderText="Blood Group" />
            <asp:BoundField DataField="Address" HeaderText="Address" />
        </Columns>
    </asp:GridView>
</asp:Content>
