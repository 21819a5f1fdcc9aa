<%@ Page Title="Journal Voucher" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="JournalVoucher.aspx.cs" Inherits="BELLERIO.Accounts.JournalVoucher" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Journal Voucher</h2>
    <div class="toolbar">
        <asp:LinkButton ID="lblAdd" runat="server" OnClick="Add" CausesValidation="false">Add</asp:LinkButton>
        <asp:LinkButton ID="lblFind" runat="server" OnClick="Find" CausesValidation="false">Find</asp:LinkButton>
        <asp:LinkButton ID="lblEdit" runat="server" OnClick="Edit" CausesValidation="false">Edit</asp:LinkButton>
        <asp:LinkButton ID="lblFirst" runat="server" OnClick="First" CausesValidation="false">First</asp:LinkButton>
        <asp:LinkButton ID="lblPrevious" runat="server" OnClick="Previous" CausesValidation="false">Previous</asp:LinkButton>
        <asp:LinkButton ID="lblNext" runat="server" OnClick="Next" CausesValidation="false">Next</asp:LinkButton>
        <asp:LinkButton ID="lblLast" runat="server" OnClick="Last" CausesValidation="false">Last</asp:LinkButton>
    </div>
    <table class="form">
        <tr>
            <td>JV No.</td>
            <td><asp:TextBox ID="txtJVID" runat="server" AutoPostBack="true" OnTextChanged="txtJVID_TextChanged"></asp:TextBox></td>
            <td>JV Date</td>
            <td><asp:TextBox ID="txtJVDate" runat="server" placeholder="dd/mm/yyyy"></asp:TextBox></td>
        </tr>
        <tr>
            <td>JV Type</td>
            <td><asp:DropDownList ID="txtJVType" runat="server"></asp:DropDownList>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtJVType" ErrorMessage="*" ValidationGroup="JV"></asp:RequiredFieldValidator></td>
            <td>Narration</td>
            <td><asp:TextBox ID="txtNarrataion" runat="server" MaxLength="500"></asp:TextBox></td>
        </tr>
    </table>

    <asp:GridView ID="grdJV" runat="server" AutoGenerateColumns="false" ShowFooter="true"
        OnRowCommand="grdJV_RowCommand" OnRowDataBound="grdJV_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("Code") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCode" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Account">
                <ItemTemplate><%# Eval("Name") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtName_SelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Debit">
                <ItemTemplate><%# Eval("DebitAmount") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtDebit" runat="server" Text='<%# Eval("DebitAmount") %>'></asp:TextBox></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtDebit" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Credit">
                <ItemTemplate><%# Eval("CreditAmount") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtCredit" runat="server" Text='<%# Eval("CreditAmount") %>'></asp:TextBox></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCredit" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="btnEditRow" runat="server" CommandName="EditRow" AlternateText="Edit" ToolTip="Edit" CausesValidation="false" />
                    <asp:Button ID="btnDeleteRow" runat="server" CommandName="DeleteRow" Text="Delete" CausesValidation="false" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:Button ID="btnUpdateRow" runat="server" CommandName="UpdateRow" Text="Update" CausesValidation="false" />
                    <asp:Button ID="btnCancelRow" runat="server" CommandName="CancelRow" Text="Cancel" CausesValidation="false" />
                </EditItemTemplate>
                <FooterTemplate>
                    <asp:Button ID="btnInsertRow" runat="server" CommandName="InsertRow" Text="Add" CausesValidation="false" />
                </FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <table class="form">
        <tr>
            <td>Total Debit</td>
            <td><asp:TextBox ID="txtTotalDebit" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Total Credit</td>
            <td><asp:TextBox ID="txtTotalCredit" runat="server" ReadOnly="true"></asp:TextBox></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" ValidationGroup="JV" />
</asp:Content>
