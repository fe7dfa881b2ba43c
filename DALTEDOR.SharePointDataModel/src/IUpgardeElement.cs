/*
 * One reversible step: Rollback receives the same context dictionary that Apply filled for that
 * step.
 */
namespace DALTEDOR.SharePointDataModel
{
    using Microsoft.SharePoint;
    using System.Collections.Generic;

    public interface IUpgardeElement
    {
        void Apply( DataModel model, SPWeb web, IDictionary<string, object> context);
        void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context);
    }
}
