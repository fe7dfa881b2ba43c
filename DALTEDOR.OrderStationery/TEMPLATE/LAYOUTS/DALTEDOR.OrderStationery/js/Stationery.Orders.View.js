// Заказы канцтоваров: кнопка ленты «Бланк заказа» выгружает бланк выбранных заказов (StationeryReport.aspx).
function generateReport() {
    var items = SP.ListOperation.Selection.getSelectedItems(), ids = [];
    for (var i = 0; i < items.length; i++) ids.push(items[i].id);
    window.location.href = _spPageContextInfo.webServerRelativeUrl.replace(/\/$/, '') +
        '/_layouts/15/DALTEDOR.OrderStationery/StationeryReport.aspx?orderId=' + ids.join(',');
}

// кнопка доступна, когда выбран хотя бы один заказ
function checkOrderEnable() {
    return SP.ListOperation.Selection.getSelectedItems().length > 0;
}
