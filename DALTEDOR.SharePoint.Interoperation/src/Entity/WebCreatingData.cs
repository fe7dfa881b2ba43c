/*
 * Carries the arguments that WebService.CreateWeb passes to Webs.Add when it creates a subsite:
 * relative URL, title, description, language, template name, and the permission and conversion
 * flags.
 */
namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    /// <summary>
    /// Данные о создоваемом сайте
    /// </summary>
    public class WebCreatingData
    {

        /// <summary>
        /// Относительный адрес сайта (тоесть url - {url к родительскому сайту или коллекции}/{путь})
        /// </summary>
        public string WebRelativeUrl { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string WebTitle { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string WebDescription { get; set; }

        /// <summary>
        /// Идентификатор языка. Задается последним параметром при создании дочернего сайта, 1049 - русский регион
        /// </summary>
        public uint LCID { get; set; }

        /// <summary>
        /// Имя шаблона 
        /// </summary>
        public string WebTemplateName { get; set; }

        /// <summary>
        /// True, указывает что, необходимо использовать уникальные разрешения
        /// </summary>
        public bool IsUseUniquePermission { get; set; }

        /// <summary>
        /// True, указывает что, если url уже существует то необходимо преобразовать его в подсайт
        /// </summary>
        public bool IsConvertIfThere { get; set; }

        /// <summary>
        /// Данные о создоваемом сайте
        /// </summary>
        public WebCreatingData()
        {
            // With these defaults a new subsite inherits its parent's permissions, an existing
            // path is not converted, and the language is 1049.
            LCID = 1049;
            IsUseUniquePermission = false;
            IsConvertIfThere = false;
        }

    }
}
