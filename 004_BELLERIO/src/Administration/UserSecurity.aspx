<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="UserSecurity.aspx.cs" Inherits="BELLERIO.Administration.UserSecurity" Title="User Rights" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>User Rights</h2>
    <table class="form">
        <tr>
            <td>User</td>
            <td><asp:DropDownList ID="txtUser" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtUser_SelectedIndexChanged" /></td>
            <td><asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" /></td>
        </tr>
    </table>
    <asp:GridView ID="grdUserRights" runat="server" AutoGenerateColumns="false"
        OnRowCommand="GridView1_RowCommand" OnPageIndexChanging="GridView1_PageIndexChanging"
        OnRowDeleting="GridView1_RowDeleting" OnSelectedIndexChanged="GridView1_SelectedIndexChanged">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkEdit" runat="server" CommandName="EditRow" Text="Edit" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:LinkButton ID="lnkUpdate" runat="server" CommandName="UpdateRow" Text="Update" />
                    <asp:LinkButton ID="lnkCancel" runat="server" CommandName="CancelRow" Text="Cancel" />
                </EditItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Name" HeaderText="Form" ReadOnly="true" />
            <asp:CheckBoxField DataField="CanView" HeaderText="View" />
            <asp:CheckBoxField DataField="CanAdd" HeaderText="Add" />
            <asp:CheckBoxField DataField="CanEdit" HeaderText="Edit" />
            <asp:CheckBoxField DataField="CanDelete" HeaderText="Delete" />
            <asp:CheckBoxField DataField="CanPost" HeaderText="Post" />
        </Columns>
    </asp:GridView>
</asp:Content>
