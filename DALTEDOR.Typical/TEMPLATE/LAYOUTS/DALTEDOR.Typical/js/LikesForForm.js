// Отметки «Нравится» в форме просмотра элемента (LikesSetting): число отметок над формой и кнопки ленты «Мне нравится»
// (пока элемент не отмечен) и «Мне не нравится» (снимает отметку), через сервис LikesService.svc.
(function () {
    // адрес страницы, по которому LikesHelper находит сайт и список
    var pageUrl = location.protocol + '//' + location.host + decodeURIComponent(location.pathname);
    var itemId = +GetUrlKeyValue('ID'), liked = null;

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

    function refresh() {
        call('ItemIsLiked', { userID: _spPageContextInfo.userId, itemID: itemId }, function (answer) {
            liked = answer == 'True';
            RefreshCommandUI();
        });
        call('NumberOfLikes', { itemID: itemId }, function (number) {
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
        call('LikeItem', { userID: _spPageContextInfo.userId, itemID: +id || itemId }, refresh);
    };
    window.dislikeListItem = function (siteUrl, listId, id) {
        call('DislikeItem', { userID: _spPageContextInfo.userId, itemID: +id || itemId }, refresh);
    };
    window.enableLikes = function () { return liked === false; };
    window.enableDislikes = function () { return liked === true; };

    ExecuteOrDelayUntilBodyLoaded(refresh);
})();
