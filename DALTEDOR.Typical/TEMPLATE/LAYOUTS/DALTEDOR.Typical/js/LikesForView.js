// Отметки «Нравится» в представлении списка (LikesSetting): кнопки ленты «Мне нравится» и «Мне не нравится» для
// выбранных элементов и число отметок в строке каждого элемента, через сервис LikesService.svc.
(function () {
    // адрес страницы, по которому LikesHelper находит сайт и список
    var pageUrl = location.protocol + '//' + location.host + decodeURIComponent(location.pathname);

    // списки отметок есть только на корневом сайте семейства, и сервис вызывается на нем, на каком бы сайте ни был список
    function call(operation, data, done) {
        data.pageUrl = pageUrl;
        var xhr = new XMLHttpRequest();
        xhr.open('POST', _spPageContextInfo.siteAbsoluteUrl.replace(/\/$/, '') + '/_vti_bin/DALTEDOR.Typical/LikesService.svc/' + operation, true);
        xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        xhr.setRequestHeader('X-RequestDigest', document.getElementById('__REQUESTDIGEST').value);
        xhr.onreadystatechange = function () {
            if (xhr.readyState == 4 && xhr.status == 200) done(JSON.parse(xhr.responseText));
        };
        xhr.send(JSON.stringify(data));
    }

    // строка элемента: iid = "контекст,id элемента,тип"
    function showCounts() {
        var rows = document.querySelectorAll('tr[iid]'), ids = [];
        for (var i = 0; i < rows.length; i++) ids.push(+rows[i].getAttribute('iid').split(',')[1]);
        if (!ids.length) return;
        call('CountLikes', { ids: ids }, function (counts) {
            var byId = {};
            for (var i = 0; counts && i < counts.length; i++) byId[counts[i].ItemId] = counts[i].Count;
            for (i = 0; i < rows.length; i++) {
                var count = rows[i].querySelector('.likescount');
                if (!count) {
                    count = document.createElement('span');
                    count.className = 'likescount';
                    (rows[i].querySelector('.ms-vb-title') || rows[i].cells[rows[i].cells.length - 1]).appendChild(count);
                }
                count.textContent = ' Нравится: ' + (byId[ids[i]] || 0);
            }
        });
    }

    // элемент кнопки ленты, а в представлении - выбранные элементы
    function mark(operation, itemId) {
        var items = /^\d+$/.test(itemId) ? [{ id: itemId }] : SP.ListOperation.Selection.getSelectedItems(), left = items.length;
        for (var i = 0; i < items.length; i++)
            call(operation, { userID: _spPageContextInfo.userId, itemID: +items[i].id }, function () {
                if (--left == 0) showCounts();
            });
    }

    window.likeListItem = function (siteUrl, listId, itemId) { mark('LikeItem', itemId); };
    window.dislikeListItem = function (siteUrl, listId, itemId) { mark('DislikeItem', itemId); };
    window.enableLikes = window.enableDislikes = function () {
        return SP.ListOperation.Selection.getSelectedItems().length > 0;
    };

    ExecuteOrDelayUntilBodyLoaded(showCounts);
})();
