/*
 * Numbers eight page layouts from 1 to 8; zero is not a member, so default(PageLayouts) matches
 * none of them.
 */
namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    /// <remarks/>
    public enum PageLayouts
    {
        Body = 1,

        HeaderBody3Footer = 2,

        HeaderLeftBody = 3,

        HeaderBodyRight = 4,

        HeaderRowsFooter = 5,

        HeaderTopRowBody3Footer = 6,

        LeftHeaderTopRowBody3Footer = 7,

        HeaderTopRowBody3FooterRight = 8
    }
}
