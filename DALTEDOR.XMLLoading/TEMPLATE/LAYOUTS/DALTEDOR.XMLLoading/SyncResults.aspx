<%@ Page Language="C#" AutoEventWireup="true" Inherits="DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading.SyncResults, DALTEDOR.XMLLoading" %>
<html>
<head><title>Результаты синхронизации</title></head>
<body>
<form runat="server">
    <asp:Table ID="SyncResultsTable" runat="server" />
</form>
</body>
</html>
