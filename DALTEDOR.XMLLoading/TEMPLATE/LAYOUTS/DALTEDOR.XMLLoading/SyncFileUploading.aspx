<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading.SyncFileUploading, DALTEDOR.XMLLoading" %>
<html>
<head><title>Загрузка файлов синхронизации</title></head>
<body>
<form runat="server" enctype="multipart/form-data">
    <asp:Label ID="lblError" runat="server" />
    <table>
    <asp:Repeater ID="rptMain" runat="server">
        <ItemTemplate>
            <%-- one data-bound literal holding the title and the hidden ID, as the page reads it back (Mono splits a
                 literal at each expression, so the pieces are joined in one expression) --%>
            <tr><td><%# "<span>" + Eval("List_Settings_Title") + "</span></td><td><span class=\"List_Settings_Id\" style=\"display:none\">" + Eval("ID") + "</span>" + Eval("FilePath") %></td><td>
            <asp:FileUpload ID="fuFile" runat="server" /></td></tr>
        </ItemTemplate>
    </asp:Repeater>
    </table>
    <asp:Button ID="btnStartSync" runat="server" Text="Синхронизировать" OnClick="btnStartSync_Click" />
</form>
</body>
</html>
