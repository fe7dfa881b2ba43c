/*
 * Finds a single site record whose WebUrl and ListInternalName fields equal the given values.
 */
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocsSitesDocStoreSitesRepository : BaseEntityRepository<DocsSitesDocStoreSitesEntity>
	{
		public DocsSitesDocStoreSitesEntity GetEntityByWebAndListIntName(SPWeb web, string webUrl, string listIntName)
		{
			var whereWebUrl = new Filter(FilterType.Eq, "WebUrl", webUrl, FilterValueType.Text);
			var whereListIntName = new Filter(FilterType.Eq, "ListInternalName", listIntName, FilterValueType.Text);
			var query = new DALTEDOR.Caml.Query { Where = whereWebUrl * whereListIntName };
			// ListItemAccessor must already be assigned, as DocsSitesModule does when it builds
			// this repository.
			var entities = ListItemAccessor.GetEntities(query, web, 0);
			// A null result from the accessor and an empty result both give null, and when several
			// items match only the first is returned.
			return entities == null ? null : entities.FirstOrDefault();
		}
	}
}
