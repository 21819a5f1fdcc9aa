<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="SalesReturn.aspx.cs" Inherits="BELLERIO.Sales.SalesReturn" Title="Sales Return" %>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Sales Return</h2>
    <div class="modes">
        <asp:LinkButton ID="lblAdd" runat="server" OnClick="Add" CausesValidation="false">Add</asp:LinkButton> |
        <asp:LinkButton ID="lblFind" runat="server" OnClick="Find" CausesValidation="false">Find</asp:LinkButton> |
        <asp:LinkButton ID="lblFirst" runat="server" OnClick="First" CausesValidation="false">First</asp:LinkButton> |
        <asp:LinkButton ID="lblPrevious" runat="server" OnClick="Previous" CausesValidation="false">Previous</asp:LinkButton> |
        <asp:LinkButton ID="lblNext" runat="server" OnClick="Next" CausesValidation="false">Next</asp:LinkButton> |
        <asp:LinkButton ID="lblLast" runat="server" OnClick="Last" CausesValidation="false">Last</asp:LinkButton>
    </div>
    <table class="form">
        <tr>
            <td>Return No</td>
            <td><asp:TextBox ID="txtReturnID" runat="server" AutoPostBack="true" OnTextChanged="txtReturnID_TextChanged" /></td>
            <td>Return Date</td>
            <td><asp:TextBox ID="txtReturnDate" runat="server" placeholder="dd/mm/yyyy" /></td>
        </tr>
        <tr>
            <td>Point of Sale</td>
            <td><asp:DropDownList ID="txtPOS" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtPOS_SelectedIndexChanged" /></td>
            <td>Invoice No</td>
            <td><asp:DropDownList ID="txtInvoiceNo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtInvoiceNo_TextChanged" /></td>
        </tr>
        <tr>
            <td>Invoice Date</td>
            <td><asp:TextBox ID="txtInvoiceDate" runat="server" placeholder="dd/mm/yyyy" /></td>
            <td>Account</td>
            <td><asp:DropDownList ID="txtCOA" runat="server" /></td>
        </tr>
        <tr>
            <td>Remarks</td>
            <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server" Width="400" /></td>
        </tr>
    </table>
    <asp:GridView ID="grdSalesReturn" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowCommand="grdSalesReturn_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
                <FooterTemplate>
                    <asp:TextBox ID="txtCode" runat="server" Visible="false" />
                    <asp:DropDownList ID="txtName" runat="server" Visible="false" OnSelectedIndexChanged="txtName_SelectedIndexChanged" />
                </FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("ProductName") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBatchNo" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBrand" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtUnitPrice" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Qty">
                <ItemTemplate><%# Eval("Qty") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtQty" runat="server" Width="60" Text='<%# Eval("Qty") %>' /></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtQty" runat="server" Visible="false" AutoPostBack="true" OnTextChanged="txtQty_TextChanged" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Tax %">
                <ItemTemplate><%# Eval("Tax") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTax" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Discount">
                <ItemTemplate><%# Eval("Discount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtDiscount" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Amount">
                <ItemTemplate><%# Eval("Amount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtAmount" runat="server" Visible="false" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="btnEditRow" runat="server" CommandName="EditRow" CausesValidation="false">Edit</asp:LinkButton>
                    <asp:Button ID="btnDeleteRow" runat="server" CommandName="DeleteRow" Text="Delete" CausesValidation="false" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:LinkButton ID="btnUpdateRow" runat="server" CommandName="UpdateRow" CausesValidation="false">Update</asp:LinkButton>
                    <asp:LinkButton ID="btnCancelRow" runat="server" CommandName="CancelRow" CausesValidation="false">Cancel</asp:LinkButton>
                </EditItemTemplate>
                <FooterTemplate><asp:Button ID="lblSave" runat="server" Visible="false" CausesValidation="false" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <table class="totals">
        <tr><td>Amount</td><td><asp:TextBox ID="txtRunningBalance" runat="server" /></td></tr>
        <tr><td>Tax</td><td><asp:TextBox ID="txtTax" runat="server" /></td></tr>
        <tr><td>Discount</td><td><asp:TextBox ID="txtDiscount" runat="server" /></td></tr>
        <tr><td>Grand Total</td><td><asp:TextBox ID="txtGrandTotal" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="lblShow_Click" CausesValidation="false" />
</asp:Content>
