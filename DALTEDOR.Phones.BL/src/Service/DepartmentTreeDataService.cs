/*
 * Renders the department hierarchy as nested HTML lists. It starts from the repository's root
 * departments and recurses through each department's children by alternating between
 * CreateDepertment and CreateDepartmentChildren. The layout service supplies each li header and
 * the ul wrapping. An exception at any depth is traced and makes the whole result an empty string.
 */
using Microsoft.SharePoint;
using DALTEDOR.Phones.Repository;
using System;
using System.Collections.Generic;
using System.Text;

namespace DALTEDOR.Phones.BL.Service
{
    public class DepartmentTreeDataService
    {

        public virtual string Get(SPWeb web, bool isShowDepartmentMemberList)
        {
            StringBuilder rootItemListTreeBuf = new StringBuilder();
            string itemListTreeDataResult = string.Empty;

            try
            {

                List<PhonesDepartmentsEntity> rootList = DepartmentsRepositoryInst.GetRootDepartmentList(web);
               
                foreach (PhonesDepartmentsEntity rootItem in rootList) {

                    // Only top-level departments are rendered with isRoot true; descendants pass
                    // false, so only root items get rel="root".
                    string rootItemListTree = CreateDepertment(web, rootItem, isShowDepartmentMemberList,true);
                    rootItemListTreeBuf.Append(rootItemListTree);
                
                }
            
                itemListTreeDataResult = DepartmentTreeLayoutServiceInst.WrapByUl(rootItemListTreeBuf.ToString());
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                itemListTreeDataResult = string.Empty;
            }


            
            return itemListTreeDataResult;
        }

        /// <summary>
        /// Produces one complete li element: the header from the layout service, the nested ul of
        /// children (empty for leaves), then the closing tag. Recursion depth follows the tree
        /// depth.
        /// </summary>
        protected virtual string CreateDepertment(SPWeb web, PhonesDepartmentsEntity rootItem, bool IsShowDepartmentMemberList,bool isRoot)
        {

            StringBuilder itemListTreeBuf = new StringBuilder();

            itemListTreeBuf.Append(DepartmentTreeLayoutServiceInst.FormatDepartment(web, rootItem, isRoot));

            //print subdepartments
            itemListTreeBuf.Append(CreateDepartmentChildren(web, rootItem, IsShowDepartmentMemberList));


            //end of li tag
            itemListTreeBuf.Append("</li>");

            return itemListTreeBuf.ToString();
            
        }


        protected virtual string CreateDepartmentChildren(SPWeb web ,PhonesDepartmentsEntity department, bool IsShowDepartmentMemberList) {
        
            StringBuilder itemListTreeBuf = new StringBuilder();

            List<PhonesDepartmentsEntity> subDepartments = DepartmentsRepositoryInst.GetDepartmentChildren(web, department);
            
            
            foreach (PhonesDepartmentsEntity subDepartment in subDepartments) {

                itemListTreeBuf.Append(CreateDepertment(web, subDepartment, IsShowDepartmentMemberList,false));
        
            }

            // Wraps the concatenated child li elements. With no children the result is empty, so
            // leaves get no ul.
            return DepartmentTreeLayoutServiceInst.WrapByUl(itemListTreeBuf);
        
        }


        /// <summary>
        /// Each access creates a new instance, so nothing is cached between calls.
        /// </summary>
        public DepartmentTreeDataLayoutService DepartmentTreeLayoutServiceInst { get { return new DepartmentTreeDataLayoutService(); } }
        public virtual DALTEDORPhonesRepositoryFactory RepositoryFactory { get { return new DALTEDORPhonesRepositoryFactory(); } }

        /// <summary>
        /// Each access builds a new factory and takes its department repository.
        /// </summary>
        public virtual PhonesDepartmentsRepository DepartmentsRepositoryInst { get { return RepositoryFactory.PhonesModule.DepartmentsRepository; } }
    }
}
