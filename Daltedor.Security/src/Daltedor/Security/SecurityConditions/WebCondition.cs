/*
 * Wraps an SPWeb predicate as an ICondition at web level by applying it to the context's web.
 */
using Microsoft.SharePoint;
using DALTEDOR.Security.SecurityConditions;
using System;
 

namespace DALTEDOR.Security.SecurityConditions
{
    public class WebCondition : ICondition
    {
        public WebCondition(Predicate<SPWeb> predicate)
        {
            this.Predicate = predicate;
        }
        public Predicate<SPWeb> Predicate { get; set; }


        public bool Check(SecurityContext context)
        { 
            // The predicate and context are used without checks, so a null Predicate or context
            // throws here.
            return Predicate.Invoke(context.Web);
        }

        public PermissionLevel PermissionLevel => PermissionLevel.Web;
    }
}
