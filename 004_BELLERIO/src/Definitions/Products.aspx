<%@ Page Title="Products" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="Products.cs" Inherits="BELLERIO.Definitions.Products" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Products</h2>
    <asp:HiddenField ID="hidtab" runat="server" Value="tab_addProduct" />
    <asp:UpdatePanel ID="upanel" runat="server">
        <ContentTemplate>
            <div id="tab_addProduct">
                <h3>Add product</h3>
                <table>
                    <tr>
                        <td>Product Code</td>
                        <td><asp:TextBox ID="txtProductID" runat="server" MaxLength="30" /></td>
                        <td>Product Name</td>
                        <td><asp:TextBox ID="txtProductName" runat="server" MaxLength="150" /></td>
                    </tr>
                    <tr>
                        <td>Brand</td>
                        <td><asp:DropDownList ID="txtBrand" runat="server" /></td>
                        <td>Opening Quantity</td>
                        <td><asp:TextBox ID="txtProductOpening" runat="server" /></td>
                    </tr>
                    <tr>
                        <td>Unit of Purchase</td>
                        <td><asp:TextBox ID="txtUOMPurchase" runat="server" MaxLength="20" /></td>
                        <td>Unit of Sale</td>
                        <td><asp:TextBox ID="txtUOMSale" runat="server" MaxLength="20" /></td>
                    </tr>
                    <tr>
                        <td>Max Limit</td>
                        <td><asp:TextBox ID="txtMaxLimit" runat="server" /></td>
                        <td>Min Limit</td>
                        <td><asp:TextBox ID="txtMinLimit" runat="server" /></td>
                    </tr>
                </table>
                <h4>Opening stock by warehouse and batch</h4>
                <asp:GridView ID="grdProductOpening" runat="server" AutoGenerateColumns="false" ShowFooter="true"
                    OnRowCommand="grdProductOpening_RowCommand" OnPageIndexChanging="grdProductOpening_PageIndexChanging"
                    OnRowEditing="grdProductOpening_RowEditing" OnRowUpdating="grdProductOpening_RowUpdating"
                    OnRowCancelingEdit="grdProductOpening_RowCancelingEdit" OnRowDataBound="grdProductOpening_RowDataBound">
                    <Columns>
                        <asp:TemplateField HeaderText="Warehouse">
                            <ItemTemplate><%# Eval("WarehouseName") %></ItemTemplate>
                            <FooterTemplate>
                                <asp:DropDownList ID="txtWareHouseName" runat="server" OnSelectedIndexChanged="txtWareHouseName_SelectedIndexChanged" />
                            </FooterTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Batch No">
                            <ItemTemplate><%# Eval("BatchNo") %></ItemTemplate>
                            <EditItemTemplate>
                                <asp:TextBox ID="txtBatchNo" runat="server" MaxLength="50" Text='<%# Eval("BatchNo") %>' />
                            </EditItemTemplate>
                            <FooterTemplate>
                                <asp:TextBox ID="txtBatchNo" runat="server" MaxLength="50" />
                            </FooterTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Quantity">
                            <ItemTemplate><%# Eval("ProductBalance") %></ItemTemplate>
                            <EditItemTemplate>
                                <asp:TextBox ID="txtProductBalance" runat="server" Text='<%# Eval("ProductBalance") %>' />
                            </EditItemTemplate>
                            <FooterTemplate>
                                <asp:TextBox ID="txtProductBalance" runat="server" OnTextChanged="txtProductBalance_TextChanged" />
                            </FooterTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField>
                            <ItemTemplate>
                                <asp:ImageButton ID="btnEditRow" runat="server" CommandName="EditRow" AlternateText="Edit" />
                                <asp:Button ID="btnDeleteRow" runat="server" CommandName="DeleteRow" Text="Remove" />
                            </ItemTemplate>
                            <EditItemTemplate>
                                <asp:Button ID="btnUpdateRow" runat="server" CommandName="UpdateRow" Text="Update" />
                                <asp:Button ID="btnCancelRow" runat="server" CommandName="CancelRow" Text="Cancel" />
                            </EditItemTemplate>
                            <FooterTemplate>
                                <asp:Button ID="btnInsertRow" runat="server" CommandName="InsertRow" Text="Add Row" />
                            </FooterTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
                <p>
                    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_OnClick" />
                    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
                </p>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div id="tab_productList">
                <h3>Product list</h3>
                <p>Search: <asp:TextBox ID="search_textbox" runat="server" /></p>
                <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
                    OnSelectedIndexChanged="GridView1_SelectedIndexChanged" OnRowCommand="GridView1_OnRowCommand"
                    OnRowDeleting="GridView1_OnRowDeleting" OnPageIndexChanging="GridView1_OnPageIndexChanging">
                    <Columns>
                        <asp:CommandField ShowSelectButton="true" SelectText="Edit" ShowDeleteButton="true" />
                        <asp:BoundField DataField="PK_ProductID" HeaderText="Code" />
                        <asp:BoundField DataField="ProductName" HeaderText="Name" />
                        <asp:BoundField DataField="Brand" HeaderText="Brand ID" />
                        <asp:BoundField DataField="BrandName" HeaderText="Brand" />
                        <asp:BoundField DataField="UnitPrice" HeaderText="Unit Price" />
                        <asp:BoundField DataField="TaxPer" HeaderText="Tax %" />
                        <asp:BoundField DataField="PurchaseRate" HeaderText="Purchase Rate" />
                        <asp:BoundField DataField="PurchaseDiscPer" HeaderText="Purchase Disc %" />
                        <asp:BoundField DataField="MaxLimit" HeaderText="Max Limit" />
                        <asp:BoundField DataField="MinLimit" HeaderText="Min Limit" />
                        <asp:BoundField DataField="UOMSale" HeaderText="Unit of Sale" />
                        <asp:BoundField DataField="UOMPurchase" HeaderText="Unit of Purchase" />
                        <asp:BoundField DataField="ProductOpening" HeaderText="Opening" />
                    </Columns>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
