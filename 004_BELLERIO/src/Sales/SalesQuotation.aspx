<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="SalesQuotation.aspx.cs" Inherits="BELLERIO.Sales.SalesQuotation" Title="Sales Quotation" %>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Sales Quotation</h2>
    <div class="modes">
        <asp:LinkButton ID="lblAdd" runat="server" OnClick="Add" CausesValidation="false">Add</asp:LinkButton> |
        <asp:LinkButton ID="lblFind" runat="server" OnClick="Find" CausesValidation="false">Find</asp:LinkButton> |
        <asp:LinkButton ID="lblEdit" runat="server" OnClick="Edit" CausesValidation="false">Edit</asp:LinkButton> |
        <asp:LinkButton ID="lblFirst" runat="server" OnClick="First" CausesValidation="false">First</asp:LinkButton> |
        <asp:LinkButton ID="lblPrevious" runat="server" OnClick="Previous" CausesValidation="false">Previous</asp:LinkButton> |
        <asp:LinkButton ID="lblNext" runat="server" OnClick="Next" CausesValidation="false">Next</asp:LinkButton> |
        <asp:LinkButton ID="lblLast" runat="server" OnClick="Last" CausesValidation="false">Last</asp:LinkButton>
    </div>
    <table class="form">
        <tr>
            <td>Quotation No</td>
            <td><asp:TextBox ID="txtQuotationID" runat="server" AutoPostBack="true" OnTextChanged="txtQuotationID_TextChanged" /></td>
            <td>Quotation Date</td>
            <td><asp:TextBox ID="txtQuotationDate" runat="server" placeholder="dd/mm/yyyy" /></td>
        </tr>
        <tr>
            <td>Point of Sale</td>
            <td><asp:DropDownList ID="txtPOS" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtPOS_SelectedIndexChanged" /></td>
            <td>Customer</td>
            <td><asp:TextBox ID="txtCustomer" runat="server" /></td>
        </tr>
        <tr>
            <td>Ref No</td>
            <td><asp:TextBox ID="txtRefNo" runat="server" /></td>
            <td>Ref Date</td>
            <td><asp:TextBox ID="txtRefDate" runat="server" placeholder="dd/mm/yyyy" /></td>
        </tr>
        <tr>
            <td>Remarks</td>
            <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server" Width="400" /></td>
        </tr>
    </table>
    <asp:GridView ID="grdSalesQuotation" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowCommand="grdSalesQuotation_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCode" runat="server" Width="80" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("ProductName") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtName_SelectedIndexChanged" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtUnitPrice" runat="server" Width="70" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Qty">
                <ItemTemplate><%# Eval("Qty") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtQty" runat="server" Width="60" Text='<%# Eval("Qty") %>' /></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtQty" runat="server" Width="60" AutoPostBack="true" OnTextChanged="txtQty_TextChanged" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBatchNo" runat="server" Width="80" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBrand" runat="server" Width="80" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Tax %">
                <ItemTemplate><%# Eval("Tax") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTax" runat="server" Width="50" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Discount">
                <ItemTemplate><%# Eval("Discount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtDiscount" runat="server" Width="60" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Amount">
                <ItemTemplate><%# Eval("Amount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtAmount" runat="server" Width="80" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="btnEditRow" runat="server" CommandName="EditRow" AlternateText="Edit" CausesValidation="false" />
                    <asp:Button ID="btnDeleteRow" runat="server" CommandName="DeleteRow" Text="Delete" CausesValidation="false" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:LinkButton ID="btnUpdateRow" runat="server" CommandName="UpdateRow" CausesValidation="false">Update</asp:LinkButton>
                    <asp:LinkButton ID="lblCancel" runat="server" OnClick="lblCancel_OnClick" CausesValidation="false">Cancel</asp:LinkButton>
                </EditItemTemplate>
                <FooterTemplate><asp:Button ID="lblSave" runat="server" CommandName="InsertRow" Text="Add Line" CausesValidation="false" /></FooterTemplate>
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
