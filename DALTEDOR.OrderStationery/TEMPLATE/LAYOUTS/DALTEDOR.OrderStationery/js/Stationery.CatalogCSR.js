// Каталог канцтоваров: в каждой строке представления поле количества. Перед отправкой заказа кнопкой «Оформить заказ»
// веб-части «Ваш заказ» количества пишутся в ее поле hdnOrder в виде "id,количество;id,количество;", как разбирает
// его StationeryWPUserControl.
ExecuteOrDelayUntilBodyLoaded(function () {
    var order = document.querySelector('input[id$=hdnOrder]');
    var button = document.querySelector('a[id$=btnCreate]');
    if (!order || !button) return;

    // строка элемента: iid = "контекст,id элемента,тип"
    var rows = document.querySelectorAll('tr[iid]'), counts = [];
    for (var i = 0; i < rows.length; i++) {
        var count = document.createElement('input');
        count.type = 'text';
        count.size = 3;
        count.title = 'Количество';
        count.setAttribute('data-id', rows[i].getAttribute('iid').split(',')[1]);
        rows[i].insertCell(-1).appendChild(count);
        counts.push(count);
    }

    button.onclick = function () {
        var byId = {}, value = '';
        for (var i = 0; i < counts.length; i++) {
            var n = parseInt(counts[i].value, 10);
            if (n > 0) byId[counts[i].getAttribute('data-id')] = (byId[counts[i].getAttribute('data-id')] || 0) + n;
        }
        for (var id in byId) value += id + ',' + byId[id] + ';';
        order.value = value;
    };
});
