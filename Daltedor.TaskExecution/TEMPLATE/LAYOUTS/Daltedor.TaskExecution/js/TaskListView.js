// Поручения на главной странице отдела и в представлениях списка поручений. На странице отдела веб-часть поручений
// скрыта стилем, который ставит TaskViewSetup (по ее id из свойства сайта tasklistviewwebpartid): сотрудникам отдела
// (CheckUserInGroup) она показывается, остальным - текст «Об отделе». Над поручениями кнопки смены статуса выбранных
// поручений (ChangeTaskStatus); после переназначения открывается форма нового поручения.
ExecuteOrDelayUntilBodyLoaded(function () {
    var webUrl = _spPageContextInfo.webServerRelativeUrl.replace(/\/$/, '');
    var actions = { Accept: 'Принять в работу', Complete: 'Исполнить', Redirect: 'Переназначить', Cancel: 'Отклонить' };

    function request(method, url, data, done) {
        var xhr = new XMLHttpRequest();
        xhr.open(method, url, true);
        xhr.setRequestHeader('Accept', 'application/json;odata=verbose');
        xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        xhr.setRequestHeader('X-RequestDigest', document.getElementById('__REQUESTDIGEST').value);
        xhr.onreadystatechange = function () {
            if (xhr.readyState == 4) done(xhr.status == 200 ? JSON.parse(xhr.responseText) : null);
        };
        xhr.send(data ? JSON.stringify(data) : null);
    }

    // сервис отвечает строкой JSON (при ошибке - с ее текстом в result)
    function callService(operation, data, done) {
        request('POST', webUrl + '/_vti_bin/Daltedor.TaskExecution/TaskExecutionService.svc/' + operation, data, function (answer) {
            try { done(JSON.parse(answer) || {}); } catch (e) { done({ result: answer }); }
        });
    }

    function addButtons(place) {
        var bar = document.createElement('div');
        bar.className = 'taskbuttons';
        for (var action in actions) {
            var button = document.createElement('input');
            button.type = 'button';
            button.value = actions[action];
            button.onclick = (function (taskStatus) {
                return function () {
                    var items = SP.ListOperation.Selection.getSelectedItems(), taskIds = [];
                    for (var i = 0; i < items.length; i++) taskIds.push(String(items[i].id));
                    if (!taskIds.length) return alert('Выберите поручения');
                    callService('ChangeTaskStatus', { webUrl: _spPageContextInfo.webAbsoluteUrl, taskStatus: taskStatus, taskIds: taskIds, comment: '' }, function (answer) {
                        if (answer.result != 'OK') alert(answer.result);
                        else if (taskStatus == 'Redirect') window.location.href = answer.taskWebUrl.replace(/\/$/, '') + '/Lists/TaskExecutionList/NewForm.aspx';
                        else window.location.reload();
                    });
                };
            })(action);
            bar.appendChild(button);
        }
        place.parentNode.insertBefore(bar, place);
    }

    request('GET', webUrl + '/_api/web/allproperties', null, function (properties) {
        var webPartId = properties && properties.d.tasklistviewwebpartid;
        if (!webPartId) {
            // представление списка поручений
            var view = document.querySelector('.ms-listviewtable');
            if (view) addButtons(view);
            return;
        }
        callService('CheckUserInGroup', { webUrl: _spPageContextInfo.webAbsoluteUrl }, function (answer) {
            var parts = document.querySelectorAll(answer.result == 'True' ? 'div[id*="' + webPartId.substring(2) + '"]' : '.aboutDepartment');
            for (var i = 0; i < parts.length; i++) parts[i].style.display = 'block';
            var view = answer.result == 'True' && parts.length && parts[0].querySelector('.ms-listviewtable');
            if (view) addButtons(view);
        });
    });
});
