/*
 * Implements the likes contract by passing every call, with its arguments unchanged, to a single
 * LikesHelper and returning its result as it is. ASP.NET compatibility is allowed but not
 * required, so the service can run with or without that mode.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using DALTEDOR.Typical.BL;
using DALTEDOR.Typical.BL.Likes;

namespace DALTEDOR.Typical
{
    /// <summary>
    /// Сервис отметок "Нравится", который вызывают кнопки ленты, добавленные LikesSetting
    /// </summary>
    [ServiceBehavior]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class LikesService : ILikesService
    {
        /// <summary>
        /// The helper is created with each service instance, so how long it lives follows the WCF
        /// instancing mode.
        /// </summary>
        private readonly LikesHelper likesHelper = new LikesHelper();

        public string ItemIsLiked(string pageUrl, int userID, int itemID)
        {
            return likesHelper.ItemIsLiked(pageUrl, userID, itemID);
        }

        public string NumberOfLikes(string pageUrl, int itemID)
        {
            return likesHelper.NumberOfLikes(pageUrl, itemID);
        }

        public string LikeItem(string pageUrl, int userID, int itemID)
        {
            return likesHelper.LikeItem(pageUrl, userID, itemID);
        }

        public string DislikeItem(string pageUrl, int userID, int itemID)
        {
            return likesHelper.DislikeItem(pageUrl, userID, itemID);
        }

        public LikesCount[] CountLikes(string pageUrl, int[] ids)
        {
            return likesHelper.CountLikes(pageUrl, ids);
        }
    }
}
