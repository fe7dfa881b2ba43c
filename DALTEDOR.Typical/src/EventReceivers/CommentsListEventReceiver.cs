using Microsoft.SharePoint;
using DALTEDOR.Typical.BL;

namespace DALTEDOR.Typical.EventReceivers
{
    /// <summary>
    /// Обработчик событий списка с включенными комментариями (регистрирует CommentsSetting)
    /// </summary>
    public class CommentsListEventReceiver : SPItemEventReceiver
    {
        /// <summary>
        /// Новому элементу заполняется идентификатор для комментариев так же, как CommentsSetting заполняет его существующим
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            SPListItem item = properties.ListItem;
            item[CommentsSetting.COMMENTS_ID_FIELD_NAME] = string.Format("{{{1}}}{0}", item.ID, properties.List.ID.ToString());
            this.EventFiringEnabled = false;
            item.SystemUpdate(false);
            this.EventFiringEnabled = true;
        }
    }
}
