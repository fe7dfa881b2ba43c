// Дни рождения на главной странице портала (welcome.aspx): заполняет #birthdays веб-части DaltedorBirthday из адресной
// книги корневого сайта (поля BdDay и BdMonth заполняет PhonesEventReceiver). Показываются дни рождения этой недели;
// если их нет, а в веб-части включен показ ближайшей даты (hiddenInpValue = "1"), то дни рождения ближайшей даты.
ExecuteOrDelayUntilBodyLoaded(function () {
    var div = document.getElementById('birthdays');
    if (!div) return;

    var xhr = new XMLHttpRequest();
    xhr.open('GET', _spPageContextInfo.siteServerRelativeUrl.replace(/\/$/, '') +
        "/_api/web/lists/getbytitle('Адресная книга')/items?$select=Title,FirstName,JobTitle,Birthday,BdDay,BdMonth&$top=5000", true);
    xhr.setRequestHeader('Accept', 'application/json;odata=verbose');
    xhr.onreadystatechange = function () {
        if (xhr.readyState != 4 || xhr.status != 200) return;

        // сотрудники по дню рождения "месяц.день"; без даты рождения у записи стоит условное 30 декабря
        var byDay = {}, items = JSON.parse(xhr.responseText).d.results;
        for (var i = 0; i < items.length; i++) {
            if (!items[i].Birthday) continue;
            var key = parseInt(items[i].BdMonth, 10) + '.' + items[i].BdDay;
            (byDay[key] = byDay[key] || []).push(items[i]);
        }

        function add(date) {
            var people = byDay[(date.getMonth() + 1) + '.' + date.getDate()] || [];
            for (var j = 0; j < people.length; j++) {
                var line = document.createElement('div');
                line.className = 'birthday';
                line.textContent = ('0' + date.getDate()).slice(-2) + '.' + ('0' + (date.getMonth() + 1)).slice(-2) + ' ' +
                    people[j].Title + ' ' + (people[j].FirstName || '') + (people[j].JobTitle ? ', ' + people[j].JobTitle : '');
                div.appendChild(line);
            }
            return people.length;
        }

        // неделя с понедельника
        var today = new Date(), found = 0;
        var day = new Date(today.getFullYear(), today.getMonth(), today.getDate() - (today.getDay() + 6) % 7);
        for (i = 0; i < 7; i++, day.setDate(day.getDate() + 1)) found += add(day);

        if (found || hiddenInpValue != '1') return;
        day = new Date(today.getFullYear(), today.getMonth(), today.getDate());
        for (i = 0; i < 366 && !add(day); i++) day.setDate(day.getDate() + 1);
    };
    xhr.send();
});
