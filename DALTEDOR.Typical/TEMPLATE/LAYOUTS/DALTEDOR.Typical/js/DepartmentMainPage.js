// Главная страница отдела: блок «Контакты» (#structure) - подразделения «Структуры компании» корневого сайта, у которых
// «Название подсайта отдела» - имя этого сайта, и их сотрудники из адресной книги с отметкой «Отображать на странице
// подразделения».
ExecuteOrDelayUntilBodyLoaded(function () {
    var div = document.getElementById('structure');
    if (!div) return;
    var lists = _spPageContextInfo.siteServerRelativeUrl.replace(/\/$/, '') + "/_api/web/lists/getbytitle('";
    var name = _spPageContextInfo.webServerRelativeUrl.split('/').pop().replace(/'/g, "''");

    function get(url, done) {
        var xhr = new XMLHttpRequest();
        xhr.open('GET', url, true);
        xhr.setRequestHeader('Accept', 'application/json;odata=verbose');
        xhr.onreadystatechange = function () {
            if (xhr.readyState == 4 && xhr.status == 200) done(JSON.parse(xhr.responseText).d.results);
        };
        xhr.send();
    }

    function line(className, text, parent) {
        var element = document.createElement('div');
        element.className = className;
        element.textContent = text;
        parent.appendChild(element);
        return element;
    }

    get(lists + "Структура компании')/items?$select=Id,Title&$filter=DepartmentSubsiteName eq '" + name + "' and IsOnDepartmentPage eq 1", function (departments) {
        for (var i = 0; i < departments.length; i++) {
            var department = line('department', departments[i].Title, div);
            get(lists + "Адресная книга')/items?$select=Title,FirstName,JobTitle,WorkPhone,Email&$filter=DepartmentLookupId eq " +
                departments[i].Id + ' and IsOnDepartmentPage eq 1', (function (department) {
                return function (people) {
                    for (var j = 0; j < people.length; j++) {
                        var p = people[j];
                        line('contact', [p.Title + ' ' + (p.FirstName || ''), p.JobTitle, p.WorkPhone, p.Email].filter(Boolean).join(', '), department);
                    }
                };
            })(department));
        }
    });
});
