<%@ Control Language="C#" %>
<%@ Register TagPrefix="SharePoint" Assembly="Microsoft.SharePoint" Namespace="Microsoft.SharePoint.WebControls" %>
<%@ Register TagPrefix="DALTEDOR" Assembly="DALTEDOR.LookupColumn" Namespace="DALTEDOR.LookupColumn.WebControls" %>
<%-- The rendering template of DualListItemsControl (DefaultTemplateName "DualListItemField"): the picker and the hidden value. --%>
<SharePoint:RenderingTemplate ID="DualListItemField" runat="server">
    <Template>
        <DALTEDOR:DualListItemsEntityEditor ID="DualListItemField" runat="server" />
        <input type="hidden" id="HiddenListItemFieldValue" runat="server" />
    </Template>
</SharePoint:RenderingTemplate>
