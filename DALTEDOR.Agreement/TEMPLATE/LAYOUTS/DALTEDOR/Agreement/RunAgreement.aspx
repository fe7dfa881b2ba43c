<%@ Page Language="C#" Inherits="DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement.RunAgreement, DALTEDOR.Agreement" AutoEventWireup="true" %>
<%-- Choice of a process for the selected items (?List={ListId}&ID=1,2): the form starts it on ProcessAgreementRunningResultsPage. --%>
<h2>Запуск процесса согласования</h2>
<asp:Label ID="lblError" runat="server" />
<asp:Label ID="lblCheckProcessAgreement" runat="server" />
<form action="ProcessAgreementRunningResultsPage.aspx" method="get">
<input type="hidden" name="List" value="<%: Request.QueryString["List"] %>" />
<input type="hidden" name="ID" value="<%: Request.QueryString["ID"] %>" />
<div id="ProcessesAgreement" runat="server">
<asp:Repeater ID="rptAgreementProcesses" runat="server"><ItemTemplate>
<label><input type="radio" name="ProcessID" value="<%# Eval("ID") %>" /> <%# Eval("Title") %></label><br />
</ItemTemplate></asp:Repeater>
</div>
<div id="StagesAgreement" runat="server">
<ol><asp:Repeater ID="rptStagesAgreement" runat="server"><ItemTemplate>
<li><%# Eval("Title") %> (<%# Eval("Type") %>)</li>
</ItemTemplate></asp:Repeater></ol>
</div>
<input type="submit" value="Запустить" />
</form>
