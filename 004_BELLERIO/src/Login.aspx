<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="BELLERIO.Login" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BELLERIO - Log in</title>
    <style>
        body { font-family: sans-serif; margin: 0; background: #f2f2f2; }
        .login { width: 320px; margin: 80px auto; padding: 24px; background: #fff; border: 1px solid #ccc; }
        .login h1 { margin-top: 0; font-size: 22px; }
        .login label { display: block; margin-top: 10px; }
        .login input[type=text], .login input[type=password] { width: 100%; box-sizing: border-box; padding: 6px; }
        .login input[type=submit] { margin-top: 16px; padding: 6px 20px; }
        #message { display: none; margin-bottom: 10px; padding: 8px; }
        #message.Error { display: block; background: #f8d7da; }
        #message.Warning { display: block; background: #fff3cd; }
        #message.Success, #message.Info { display: block; background: #d4edda; }
    </style>
    <script>
        // Common.ShowMessage registers a call of ShowMessage(text, type) on the page.
        function ShowMessage(message, type) {
            var box = document.getElementById('message');
            box.className = type;
            box.textContent = message;
        }
    </script>
</head>
<body>
    <form id="loginform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div class="login">
            <h1>BELLERIO</h1>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    <div id="message"></div>
                    <label for="txtUsername">User name</label>
                    <asp:TextBox ID="txtUsername" runat="server" />
                    <label for="txtPassword">Password</label>
                    <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                    <asp:Button ID="btnLogin" runat="server" Text="Log in" OnClick="btnLogin_OnClick" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdateProgress ID="dvProgressBar" runat="server" AssociatedUpdatePanelID="UpdatePanel1">
                <ProgressTemplate>Please wait...</ProgressTemplate>
            </asp:UpdateProgress>
        </div>
    </form>
</body>
</html>
