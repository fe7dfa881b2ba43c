// Отметки «Нравится» в форме просмотра элемента (LikesSetting): число отметок над формой и кнопки ленты «Мне нравится»
// (пока элемент не отмечен) и «Мне не нравится» (снимает отметку), через сервис LikesService.svc.
(function () {
    // адрес страницы, по которому LikesHelper находит сайт и список
    var pageUrl = location.protocol + '//' + location.host + decodeURIComponent(location.pathname);
    var itemId = +GetUrlKeyValue('ID'), liked = null;

    function call(siteUrl, operation, data, done) {
        data.pageUrl = pageUrl;
        var xhr = new XMLHttpRequest();
        xhr.open('POST', siteUrl.replace(/\/$/, '') + '/_vti_bin/DALTEDOR.Typical/LikesService.svc/' + operation, true);
        xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        xhr.onreadystatechange = function () {
            if (xhr.readyState == 4 && xhr.status == 200) done(JSON.parse(xhr.responseText));
        };
        xhr.send(JSON.stringify(data));
    }

    function refresh() {
        call(_spPageContextInfo.webAbsoluteUrl, 'ItemIsLiked', { userID: _spPageContextInfo.userId, itemID: itemId }, function (answer) {
            liked = answer == 'True';
            RefreshCommandUI();
        });
        call(_spPageContextInfo.webAbsoluteUrl, 'NumberOfLikes', { itemID: itemId }, function (number) {
            var count = document.getElementById('likescount'), form = document.querySelector('table.ms-formtable');
            if (!count && form) {
                count = document.createElement('div');
                count.id = 'likescount';
                form.parentNode.insertBefore(count, form);
            }
            if (count) count.textContent = 'Нравится: ' + number;
        });
    }

    window.likeListItem = function (siteUrl, listId, id) {
        call(siteUrl, 'LikeItem', { userID: _spPageContextInfo.userId, itemID: +id || itemId }, refresh);
    };
    window.dislikeListItem = function (siteUrl, listId, id) {
        call(siteUrl, 'DislikeItem', { userID: _spPageContextInfo.userId, itemID: +id || itemId }, refresh);
    };
    window.enableLikes = function () { return liked === false; };
    window.enableDislikes = function () { return liked === true; };

    ExecuteOrDelayUntilBodyLoaded(refresh);
})();
