<%@ Control Language="C#" AutoEventWireup="true" Inherits="DALTEDOR.LookupColumn.WebControls.DualListItemsEditor, DALTEDOR.LookupColumn" %>
<%@ Register TagPrefix="SharePoint" Assembly="Microsoft.SharePoint" Namespace="Microsoft.SharePoint.WebControls" %>
<%-- The field settings of SPFieldDualListItem: the lookup target (web, list, column), its search settings, and the
     optional reverse column on the target list with its own settings. --%>
<table class="ms-authoringcontrols" width="100%">
    <tr>
        <td><asp:Label ID="lblCrossSiteLookupFieldTargetWeb" runat="server" Text="Сайт:" /></td>
        <td><asp:DropDownList ID="ddlCrossSiteLookupFieldTargetWeb" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCrossSiteLookupFieldTargetWeb_Changed" /></td>
    </tr>
    <tr>
        <td><asp:Label ID="lblCrossSiteLookupFieldTargetListTitle" runat="server" Text="Список:" /></td>
        <td><asp:DropDownList ID="ddlCrossSiteLookupFieldTargetList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCrossSiteLookupFieldTargetList_Changed" /></td>
    </tr>
    <tr>
        <td><asp:Label ID="lblCrossSiteLookupFieldTargetField" runat="server" Text="Столбец:" /></td>
        <td><asp:DropDownList ID="ddlCrossSiteLookupFieldTargetField" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCrossSiteLookupFieldTargetField_Changed" /></td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="Поля поиска:" /></td>
        <td>
            <asp:CheckBoxList ID="chkSearchFields" runat="server" />
            <SharePoint:InputFormCheckBoxListValidator ID="validatechkSearchFields" runat="server" ControlToValidate="chkSearchFields" ErrorMessage="Выберите хотя бы одно поле поиска." />
        </td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="Предел поиска:" /></td>
        <td><asp:DropDownList ID="ddlSearchLimit" runat="server" /></td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral3" runat="server" Text="Число строк:" /></td>
        <td><asp:DropDownList ID="ddlDefaultRows" runat="server" /></td>
    </tr>
    <tr>
        <td colspan="2">
            <asp:CheckBox ID="cbxAllowMultiValue" runat="server" Text="Разрешить несколько значений" />
            <span id="spanLengthWarning" runat="server" visible="false">В библиотеке документов длина значения ограничена 255 символами.</span>
        </td>
    </tr>
    <tr>
        <td colspan="2">
            <asp:CheckBox ID="cbxUnlimitedLengthInDocLib" runat="server" Text="Неограниченная длина в библиотеках документов" />
            <span id="spanDocLibWarning" runat="server" visible="false">Несколько значений в библиотеке документов не открываются в приложениях Office.</span>
        </td>
    </tr>
    <tr>
        <td colspan="2"><asp:CheckBox ID="chkCreateReverseField" runat="server" AutoPostBack="true" Text="Создать обратный столбец в целевом списке" OnCheckedChanged="chkCreateReverseField_CheckedChanged" /></td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral4" runat="server" Text="Название обратного столбца:" /></td>
        <td>
            <asp:TextBox ID="txtTargetLookupColumnName" runat="server" />
            <SharePoint:InputFormRequiredFieldValidator ID="validatetxtTargetLookupColumnName" runat="server" ControlToValidate="txtTargetLookupColumnName" ErrorMessage="Введите название обратного столбца." />
        </td>
    </tr>
    <tr>
        <td><asp:Label ID="lblCrossSiteLookupFieldTargetFieldTarget" runat="server" Text="Столбец обратного столбца:" /></td>
        <td><asp:DropDownList ID="ddlCrossSiteLookupFieldTargetFieldTarget" runat="server" /></td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral5" runat="server" Text="Поля поиска обратного столбца:" /></td>
        <td>
            <asp:CheckBoxList ID="chkSearchFieldsTarget" runat="server" />
            <SharePoint:InputFormCheckBoxListValidator ID="validatechkSearchFieldsTarget" runat="server" ControlToValidate="chkSearchFieldsTarget" ErrorMessage="Выберите хотя бы одно поле поиска." />
        </td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral6" runat="server" Text="Предел поиска обратного столбца:" /></td>
        <td><asp:DropDownList ID="ddlSearchLimitTarget" runat="server" /></td>
    </tr>
    <tr>
        <td><SharePoint:EncodedLiteral ID="EncodedLiteral7" runat="server" Text="Число строк обратного столбца:" /></td>
        <td><asp:DropDownList ID="ddlDefaultRowsTarget" runat="server" /></td>
    </tr>
    <tr>
        <td colspan="2">
            <asp:CheckBox ID="cbxAllowMultiValueTarget" runat="server" Text="Разрешить несколько значений в обратном столбце" />
            <span id="spanLengthWarningTarget" runat="server" visible="false">В библиотеке документов длина значения ограничена 255 символами.</span>
        </td>
    </tr>
    <tr>
        <td colspan="2">
            <asp:CheckBox ID="cbxUnlimitedLengthInDocLibTarget" runat="server" Text="Неограниченная длина обратного столбца в библиотеках документов" />
            <span id="spanDocLibWarningTarget" runat="server" visible="false">Несколько значений в библиотеке документов не открываются в приложениях Office.</span>
            <SharePoint:EncodedLiteral ID="EncodedLiteral8" runat="server" />
        </td>
    </tr>
</table>
