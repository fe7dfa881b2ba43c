/*
 * Builds the HTML pieces of a department tree. Each department gets an opening list item that
 * holds an encoded link. Sibling items are wrapped in a ul element, and callers append the
 * children and the closing li themselves.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.Phones.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Net;
using System.Text;

namespace DALTEDOR.Phones.BL.Service
{
    public class DepartmentTreeDataLayoutService
    {
        public virtual string WrapByUl(string itemListTreeData)
        {
            // Null input is rejected. An empty string gives an empty result rather than
            // "<ul></ul>", so departments without children emit no nested list.
            CheckHelper.CheckNull(itemListTreeData, "itemListTreeData");
            StringBuilder stringBuilder = new StringBuilder();
            if (itemListTreeData.Length > 0)
            {
                // Input that already starts with "<ul" is passed through unchanged. For example,
                // "<li>a</li>" becomes "<ul><li>a</li></ul>", but "<ul>..." is not wrapped a
                // second time.
                if (itemListTreeData.IndexOf("<ul") != 0)
                {
                    stringBuilder.Append("<ul>");
                    stringBuilder.Append(itemListTreeData);
                    stringBuilder.Append("</ul>");
                }else
                {
                    stringBuilder.Append(itemListTreeData);
                }
            }
            return stringBuilder.ToString();
        }
        public virtual string WrapByUl(StringBuilder itemListTreeData)
        {
            return WrapByUl(itemListTreeData.ToString());
        }
        public virtual string FormatDepartment(SPWeb web, PhonesDepartmentsEntity department, bool isRoot)
        {
            StringBuilder itemListTreeData = new StringBuilder();
            string rel = "team";

            if (isRoot)
                rel = "root";
            
            string departmentURL = ListItemServiceInst.GetDisplayFormUrl(web, department.ListItem.ParentList, department.ID);

            // The li is left open for the caller to close. Root items get rel="root" and all
            // others get "team".
            itemListTreeData.Append(string.Format("<li id='{0}' rel='{1}' >", department.ListItem.UniqueId.ToString(), rel));
            itemListTreeData.Append(string.Format("<a data-url='{1}'>{0}</a>", WebUtility.HtmlEncode(department.Title), WebUtility.HtmlEncode(departmentURL)));

            return itemListTreeData.ToString();
           
        }

        public ListItemService ListItemServiceInst { get { return new ListItemService(); } }
    }
}
