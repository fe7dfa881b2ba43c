/*
 * A WCF contract whose operations each answer a POST with a JSON response. The wrapped body style
 * names the members of the request body after each method's parameters.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using DALTEDOR.Typical.BL.Likes;

namespace DALTEDOR.Typical
{
    /// <summary>
    /// Интерфейс сервиса отметок "Нравится" (методы LikesHelper)
    /// </summary>
    [ServiceContract]
    public interface ILikesService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string ItemIsLiked(string pageUrl, int userID, int itemID);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string NumberOfLikes(string pageUrl, int itemID);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string LikeItem(string pageUrl, int userID, int itemID);

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string DislikeItem(string pageUrl, int userID, int itemID);

        /// <summary>
        /// This is the only operation that returns structured data: one LikesCount per id in the
        /// batch, all for the same page, instead of one call per item.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        LikesCount[] CountLikes(string pageUrl, int[] ids);
    }
}
