<%@ Control Language="C#" AutoEventWireup="true" Inherits="DALTEDOR.OrderStationery.StationeryWP.StationeryWPUserControl, DALTEDOR.OrderStationery" %>
<asp:HiddenField ID="hdnOrder" runat="server" />
<asp:LinkButton ID="btnCreate" runat="server" Text="Оформить заказ" OnClick="btnCreate_Click" />
