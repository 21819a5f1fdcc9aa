<%@ Page Title="Goods Receipt Note" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="GRN.aspx.cs" Inherits="BELLERIO.Purchase.GRN" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Goods Receipt Note</h2>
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
            <td>GRN No.</td>
            <td><asp:TextBox ID="txtGRNID" runat="server" AutoPostBack="true" OnTextChanged="txtGRNID_OnTextChanged"></asp:TextBox></td>
            <td>GRN Date</td>
            <td><asp:TextBox ID="txtGRNDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td>
        </tr>
        <tr>
            <td>GRN Type</td>
            <td><asp:DropDownList ID="txtGRNType" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="txtGRNType_TextChanged">
                    <asp:ListItem Value="" Text=""></asp:ListItem>
                    <asp:ListItem Value="PO" Text="Purchase Order"></asp:ListItem>
                    <asp:ListItem Value="Inventory" Text="Inventory Transfer"></asp:ListItem>
                </asp:DropDownList></td>
            <td>Base Document</td>
            <td><asp:DropDownList ID="txtPORefNo" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="txtPORefNo_OnTextChanged"></asp:DropDownList></td>
        </tr>
        <tr>
            <td>Base Doc Date</td>
            <td><asp:TextBox ID="txtBaseDocDate" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Warehouse</td>
            <td><asp:DropDownList ID="txtWareHouse" runat="server" CssClass="select2 form-control"></asp:DropDownList>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtWareHouse" ErrorMessage="*" ValidationGroup="GRN"></asp:RequiredFieldValidator></td>
        </tr>
        <tr>
            <td>Remarks</td>
            <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server"></asp:TextBox></td>
        </tr>
    </table>

    <asp:GridView ID="grd" runat="server" AutoGenerateColumns="false" ShowFooter="true"
        OnRowCommand="grd_OnRowCommand" OnPageIndexChanging="grd_OnPageIndexChanging"
        OnRowEditing="grd_OnRowEditing" OnRowUpdating="grd_OnRowUpdating"
        OnRowCancelingEdit="grd_OnRowCancelingEdit" OnRowDataBound="grd_OnRowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="PO No.">
                <ItemTemplate><%# Eval("POID") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("Name") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtName" runat="server" OnSelectedIndexChanged="txtName_OnSelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No.">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtBatchNo" runat="server" Text='<%# Eval("BatchNo") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Qty">
                <ItemTemplate><%# Eval("Qty") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtQty" runat="server" Text='<%# Eval("Qty") %>' OnTextChanged="txtQty_OnTextChanged"></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Tax %">
                <ItemTemplate><%# Eval("Tax") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Discount">
                <ItemTemplate><%# Eval("Discount") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Amount">
                <ItemTemplate><%# Eval("Amount") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="btnEdit" runat="server" CommandName="EditRow" CausesValidation="false">Edit</asp:LinkButton>
                    <asp:ImageButton ID="btnDelete" runat="server" CommandName="DeleteRow" AlternateText="Delete" CausesValidation="false" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:LinkButton ID="btnUpdate" runat="server" CommandName="UpdateRow" CausesValidation="false">Update</asp:LinkButton>
                    <asp:LinkButton ID="btnCancel" runat="server" CommandName="CancelRow" CausesValidation="false">Cancel</asp:LinkButton>
                </EditItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <asp:GridView ID="grdINV" runat="server" AutoGenerateColumns="false" Visible="false"
        OnRowEditing="grdINV_RowEditing" OnRowUpdating="grdINV_RowUpdating"
        OnRowCancelingEdit="grdINV_RowCancelingEdit" OnRowDataBound="grdINV_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Transfer No.">
                <ItemTemplate><%# Eval("POID") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("Name") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No.">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Balance Qty">
                <ItemTemplate><asp:TextBox ID="txtBalanceQty" runat="server" Text='<%# Eval("BalanceQty") %>' ReadOnly="true" OnTextChanged="txtBalanceQty_TextChanged"></asp:TextBox></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Transfer Qty">
                <ItemTemplate><asp:TextBox ID="txtTransferQty" runat="server" Text='<%# Eval("TransferQty") %>' ReadOnly="true" OnTextChanged="txtTransferQty_TextChanged"></asp:TextBox></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="To Warehouse">
                <ItemTemplate><%# Eval("WHID") %></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <table class="form">
        <tr>
            <td>Total Tax</td>
            <td><asp:TextBox ID="txtTotalTax" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Total Discount</td>
            <td><asp:TextBox ID="txtDiscount" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Total Amount</td>
            <td><asp:TextBox ID="txtTotalAmount" runat="server" ReadOnly="true"></asp:TextBox></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_OnClick" ValidationGroup="GRN" />
    <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="lblShow_Click" CausesValidation="false" />
</asp:Content>
