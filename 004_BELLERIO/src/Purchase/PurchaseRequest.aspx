<%@ Page Title="Purchase Request" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="PurchaseRequest.aspx.cs" Inherits="BELLERIO.Purchase.PurchaseRequest" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Purchase Request</h2>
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
            <td>PR No.</td>
            <td><asp:TextBox ID="txtPRID" runat="server" AutoPostBack="true" OnTextChanged="txtPRID_OnTextChanged"></asp:TextBox></td>
            <td>PR Date</td>
            <td><asp:TextBox ID="txtPRDate" runat="server" CssClass="date-picker myInput"></asp:TextBox>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtPRDate" ErrorMessage="*" ValidationGroup="PR"></asp:RequiredFieldValidator></td>
        </tr>
        <tr>
            <td>Supplier</td>
            <td><asp:DropDownList ID="txtSupplier" runat="server" CssClass="select2 form-control"></asp:DropDownList>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtSupplier" ErrorMessage="*" ValidationGroup="PR"></asp:RequiredFieldValidator></td>
            <td>Country</td>
            <td><asp:DropDownList ID="CountryID" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="CountryID_SelectedIndexChanged"></asp:DropDownList>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="CountryID" ErrorMessage="*" ValidationGroup="PR"></asp:RequiredFieldValidator></td>
        </tr>
        <tr>
            <td>Warehouse</td>
            <td><asp:DropDownList ID="txtWareHouse" runat="server" CssClass="select2 form-control"></asp:DropDownList></td>
            <td>Ref No.</td>
            <td><asp:TextBox ID="txtRefNo" runat="server"></asp:TextBox>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="txtRefNo" ErrorMessage="*" ValidationGroup="PR"></asp:RequiredFieldValidator></td>
        </tr>
        <tr>
            <td>Ref Date</td>
            <td><asp:TextBox ID="txtRefDate" runat="server" CssClass="date-picker myInput"></asp:TextBox>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="txtRefDate" ErrorMessage="*" ValidationGroup="PR"></asp:RequiredFieldValidator></td>
            <td>Remarks</td>
            <td><asp:TextBox ID="txtRemarks" runat="server"></asp:TextBox></td>
        </tr>
    </table>

    <asp:GridView ID="grdPurchaseRequest" runat="server" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true"
        OnRowCommand="grdPurchaseRequest_RowCommand" OnPageIndexChanging="grdPurchaseRequest_PageIndexChanging"
        OnRowEditing="grdPurchaseRequest_RowEditing" OnRowUpdating="grdPurchaseRequest_RowUpdating"
        OnRowCancelingEdit="grdPurchaseRequest_RowCancelingEdit" OnRowDataBound="grdPurchaseRequest_OnRowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="PR No.">
                <ItemTemplate><%# Eval("PRID") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCode" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Name">
                <ItemTemplate><%# Eval("Name") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtName" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtUnitPrice" runat="server" AutoPostBack="true" OnTextChanged="txtUnitPrice_TextChanged"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Qty">
                <ItemTemplate><%# Eval("Qty") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtQty" runat="server" AutoPostBack="true" OnTextChanged="txtQty_OnTextChanged"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Batch No.">
                <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBatchNo" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Brand">
                <ItemTemplate><%# Eval("Brand") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtBrand" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Tax %">
                <ItemTemplate><%# Eval("Tax") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTax" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Discount">
                <ItemTemplate><%# Eval("Discount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtDiscount" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Amount">
                <ItemTemplate><%# Eval("Amount") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtAmount" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:ImageButton ID="btnEdit" runat="server" CommandName="EditRow" AlternateText="Edit" CausesValidation="false" />
                    <asp:Button ID="btnDelete" runat="server" CommandName="DeleteRow" Text="Delete" CausesValidation="false" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:Button ID="btnUpdate" runat="server" CommandName="UpdateRow" Text="Update" CausesValidation="false" />
                    <asp:Button ID="btnCancel" runat="server" CommandName="CancelRow" Text="Cancel" CausesValidation="false" />
                </EditItemTemplate>
                <FooterTemplate>
                    <asp:Button ID="btnInsert" runat="server" CommandName="InsertRow" Text="Add" CausesValidation="false" />
                </FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <table class="form">
        <tr>
            <td>Total</td>
            <td><asp:TextBox ID="txtRunningBalance" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Total Tax</td>
            <td><asp:TextBox ID="txtTotalTax" runat="server" ReadOnly="true"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Total Discount</td>
            <td><asp:TextBox ID="txtTotalDiscount" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Grand Total</td>
            <td><asp:TextBox ID="txtGrandTotal" runat="server" ReadOnly="true"></asp:TextBox></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnSave_OnClick" ValidationGroup="PR" />
    <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="lblShow_Click" CausesValidation="false" />
</asp:Content>
