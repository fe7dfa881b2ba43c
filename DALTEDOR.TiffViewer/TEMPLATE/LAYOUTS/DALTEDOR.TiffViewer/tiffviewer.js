// Просмотр вложений TIFF и JPEG элемента (веб-часть TiffViewer): выбор файла, листание страниц кнопками и страница
// картинкой, которую отдает ShowAttachmentPage.aspx. model - вложения [{ filename, pagecount }], list - id списка,
// item - id элемента.
(function ($) {
    $.fn.tiffviewer = function (options) {
        var viewer = this, model = options.model, file = 0, page = 0;
        var pageUrl = _spPageContextInfo.webServerRelativeUrl.replace(/\/$/, '') + '/_layouts/15/DALTEDOR.TiffViewer/ShowAttachmentPage.aspx';

        if (!model.length) {
            viewer.find('.tiffempty').show();
            return this;
        }

        var select = viewer.find('.tiffselect').empty();
        $.each(model, function (i, attachment) {
            $('<option>').val(i).text(attachment.filename).appendTo(select);
        });

        // файл, который не удалось открыть, приходит без страниц
        function show() {
            var attachment = model[file];
            viewer.find('.tiffpaginginfo').text((attachment.pagecount ? page + 1 : 0) + '/' + attachment.pagecount);
            viewer.find('.tiffcontent').toggle(attachment.pagecount > 0);
            if (attachment.pagecount)
                viewer.find('.tiffcontentimage').attr('src', pageUrl + '?list=' + encodeURIComponent(options.list) + '&itemID=' + options.item +
                    '&attachmentName=' + encodeURIComponent(attachment.filename) + '&page=' + page);
        }

        select.change(function () {
            file = +select.val();
            page = 0;
            show();
        });
        viewer.find('.prevbutton').click(function () {
            if (page > 0) { page--; show(); }
        });
        viewer.find('.nextbutton').click(function () {
            if (page < model[file].pagecount - 1) { page++; show(); }
        });

        viewer.find('.tiffheader').show();
        show();
        return this;
    };
})(jQuery);
