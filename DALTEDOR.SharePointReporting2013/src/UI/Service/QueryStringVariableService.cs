using System;
using System.Web;

namespace DALTEDOR.SharePoint.UI.Service
{
    /// <summary>
    /// Значения из строки запроса страниц _layouts
    /// </summary>
    public class QueryStringVariableService
    {
        /// <summary>
        /// Идентификатор списка из параметра List, как его передает SharePoint ({ListId})
        /// </summary>
        public Guid GetListId(HttpContext context)
        {
            return new Guid(context.Request.QueryString["List"]);
        }
    }
}
