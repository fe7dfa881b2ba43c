using System.Linq;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Specifies the location that is used to retrieve the value of the parameter.
    /// </summary>
    public enum ParameterBindingLocation
    {
        /// <summary>
        /// No value.
        /// </summary>
        None,
        /// <summary>
        /// The parameter value is received at connection point time. After connection time, the input control does not try to retrieve a postback value when a postback occurs during the current page lifetime. During postback, the value of the parameter is null or empty.
        /// </summary>
        Postback,
        /// <summary>
        /// The parameter value is received at connection point time and during postback.
        /// </summary>
        PostbackAndConnection,
        /// <summary>
        /// Parameter that has a default value, or a value that is bound to an ASMX web service.
        /// </summary>
        Resource,
        /// <summary>
        /// The parameter value is retrieved from the query string.
        /// </summary>
        QueryString,
        /// <summary>
        /// The parameter value is retrieved from the environment.
        /// </summary>
        ServerVariable,
        /// <summary>
        /// The parameter value is retrieved from cookies.
        /// </summary>
        Cookie,
        /// <summary>
        /// The parameter value is retrieved from input controls of form.
        /// </summary>
        Form,
        /// <summary>
        /// The parameter value is retrieved from SharePoint profile.
        /// </summary>
        Control,
    }
}
