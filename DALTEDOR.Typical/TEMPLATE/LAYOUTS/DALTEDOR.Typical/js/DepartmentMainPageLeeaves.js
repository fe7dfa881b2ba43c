// Главная страница отдела: блок «Отсутствующие сотрудники» (#leaves) - записи календаря «Отсутствующие сотрудники»
// корневого сайта, идущие сейчас, о сотрудниках подразделений этого сайта (как в DepartmentMainPage.js: «Название
// подсайта отдела» - имя этого сайта).
ExecuteOrDelayUntilBodyLoaded(function () {
    var div = document.getElementById('leaves');
    if (!div) return;
    var lists = _spPageContextInfo.siteServerRelativeUrl.replace(/\/$/, '') + "/_api/web/lists/getbytitle('";
    var name = _spPageContextInfo.webServerRelativeUrl.split('/').pop().replace(/'/g, "''");
    var now = new Date().toISOString();

    function get(url, done) {
        var xhr = new XMLHttpRequest();
        xhr.open('GET', url, true);
        xhr.setRequestHeader('Accept', 'application/json;odata=verbose');
        xhr.onreadystatechange = function () {
            if (xhr.readyState == 4 && xhr.status == 200) done(JSON.parse(xhr.responseText).d.results);
        };
        xhr.send();
    }

    get(lists + "Структура компании')/items?$select=Id&$filter=DepartmentSubsiteName eq '" + name + "'", function (departments) {
        if (!departments.length) return;
        var filter = [];
        for (var i = 0; i < departments.length; i++) filter.push('DepartmentLookupId eq ' + departments[i].Id);
        get(lists + "Адресная книга')/items?$select=Id&$top=5000&$filter=" + filter.join(' or '), function (people) {
            var employees = {};
            for (var i = 0; i < people.length; i++) employees[people[i].Id] = true;
            get(lists + "Отсутствующие сотрудники')/items?$select=Title,EmployeeId,EndDate&$filter=EventDate le datetime'" + now +
                "' and EndDate ge datetime'" + now + "'", function (leaves) {
                for (var i = 0; i < leaves.length; i++) {
                    if (!employees[leaves[i].EmployeeId]) continue;
                    // Название записи: "ФИО (причина)", его ставит EmployeeLeavesReceiver
                    var leave = document.createElement('div');
                    leave.className = 'leave';
                    leave.textContent = leaves[i].Title + ', до ' + new Date(leaves[i].EndDate).toLocaleDateString();
                    div.appendChild(leave);
                }
            });
        });
    });
});
