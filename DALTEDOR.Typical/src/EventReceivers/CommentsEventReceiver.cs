using System;
using Microsoft.SharePoint;
using DALTEDOR.Typical.BL;

namespace DALTEDOR.Typical.EventReceivers
{
    /// <summary>
    /// Обработчик событий списка комментариев (регистрирует модуль Comments модели данных)
    /// </summary>
    public class CommentsEventReceiver : SPItemEventReceiver
    {
        /// <summary>
        /// Новый комментарий связывается с элементом: идентификатор для комментариев строится из списка и элемента,
        /// которые передает форма комментария, так же, как у комментируемого элемента
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            SPListItem comment = properties.ListItem;
            comment[CommentsSetting.COMMENTS_ID_FIELD_NAME] = string.Format("{{{1}}}{0}", Convert.ToInt32(comment["Item"]), new Guid(comment["List"].ToString()).ToString());
            this.EventFiringEnabled = false;
            comment.SystemUpdate(false);
            this.EventFiringEnabled = true;
        }
    }
}
