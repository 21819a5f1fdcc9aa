<%@ Page Title="Third Level COA" Language="C#" MasterPageFile="~/Master.Master" AutoEventWireup="true" CodeBehind="ThirdLevelCOA.aspx.cs" Inherits="BELLERIO.Accounts.ThirdLevelCOA" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Third Level COA</h2>
    <table class="form">
        <tr>
            <td>ID</td>
            <td><asp:TextBox ID="txtThirdLevelCOAID" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtThirdLevelCOAName" runat="server" MaxLength="100"></asp:TextBox></td>
        </tr>
        <tr>
            <td>Second Level</td>
            <td><asp:DropDownList ID="txtSecondLevelCOA" runat="server"></asp:DropDownList></td>
        </tr>
    </table>
    <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <p>Search: <asp:TextBox ID="search_textbox" runat="server" onkeyup="filterGrid(this)"></asp:TextBox></p>
    <asp:GridView ID="grdThirdLevelCOA" runat="server" AutoGenerateColumns="false" AllowPaging="false"
        OnSelectedIndexChanged="grdThirdLevelCOA_SelectedIndexChanged" OnRowCommand="grdThirdLevelCOA_RowCommand"
        OnRowDeleting="grdThirdLevelCOA_RowDeleting" OnPageIndexChanging="grdThirdLevelCOA_PageIndexChanging">
        <Columns>
            <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
            <asp:BoundField DataField="ThirdLevelCOAID" HeaderText="ID" />
            <asp:BoundField DataField="ThirdLevelCOAName" HeaderText="Name" />
            <asp:BoundField DataField="SecondLevelCOA" HeaderText="Second Level" />
        </Columns>
    </asp:GridView>
    <script>
        // Shows only the grid rows whose text contains what is typed in the search box.
        function filterGrid(box) {
            var rows = document.getElementById('<%= grdThirdLevelCOA.ClientID %>').rows, text = box.value.toLowerCase();
            for (var i = 1; i < rows.length; i++) rows[i].style.display = rows[i].innerText.toLowerCase().indexOf(text) < 0 ? 'none' : '';
        }
    </script>
</asp:Content>
