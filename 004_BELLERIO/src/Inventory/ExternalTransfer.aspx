<%@ Page Title="External Transfer" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="ExternalTransfer.aspx.cs" Inherits="BELLERIO.Inventory.ExternalTransfer" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>External Transfer</h2>
    <div class="toolbar">
        <asp:LinkButton ID="lblAdd" runat="server" OnClick="Add" CausesValidation="false">Add</asp:LinkButton>
        <asp:LinkButton ID="lblFind" runat="server" OnClick="lblFind_Click" CausesValidation="false">Find</asp:LinkButton>
        <asp:LinkButton ID="lblEdit" runat="server" OnClick="Edit" CausesValidation="false">Edit</asp:LinkButton>
        <asp:LinkButton ID="lblFirst" runat="server" OnClick="First" CausesValidation="false">First</asp:LinkButton>
        <asp:LinkButton ID="lblPrevious" runat="server" OnClick="Previous" CausesValidation="false">Previous</asp:LinkButton>
        <asp:LinkButton ID="lblNext" runat="server" OnClick="Next" CausesValidation="false">Next</asp:LinkButton>
        <asp:LinkButton ID="lblLast" runat="server" OnClick="Last" CausesValidation="false">Last</asp:LinkButton>
    </div>
    <table class="form">
        <tr>
            <td>Transfer ID</td>
            <td><asp:TextBox ID="txtTransferID" runat="server" AutoPostBack="true" OnTextChanged="txtTransferID_TextChanged"></asp:TextBox></td>
            <td>Transfer Date</td>
            <td><asp:TextBox ID="txtTransferDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Source Warehouse</td>
            <td><asp:DropDownList ID="txtWHLocation" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="txtWHLocation_SelectedIndexChanged"></asp:DropDownList></td>
            <td>Ref No.</td>
            <td><asp:TextBox ID="txtRefNo" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Remarks</td>
            <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server"></asp:TextBox></td>
        </tr>
    </table>

    <asp:GridView ID="grdTransferExternal" runat="server" AutoGenerateColumns="false" ShowFooter="true"
        OnRowCommand="grdTransferExternal_RowCommand" OnPageIndexChanging="grdTransferExternal_PageIndexChanging"
        OnRowEditing="grdTransferExternal_RowEditing" OnRowUpdating="grdTransferExternal_RowUpdating"
        OnRowCancelingEdit="grdTransferExternal_RowCancelingEdit" OnRowDataBound="grdTransferExternal_RowDataBound"
        OnRowDeleting="grdTransferExternal_RowDeleting">
        <Columns>
            <asp:TemplateField HeaderText="Transfer ID">
                <ItemTemplate><%# Eval("TransferID") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductID") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCode" runat="server" Width="80"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("ProductName") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtName_SelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtBrand" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtBrand_SelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtUnitPrice" runat="server" Width="70"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No.">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtBatchNo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtBatchNo_SelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Balance">
                <ItemTemplate><%# Eval("BalanceQty") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBalanceQty" runat="server" Width="70"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Transfer Qty">
                <ItemTemplate><%# Eval("TransferQty") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtQty" runat="server" OnTextChanged="txtQty_TextChanged" Width="70"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Destination WH">
                <ItemTemplate><%# Eval("WHID") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtWHID" runat="server"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><asp:Button ID="btnDelete" runat="server" Text="Delete" CommandName="DeleteRow" CausesValidation="false" /></ItemTemplate>
                <FooterTemplate><asp:Button ID="btnInsert" runat="server" Text="Add" CommandName="InsertRow" CausesValidation="false" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <table class="form">
        <tr>
            <td>Total Qty</td>
            <td><asp:TextBox ID="txtTotalQty" runat="server"></asp:TextBox></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="lblShow_Click" CausesValidation="false" />
</asp:Content>
