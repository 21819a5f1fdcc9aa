<%@ Page Title="Purchase Return" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="PurchaseReturn.aspx.cs" Inherits="BELLERIO.Purchase.PurchaseReturn" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Purchase Return</h2>
    <div class="toolbar">
        <asp:LinkButton ID="lblAdd" runat="server" OnClick="Add">Add</asp:LinkButton>
        <asp:LinkButton ID="lblFind" runat="server" OnClick="Find">Find</asp:LinkButton>
        <asp:LinkButton ID="lblEdit" runat="server" OnClick="Edit">Edit</asp:LinkButton>
        <asp:LinkButton ID="lblFirst" runat="server" OnClick="First">First</asp:LinkButton>
        <asp:LinkButton ID="lblPrevious" runat="server" OnClick="Previous">Previous</asp:LinkButton>
        <asp:LinkButton ID="lblNext" runat="server" OnClick="Next">Next</asp:LinkButton>
        <asp:LinkButton ID="lblLast" runat="server" OnClick="Last">Last</asp:LinkButton>
    </div>
    <table class="form">
        <tr>
            <td>Return No.</td>
            <td><asp:TextBox ID="txtPRID" runat="server" AutoPostBack="true" OnTextChanged="txtPRID_TextChanged"></asp:TextBox></td>
            <td>Return Date</td>
            <td><asp:TextBox ID="txtPOReturnDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Return Type</td>
            <td><asp:DropDownList ID="txtReturnType" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="txtReturnType_TextChanged">
                    <asp:ListItem Value="" Text=""></asp:ListItem>
                    <asp:ListItem Value="PO" Text="Purchase Order"></asp:ListItem>
                    <asp:ListItem Value="GRN" Text="Goods Receipt Note"></asp:ListItem>
                </asp:DropDownList></td>
            <td>Document</td>
            <td><asp:DropDownList ID="txtPOID" runat="server" CssClass="select2 form-control" AutoPostBack="true" OnSelectedIndexChanged="txtPOID_TextChanged"></asp:DropDownList></td>
        </tr>
        <tr>
            <td>Supplier</td>
            <td><asp:DropDownList ID="txtSupplier" runat="server" CssClass="select2 form-control"></asp:DropDownList></td>
            <td>Warehouse</td>
            <td><asp:DropDownList ID="txtWareHouse" runat="server" CssClass="select2 form-control"></asp:DropDownList></td>
        </tr>
        <tr>
            <td>Document Date</td>
            <td><asp:TextBox ID="txtPODate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td>
            <td>Ref Date</td>
            <td><asp:TextBox ID="txtRefDate" runat="server" CssClass="date-picker myInput"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Remarks</td>
            <td colspan="3"><asp:TextBox ID="txtRemarks" runat="server"></asp:TextBox></td>
        </tr>
    </table>

    <asp:GridView ID="grdPurchaseReturn" runat="server" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true"
        OnRowCommand="grdPurchaseReturn_RowCommand" OnPageIndexChanging="grdPurchaseReturn_PageIndexChanging"
        OnRowEditing="grdPurchaseReturn_RowEditing" OnRowUpdating="grdPurchaseReturn_RowUpdating"
        OnRowCancelingEdit="grdPurchaseReturn_RowCancelingEdit" OnRowDataBound="grdPurchaseReturn_OnRowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Doc No.">
                <ItemTemplate><%# Eval("POID") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("ProductCode") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCode" runat="server"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Product">
                <ItemTemplate><%# Eval("Name") %></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="txtName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="txtCode_OnSelectedIndexChanged"></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Unit Price">
                <ItemTemplate><%# Eval("UnitPrice") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtUnitPrice" runat="server"></asp:TextBox></FooterTemplate>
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
                <FooterTemplate><asp:TextBox ID="txtBrand" runat="server"></asp:TextBox><asp:TextBox ID="txtModel" runat="server" Visible="false"></asp:TextBox></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Tax %">
                <ItemTemplate><%# Eval("Tax") %></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTotalTax" runat="server"></asp:TextBox></FooterTemplate>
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
                    <asp:ImageButton ID="btnEdit" runat="server" CommandName="EditRow" AlternateText="Edit" />
                    <asp:Button ID="btnDelete" runat="server" CommandName="DeleteRow" Text="Delete" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:Button ID="btnUpdate" runat="server" CommandName="UpdateRow" Text="Update" />
                    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="lblCancel_OnClick" />
                </EditItemTemplate>
                <FooterTemplate>
                    <asp:Button ID="btnInsert" runat="server" CommandName="InsertRow" Text="Add" />
                </FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <table class="form">
        <tr>
            <td>Total Amount</td>
            <td><asp:TextBox ID="txtTotalAmount" runat="server"></asp:TextBox></td>
            <td>Total Discount</td>
            <td><asp:TextBox ID="txtTotalDiscount" runat="server"></asp:TextBox></td>
            <td>Running Balance</td>
            <td><asp:TextBox ID="txtRunningBalance" runat="server" ReadOnly="true"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Total Tax</td>
            <td><asp:TextBox ID="txtTotalTax" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td>Grand Total</td>
            <td><asp:TextBox ID="txtGrandTotal" runat="server" ReadOnly="true"></asp:TextBox></td>
            <td></td>
            <td></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnSave_OnClick" />
    <asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="lblShow_Click" />
</asp:Content>
