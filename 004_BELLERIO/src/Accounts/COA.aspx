<%@ Page Title="Chart of Accounts" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="COA.aspx.cs" Inherits="BELLERIO.Accounts.COA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Chart of Accounts</h2>
    <asp:UpdatePanel ID="upanel" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidTAB" runat="server" />
            <table class="form" id="tab_addCOA">
                <tr>
                    <td>Account Code</td>
                    <td><asp:TextBox ID="txtCOAID" runat="server" MaxLength="50"></asp:TextBox></td>
                    <td>Account Name</td>
                    <td><asp:TextBox ID="txtCOAName" runat="server" MaxLength="150"></asp:TextBox></td>
                </tr>
                <tr>
                    <td>First Level</td>
                    <td><asp:DropDownList ID="txtCoaCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtCoaCategory_SelectedIndexChanged1"></asp:DropDownList></td>
                    <td>Second Level</td>
                    <td><asp:DropDownList ID="txtCoaSubCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtCoaSubCategory_SelectedIndexChanged"></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>Third Level</td>
                    <td><asp:DropDownList ID="txtThirdLevelCOA" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtThirdLevelCOA_SelectedIndexChanged"></asp:DropDownList></td>
                    <td>Fourth Level</td>
                    <td><asp:DropDownList ID="txtFourthLevelCOA" runat="server"></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>Opening Balance</td>
                    <td><asp:TextBox ID="txtCOAOpening" runat="server"></asp:TextBox></td>
                    <td>Credit/Debit</td>
                    <td><asp:DropDownList ID="txtCreditDebit" runat="server">
                            <asp:ListItem Text=" " Value=" " />
                            <asp:ListItem Text="Credit" Value="Credit" />
                            <asp:ListItem Text="Debit" Value="Debit" />
                        </asp:DropDownList></td>
                </tr>
                <tr>
                    <td>Remarks</td>
                    <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server" MaxLength="250"></asp:TextBox></td>
                </tr>
            </table>
            <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
                OnSelectedIndexChanged="GridView1_SelectedIndexChanged" OnRowCommand="GridView1_RowCommand"
                OnRowDeleting="GridView1_RowDeleting" OnPageIndexChanging="GridView1_PageIndexChanging">
                <Columns>
                    <asp:CommandField ShowSelectButton="true" SelectText="Edit" ShowDeleteButton="true" />
                    <asp:BoundField DataField="PK_COAID" HeaderText="Code" />
                    <asp:BoundField DataField="COAName" HeaderText="Name" />
                    <asp:BoundField DataField="COALevel" HeaderText="Level" />
                    <asp:BoundField DataField="CategoryName" HeaderText="First Level" />
                    <asp:BoundField DataField="SubCategoryName" HeaderText="Second Level" />
                    <asp:BoundField DataField="ThirdLevelCOAName" HeaderText="Third Level" />
                    <asp:BoundField DataField="FourthLevelCOAName" HeaderText="Fourth Level" />
                    <asp:BoundField DataField="CreditDebit" HeaderText="Credit/Debit" />
                    <asp:BoundField DataField="COAOpening" HeaderText="Opening" />
                    <asp:BoundField DataField="SupplierID" HeaderText="Supplier" />
                    <asp:BoundField DataField="Remarks" HeaderText="Remarks" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
