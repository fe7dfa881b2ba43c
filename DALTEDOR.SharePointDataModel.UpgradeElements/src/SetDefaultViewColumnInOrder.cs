/*
 * Sets the column order of a list's default view from a list of internal names. It saves the
 * view's previous column names in the context dictionary so rollback can apply that order again.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
	/// <summary>
	/// Provides a view upgrade element to set a column in order, applied to default view
	/// </summary>
	public class SetDefaultViewColumnInOrder : ViewUpgradeElement
	{
		private const string OldFieldOrderKey = "InternaFieldlNamesFromDefaultView";

		public SetDefaultViewColumnInOrder()
		{
		}

		/// <summary>
		/// Copies the list name and library flag from the definition. The column order follows the
		/// order in which the column definitions are passed.
		/// </summary>
		public SetDefaultViewColumnInOrder(ListDefinition listDefinition, params ColumnDefinition[] columnDefinitions)
		{
			ListInternalName = listDefinition.InternalName;
			IsLibrary = listDefinition.IsLibrary;
			InternalNames = columnDefinitions.Select(columnDefinition => columnDefinition.InternalName).ToArray();
		}

		public string[] InternalNames { get; set; }

		protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
		{
			// Read before the change so rollback has the original order.
			var oldFieldOrder = listViewService.GetInternalNamesOfDefaultViewFields(list);
			context.Add(OldFieldOrderKey, oldFieldOrder);
			listViewService.SetViewColumnInOrder(web, list, list.DefaultView, InternalNames);
		}

		protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
		{
			// Restores by applying the saved names again in their saved order; the cast expects
			// the string array that Apply stored.
			listViewService.SetViewColumnInOrder(web, list, list.DefaultView, (string[])context[OldFieldOrderKey]);
		}
	}
}
