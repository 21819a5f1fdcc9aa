<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NotFound.aspx.cs" Inherits="BELLERIO.NotFound" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>BELLERIO - Page not found</title>
</head>
<body>
    <h1>Page not found</h1>
    <p>The page does not exist, or you have no right to view it.</p>
    <p><a href="<%= ResolveUrl("~/Default.aspx") %>">Back to the start page</a></p>
</body>
</html>
