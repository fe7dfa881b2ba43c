<%@ Page Language="C#" Inherits="DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement.AgreementSettings, DALTEDOR.Agreement" AutoEventWireup="true" %>
<%-- Settings of a list (?ListID={ListId}): switches approval on or off. --%>
<h2>Согласование</h2>
<form id="formSettings" runat="server">
<asp:Label ID="lblEnablingAgreement" runat="server" Text="Согласование элементов списка" />
<asp:Button ID="btnChangeEnabling" runat="server" Text="Включить согласование для списка" OnClick="btnChangeEnabling_Click" />
<asp:Label ID="lblError" runat="server" />
</form>
