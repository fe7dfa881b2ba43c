// Stand-in for the page name SharePoint gives a view when it is made: the name passed to SPViewCollection.Add, kept
// when the view's title changes afterwards (a view made as "BySections" and titled "Каталог товаров" stays at
// BySections.aspx).
namespace SharePointStandIn
{
    internal partial class ViewDefinitionData
    {
        [System.Runtime.Serialization.DataMember] public string PageName;
    }
}
