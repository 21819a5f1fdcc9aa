<%@ Page Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="Dalreza.aspx.cs" Inherits="BELLERIO.Administration.Dalreza" Title="Exception Log" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Exception Log</h2>
    <asp:GridView ID="grdLogException" runat="server" AutoGenerateColumns="true"
        OnRowCommand="grdLogException_RowCommand" OnRowDeleting="grdLogException_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="btnDelete" runat="server" CommandName="DeleteLog" CommandArgument='<%# Eval("MessageID") %>' CausesValidation="false" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
