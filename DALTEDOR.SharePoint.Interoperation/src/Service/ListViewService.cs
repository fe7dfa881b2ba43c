namespace DALTEDOR.SharePoint.Interoperation.Service {
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Diagnostics.Contracts;
	using Microsoft.SharePoint;
	using Microsoft.SharePoint.Utilities;
	using Microsoft.SharePoint.Workflow;
	using Microsoft.SharePoint.WebControls;
	using Microsoft.SharePoint.WebPartPages;

	using System.Collections.Specialized;

	using DALTEDOR.Core;
	using DALTEDOR.Caml;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;

	using DALTEDOR.SharePoint.Interoperation.Entity;

	#endregion

	/// <summary>
	/// Service for manipulating list views and the fields shown in views and forms
	/// </summary>
	public class ListViewService {

		/// <summary>
		/// Устанавливает параметры листинга в представлении по умолчанию
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="isPaged"></param>
		/// <param name="rowLimit"></param>
		public virtual void SetDefaultViewPaging(SPWeb web, SPList list, bool isPaged, uint rowLimit) {
			SPView defaultView = list.DefaultView;
			defaultView.Paged = isPaged;
			defaultView.RowLimit = rowLimit;
			UpdateView(web, defaultView);
		}
		/// <summary>
		/// Определяет наличие представления со заданным именем
		/// </summary>
		/// <param name="list"></param>
		/// <param name="viewName"></param>
		/// <returns></returns>
		public bool IsViewExist(SPList list, string viewName) {
			return list.Views.Cast<SPView>().Any(view => view.Title.Equals(viewName, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Set view of list in passed XsltListViewWebPart
		/// </summary>
		/// <param name="web">SPWeb containing the list</param>
		/// <param name="xsltwp">XsltListViewWebPart</param>
		public virtual void SetXsltWpCustomView(SPWeb web, XsltListViewWebPart xsltwp) {
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(xsltwp, "xsltwp");
			SPView view = GetViewFromXsltWp(xsltwp);
			SetCustomView(web, view);
		}

		/// <summary>
		/// Gets the value of the protected property ContextView from passed XsltListViewWebPart via Reflection
		/// </summary>
		/// <param name="xsltwp"></param>
		/// <returns></returns>
		public virtual SPView GetViewFromXsltWp(XsltListViewWebPart xsltwp) {
			PropertyInfo pInfo = xsltwp.GetType().GetProperty("ContextView", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			SPView view = (SPView) pInfo.GetValue(xsltwp, null);
			return view;
		}

		/// <summary>
		/// Clone view
		/// </summary>
		/// <param name="web">SPWeb containing the list</param>
		/// <param name="list">SPList</param>
		/// <param name="view">SPView</param>
		/// <param name="viewName">Non Displayable name of clone view</param>
		/// <param name="displayTitle">Displayable name of clone view</param>
		/// <param name="isDefault">Is view default</param>
		public virtual void CloneView(SPWeb web, SPList list, SPView view, string viewName, string displayTitle, Boolean isDefault) {
			SPView clone = list.Views.Add(viewName, view.ViewFields.ToStringCollection(), view.Query,
				view.RowLimit, true, isDefault);
			clone.Title = displayTitle;
			UpdateView(web, clone);
		}

		/// <summary>
		/// Removes field from all views.
		/// Удаляет поле из всех представлений списка.
		/// </summary>
		/// <param name="web">SPWeb containing the list</param>
		/// <param name="list">SPList</param>
		/// <param name="fieldInternalName">Internal name of the field</param>
		public virtual void RemoveFieldFromViews(SPWeb web, SPList list, string fieldInternalName) {
			CheckHelper.CheckNull(list, "list");
			CheckHelper.CheckNull(fieldInternalName, "fieldName");

			var field = list.Fields.TryGetFieldByStaticName(fieldInternalName);

			web.AllowUnsafeUpdates = true;
			for (int i = 0; i < list.Views.Count; i++) {
				var view = list.Views[i];
				if (view.ViewFields.Exists(fieldInternalName)) {
					view.ViewFields.Delete(fieldInternalName);
					view.Update();
				}
			}
			web.AllowUnsafeUpdates = false;
		}

		/// <summary>
		/// Создает представление элементов списка
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="viewName">Не отображаемое имя представления</param>
		/// <param name="isDefault">По умолчанию</param>
		/// <param name="displayTitle">Отображаемое имя представления</param>
		/// <returns></returns>
		public virtual SPView CreateNewView(SPWeb web, SPList list, Query query, string viewName, string[] fieldsInternalNames, bool isDefault, string displayTitle) {
			web.AllowUnsafeUpdates = true;


			var viewFields = new StringCollection();
			foreach (var columnName in fieldsInternalNames) {
				viewFields.Add(columnName);
			}

			SimpleCamlBuilder builder = new SimpleCamlBuilder();
			string strQuery = builder.BuildCaml(query);

			var view = list.Views.Add(viewName, viewFields, strQuery, 100, true, isDefault);

			view.Title = displayTitle;

			view.Update();
			web.AllowUnsafeUpdates = false;
			return view;
		}

		public virtual SPView CreateNewView(SPWeb web, SPList list, string query, string viewName, SPViewFieldCollection viewFieldCollection, bool isDefault, string displayTitle) {
			web.AllowUnsafeUpdates = true;
			var view = list.Views.Add(viewName, viewFieldCollection.ToStringCollection(), query, 100, true, isDefault);
			view.Title = displayTitle;

			view.Update();
			web.AllowUnsafeUpdates = false;
			return view;
		}

		public virtual SPView CreateNewView(SPWeb web, SPList list, Query query, string viewName, SPViewFieldCollection viewFieldCollection, bool isDefault, string displayTitle, SPViewScope viewScope = SPViewScope.Default, uint rowLimit = 100) {
			web.AllowUnsafeUpdates = true;
			SimpleCamlBuilder builder = new SimpleCamlBuilder();
			string strQuery = builder.BuildCaml(query);
			var view = list.Views.Add(viewName, viewFieldCollection.ToStringCollection(), strQuery, rowLimit, true, isDefault);
			view.Title = displayTitle;
			view.Scope = viewScope;
			view.Update();
			web.AllowUnsafeUpdates = false;
			return view;
		}

		public virtual SPView CreateNewView(SPWeb web, SPList list, string query, string viewName, string[] fieldsInternalNames, bool isDefault, string displayTitle) {
			web.AllowUnsafeUpdates = true;


			var viewFields = new StringCollection();
			foreach (var columnName in fieldsInternalNames) {
				viewFields.Add(columnName);
			}

			var view = list.Views.Add(viewName, viewFields, query, 100, true, isDefault);

			view.Title = displayTitle;

			view.Update();
			web.AllowUnsafeUpdates = false;
			return view;
		}

		public virtual SPView CreateNewCalendarView(SPWeb web, SPList list, string viewName, CalendarViewParameters viewParameters, bool isDefault, string displayTitle) {
			web.AllowUnsafeUpdates = true;


			var query = CreateViewCalendarQuery(viewParameters);
			var service = new ListFieldService();
			string staticFromFieldName = service.GetDisplayFieldName(list, viewParameters.FromFieldName);
			string staticToFieldName = service.GetDisplayFieldName(list, viewParameters.ToFieldName);
			string staticTitleFieldName = service.GetDisplayFieldName(list, viewParameters.TitleFieldName);
			var viewFields = new StringCollection() { staticFromFieldName, staticToFieldName, staticTitleFieldName };
			// SPViewCollection.SPViewType.Calendar = 524288
			var view = list.Views.Add(viewName, viewFields, query, 100, true, isDefault, SPViewCollection.SPViewType.Calendar, false);

			view.Title = displayTitle;
			view.ViewData = CreateViewCalendarData(viewParameters);

			view.Update();
			web.AllowUnsafeUpdates = false;
			return view;
		}

		public virtual void SetCalendarViewParameters(SPWeb web, SPList list, string viewName, CalendarViewParameters viewParameters) {
			web.AllowUnsafeUpdates = true;
			var view = GetByDisplayName(web, list, viewName);
			view.ViewData = CreateViewCalendarData(viewParameters);
			view.Query = CreateViewCalendarQuery(viewParameters);
			view.Update();
			web.AllowUnsafeUpdates = false;
		}

		protected virtual string CreateViewCalendarData(CalendarViewParameters viewParameters) {
			string viewdata = "";
			string fieldRef = "<FieldRef Name=\"{0}\" Type=\"{1}\" />";
			if (viewParameters.CalendarMonthTitleFieldName != null) {
				viewdata += String.Format(fieldRef, viewParameters.CalendarMonthTitleFieldName, "CalendarMonthTitle");
			}
			if (viewParameters.CalendarWeekTitleFieldName != null) {
				viewdata += String.Format(fieldRef, viewParameters.CalendarWeekTitleFieldName, "CalendarWeekTitle");
			}
			if (viewParameters.CalendarWeekLocationFieldName != null) {
				viewdata += String.Format(fieldRef, viewParameters.CalendarWeekLocationFieldName, "CalendarWeekLocation");
			}
			if (viewParameters.CalendarDayTitleFieldName != null) {
				viewdata += String.Format(fieldRef, viewParameters.CalendarDayTitleFieldName, "CalendarDayTitle");
			}
			if (viewParameters.CalendarDayLocationFieldName != null) {
				viewdata += String.Format(fieldRef, viewParameters.CalendarDayLocationFieldName, "CalendarDayLocation");
			}
			return viewdata;
		}

		protected virtual string CreateViewCalendarQuery(CalendarViewParameters viewParameters) {
			var query = new Query();

			var dateFilter = new Filter(
				FilterType.DateRangesOverlap,
				new string[] { viewParameters.FromFieldName, viewParameters.ToFieldName, "RecurrenceID" },
				DateTimeValues.Month,
				FilterValueType.DateTime
			);
			if (viewParameters.Filter == null) {
				query.Where = dateFilter;
			} else {
				// Объединение выражения фильтра по датам с выбранным в представлении через Operator.And
				var filter = new ComplexExpression();
				filter.Operator = Operator.And;
				filter.Expressions.Add(dateFilter);
				filter.Expressions.Add(viewParameters.Filter);
				query.Where = filter;
			}
			var builder = new SimpleCamlBuilder();
			return builder.BuildCaml(query);
		}

		public SPView SetCalendarSettingForView(SPWeb web, SPList list, string ViewDisplayName, AggregationCalendars AggregationCalendars) {
			SPView view = list.Views[ViewDisplayName];

			return SetCalendarSettingForView(web, list, view, AggregationCalendars);
		}

		public SPView SetCalendarSettingForView(SPWeb web, SPList list, SPView view, AggregationCalendars AggregationCalendars) {

			var xmlSerializer = new XmlSerializer(typeof(AggregationCalendars), "");
			var namespaces = new XmlSerializerNamespaces();
			namespaces.Add("", "");

			using (MemoryStream ms = new MemoryStream()) {
				var writer = XmlTextWriter.Create(ms, new XmlWriterSettings { OmitXmlDeclaration = true });
				xmlSerializer.Serialize(writer, AggregationCalendars, namespaces);

				writer.Flush();
				ms.Position = 0;    // change position for StreamReader!!!

				using (StreamReader reader = new StreamReader(ms)) {
					view.CalendarSettings = reader.ReadToEnd();
				}
			}

			UpdateView(web, view);
			return view;
		}

		/// <summary>
		/// Удаление представления
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="displayViewName"></param>
		public void DeleteView(SPWeb web, SPList list, string displayViewName) {
			web.AllowUnsafeUpdates = true;
			var view = list.Views[displayViewName];
			list.Views.Delete(view.ID);
			list.Update();
			web.AllowUnsafeUpdates = false;
		}

		/// <summary>
		/// Sets title of view
		/// </summary>
		/// <param name="web"></param>
		/// <param name="view"></param>
		/// <param name="title"></param>
		public void SetViewTitle(SPWeb web, SPView view, string title) {
			SetViewProperty(web, view, v => v.Title = title);
		}

		/// <summary>
		/// Sets query of view
		/// </summary>
		/// <param name="web"></param>
		/// <param name="view"></param>
		/// <param name="query"></param>
		public void SetViewQuery(SPWeb web, SPView view, string query) {
			SetViewProperty(web, view, v => v.Query = query);
		}

		public void SetViewProperty(SPWeb web, SPView view, Action<SPView> setAction) {
			setAction(view);
			UpdateView(web, view);
		}

		public void SetViewData(SPWeb web, SPView view, string viewData) {
			SetViewProperty(web, view, v => v.ViewData = viewData);
		}

		/// <summary>
		/// Sets row limit of View by display name
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="displayViewName"></param>
		/// <param name="rowLimit"></param>
		public void SetViewRowLimitAndUpdate(SPWeb web, SPList list, string displayViewName, uint rowLimit) {
			var view = list.Views[displayViewName];
			SetViewRowLimitAndUpdate(web, view, rowLimit);
		}

		/// <summary>
		/// Sets row limit of View
		/// </summary>
		/// <param name="web"></param>
		/// <param name="view">SPView</param>
		/// <param name="rowLimit"></param>
		public void SetViewRowLimitAndUpdate(SPWeb web, SPView view, uint rowLimit) {
			SetViewProperty(web, view, v => v.RowLimit = rowLimit);
		}

		/// <summary>
		/// Sets tabular view property
		/// </summary>
		/// <param name="web"></param>
		/// <param name="view"></param>
		/// <param name="tabularView"></param>
		public void SetViewTabularView(SPWeb web, SPView view, Boolean tabularView) {
			SetViewProperty(web, view, v => v.TabularView = tabularView);
		}
		/// <summary>
		/// Sets grouping on the view
		/// </summary>
		/// <param name="web"></param>
		/// <param name="view"></param>
		/// <param name="fieldReferences"></param>
		public virtual void SetGroupFields(SPWeb web, SPView view, FieldReference[] fieldReferences) {
			var builder = new SimpleCamlBuilder();
			var query = new Query();
			foreach (var fieldReference in fieldReferences)
				query.GroupBy.Add(fieldReference);
			string result = builder.BuildCaml(query);

			// search for position of group and orderby
			int startingIndexGroupBy = view.Query.IndexOf("<GroupBy>");
			int endingIndexGroupBy = view.Query.IndexOf("</GroupBy>");
			if (startingIndexGroupBy != -1) {
				view.Query = view.Query.Remove(startingIndexGroupBy, (endingIndexGroupBy + "</GroupBy>".Length) - startingIndexGroupBy);
				view.Query = view.Query.Insert(startingIndexGroupBy, result);
			} else {
				view.Query = result + view.Query;
			}

			UpdateView(web, view);
		}

		/// <summary>
		/// Sets ordering on the view
		/// </summary>
		public virtual void SetOrderByFields(SPWeb web, SPView view, FieldReference[] fieldReferences) {
			var builder = new SimpleCamlBuilder();
			var query = new Query();
			foreach (var fieldReference in fieldReferences)
				query.OrderBy.Add(fieldReference);
			string result = builder.BuildCaml(query);
			// search for position of group and orderby
			int startingIndexOrderBy = view.Query.IndexOf("<OrderBy>");
			int endingIndexOrderBy = view.Query.IndexOf("</OrderBy>");
			if (startingIndexOrderBy != -1) {
				view.Query = view.Query.Remove(startingIndexOrderBy, (endingIndexOrderBy + "</OrderBy>".Length) - startingIndexOrderBy);
				view.Query = view.Query.Insert(startingIndexOrderBy, result);
			} else {
				view.Query += result;
			}

			UpdateView(web, view);
		}

		/// <param name="web"></param>
		/// <param name="view">SPView</param>
		protected virtual void SetCustomView(SPWeb web, SPView view) {
			String orderBy = "<OrderBy><FieldRef Name=\"Title\" /></OrderBy>";
			view.Query = orderBy;
			view.ViewFields.DeleteAll();
			view.ViewFields.Add("Title");
			view.Paged = true;
			view.RowLimit = 3;
			view.DefaultView = true;
			UpdateView(web, view);
		}

		///<summary>
		/// Добавляет поле в представление списка
		///</summary>
		///<param name="web"></param>
		///<param name="list"></param>
		///<param name="viewName">Если пусто, то в дефолтное представление</param>
		///<param name="fieldName"></param>
		public void AddFieldToView(SPWeb web, SPList list, string viewName, string fieldName) {
			CheckHelper.CheckNull(list, "list");
			CheckHelper.CheckNull(fieldName, "fieldName");

			web.AllowUnsafeUpdates = true;
			var field = list.Fields.GetField(fieldName);
			var view = String.IsNullOrEmpty(viewName) ? list.DefaultView : list.Views[viewName];
			if (!view.ViewFields.Exists(fieldName)) {
				view.ViewFields.Add(field);
				view.Update();
			}
			web.AllowUnsafeUpdates = false;
		}

		public virtual void AddFieldToDefaultView(SPWeb web, SPList list, string fieldName) {
			AddFieldToView(web, list, null, fieldName);
		}

		/// <summary>
		/// Удаляет поле из дефолтного представления.
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="fieldName"></param>
		public virtual void RemoveFieldFromDefaultView(SPWeb web, SPList list, string fieldName) {
			RemoveFieldFromView(web, list, null, fieldName);
		}

		/// <summary>
		/// Удаляет поле из заданного представления.<para/>
		/// Если переданное представление равно NULL - то удаляется из дефолтного представления.
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="viewName"></param>
		/// <param name="fieldName"></param>
		public void RemoveFieldFromView(SPWeb web, SPList list, string viewName, string fieldName) {
			CheckHelper.CheckNull(list, "list");
			CheckHelper.CheckNull(fieldName, "fieldName");

			web.AllowUnsafeUpdates = true;
			var field = list.Fields.TryGetFieldByStaticName(fieldName);
			Contract.Assert(field != null);
			var view = String.IsNullOrEmpty(viewName) ? list.DefaultView : list.Views[viewName];
			if (view.ViewFields.Exists(fieldName)) {
				view.ViewFields.Delete(fieldName);
				view.Update();
			}
			web.AllowUnsafeUpdates = false;
		}

		public virtual string CreateQuery(string orderByFieldName, string filterByFieldName, string aggregationExpr, string groupByExpr) {

			string orderByExpression = CreateOrderQueryPart(orderByFieldName);
			string whereExpression = CreateWhereQueryPart(filterByFieldName);

			return whereExpression + orderByExpression + aggregationExpr + groupByExpr;
		}

		/// <summary>
		/// Creates the where part of the query, filtering the field by the {ParentId} parameter
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		protected virtual string CreateWhereQueryPart(string fieldName) {
			var whereExpression = string.Format("<Where>" +
													"<Eq>" +
													"<FieldRef Name='{0}' />" +
														"<Value Type='{1}'>{2}</Value>" +
													"</Eq>" +
													"</Where>", fieldName, "Text", "{ParentId}");
			return whereExpression;
		}

		public virtual string CreateOrderQueryPart(string fieldName) {
			var orderQueryPart = string.Format("<OrderBy>" +
				"<FieldRef Name='{0}' Ascending='{1}' />" +
				"</OrderBy>",
				fieldName,
				"TRUE");
			return orderQueryPart;
		}


		/// <summary>
		/// Возвращает имена полей, выводящихся в дефолтное представление списка
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public string[] GetInternalNamesOfDefaultViewFields(SPList list) {
			var view = list.DefaultView;
			return view.ViewFields.Cast<string>().ToArray();
		}

		/// <summary>
		/// Устанавливает поля в представлении
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="view"></param>
		/// <param name="InternalNames">массив, упорядоченный элементов</param>
		public void SetViewColumnInOrder(SPWeb web, SPList list, SPView view, string[] InternalNames) {
			web.AllowUnsafeUpdates = true;

			view.ViewFields.DeleteAll();
			foreach (string InternalName in InternalNames) {
				SPField field = list.Fields.GetFieldByInternalName(InternalName);
				view.ViewFields.Add(field);
			}

			view.Update();

			web.AllowUnsafeUpdates = false;
		}

		/// <summary>
		/// Устанавливает поля в форме заданного типа
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="InternalNames"></param>
		/// <param name="PageType"></param>
		public void SetViewColumnInForm(SPWeb web, SPList list, string[] InternalNames, PAGETYPE PageType) {
			web.AllowUnsafeUpdates = true;
			List<SPField> Fields = new List<SPField>();


			if (PageType == PAGETYPE.PAGE_DISPLAYFORM) {
				foreach (SPField field in list.Fields) {
					if (InternalNames.Contains(field.InternalName)) {
						field.ShowInDisplayForm = true;
					} else {
						field.ShowInDisplayForm = false;
					}
					Fields.Add(field);
				}
			} else if (PageType == PAGETYPE.PAGE_EDITFORM) {
				foreach (SPField field in list.Fields) {
					if (InternalNames.Contains(field.InternalName)) {
						field.ShowInEditForm = true;
					} else {
						field.ShowInEditForm = false;
					}
					Fields.Add(field);
				}
			} else if (PageType == PAGETYPE.PAGE_NEWFORM) {
				foreach (SPField field in list.Fields) {
					if (InternalNames.Contains(field.InternalName)) {
						field.ShowInNewForm = true;
					} else {
						field.ShowInNewForm = false;
					}
					Fields.Add(field);
				}
			}

			for (int i = 0; i < Fields.Count; i++) {
				Fields[i].Update();
			}


			web.AllowUnsafeUpdates = false;
		}

		/// <summary>
		/// Форматирует поля в форме
		/// </summary>
		/// <param name="web"></param>
		/// <param name="list"></param>
		/// <param name="InternalNames"></param>
		/// <param name="contentTypeName"></param>
		public void ReorderFieldsInListForms(SPWeb web, SPList list, string[] InternalNames, string contentTypeName) {
			web.AllowUnsafeUpdates = true;
			var contentType = String.IsNullOrEmpty(contentTypeName) ? list.ContentTypes[0] : list.ContentTypes[contentTypeName];
			SPFieldLinkCollection Links = contentType.FieldLinks;
			Links.Reorder(InternalNames);
			contentType.Update();

			web.AllowUnsafeUpdates = false;
		}

		public void ReorderFieldsInListFormsWithoutDeleting(SPWeb web, SPList list, string[] InternalNames, string contentTypeName) {
			web.AllowUnsafeUpdates = true;
			SPContentType contentType;
			if (String.IsNullOrEmpty(contentTypeName))
				contentType = list.ContentTypes[0];
			else
				contentType = list.ContentTypes[contentTypeName];
			SPFieldLinkCollection Links = contentType.FieldLinks;
			Links.Reorder(InternalNames);
			contentType.Update();

			web.AllowUnsafeUpdates = false;
		}

		private void UpdateView(SPWeb web, SPView view) {
			web.AllowUnsafeUpdates = true;
			view.Update();
			web.AllowUnsafeUpdates = false;
		}

		public SPView GetByDisplayName(SPWeb web, SPList list, string viewDisplayName) {
			return list.Views[viewDisplayName];
		}

	}
}
