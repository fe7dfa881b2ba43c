// Дерево подразделений (веб-часть DaltedorDepartmentTree): разметку дерева (#jsTreeStaffList, ul/li с <a data-url>)
// строит сервер, здесь узлы сворачиваются до глубины из настроек веб-части, название подразделения открывает его
// карточку, а поиск оставляет подразделения, в названии которых есть введенный текст.
var daltedor = daltedor || {};
daltedor.phones = daltedor.phones || {};

daltedor.phones.createTree = function () {
    var items = document.getElementById('jsTreeStaffList').getElementsByTagName('li');
    for (var i = 0; i < items.length; i++) {
        var link = items[i].getElementsByTagName('a')[0];
        link.href = link.getAttribute('data-url');

        var children = items[i].getElementsByTagName('ul')[0];
        if (!children) continue;

        // глубина узла: число li над ним
        var depth = 0;
        for (var parent = items[i].parentNode; parent.id != 'jsTreeStaffList'; parent = parent.parentNode)
            if (parent.tagName == 'LI') depth++;

        var toggle = document.createElement('span');
        toggle.className = 'treetoggle';
        toggle.style.cursor = 'pointer';
        toggle.onclick = (function (list, sign) {
            return function () {
                list.style.display = list.style.display == 'none' ? '' : 'none';
                sign.textContent = list.style.display == 'none' ? '+ ' : '− ';
            };
        })(children, toggle);
        children.style.display = depth + 1 < daltedor.phones.getTreeOpenDepthValue() ? '' : 'none';
        toggle.textContent = children.style.display == 'none' ? '+ ' : '− ';
        items[i].insertBefore(toggle, link);
    }
};

daltedor.phones.keyUpHandler = function (e) {
    var text = daltedor.phones.getSearchValue().toLowerCase();

    // узел виден, если подходит он сам или кто-то из подчиненных; найденные ветви раскрываются
    function filter(item) {
        var found = item.getElementsByTagName('a')[0].textContent.toLowerCase().indexOf(text) >= 0;
        var children = item.getElementsByTagName('ul')[0];
        if (children) {
            var inside = false;
            for (var child = children.firstChild; child; child = child.nextSibling)
                if (child.tagName == 'LI' && filter(child)) inside = true;
            if (inside && text) {
                children.style.display = '';
                item.getElementsByTagName('span')[0].textContent = '− ';
            }
            found = found || inside;
        }
        item.style.display = found || !text ? '' : 'none';
        return found;
    }

    var roots = document.getElementById('jsTreeStaffList').getElementsByTagName('ul')[0];
    for (var root = roots ? roots.firstChild : null; root; root = root.nextSibling)
        if (root.tagName == 'LI') filter(root);
};

// Разметка веб-части вызывает createTree, когда загрузчик SharePoint сообщит о jquery-1.9.1.js и jquery.jstree.js;
// эти библиотеки о себе не сообщают, а дереву плагин не нужен: сообщаем о них здесь
SP.SOD.notifyScriptLoadedAndExecuteWaitingJobs('jquery-1.9.1.js');
SP.SOD.notifyScriptLoadedAndExecuteWaitingJobs('jquery.jstree.js');
