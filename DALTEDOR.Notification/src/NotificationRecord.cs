/*
 * Defines one rule for entities of type T, built fluently: When, WhenPrevious, WhenPropertyChanged
 * and WhenEvent add conditions, SendTo overloads add addressee definitions, and Notification
 * overloads add message definitions, each returning the same record. CheckConditions decides
 * whether the rule applies to a context, and the notifier then pulls addressees and messages
 * through GetAddressees and GetNotifications. The lists only grow, and both getters evaluate their
 * definitions lazily on each enumeration.
 */
using Microsoft.SharePoint;
using DALTEDOR.Notification.SendToSection;
using DALTEDOR.Repository.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DALTEDOR.Notification
{
	public class NotificationRecord<T> : INotificationRecord where T : BaseEntity
	{
		/// <summary>
		/// Predicates on the current entity; every one must hold.
		/// </summary>
		private readonly IList<NotificationEntityCondition<T>> whenConditions = new List<NotificationEntityCondition<T>>();
		/// <summary>
		/// Predicates on the previous entity; a previous entity must exist and every predicate must
		/// hold.
		/// </summary>
		private readonly IList<NotificationEntityCondition<T>> whenPreviousConditions = new List<NotificationEntityCondition<T>>();
		/// <summary>
		/// Properties that must all differ between the previous and the current entity.
		/// </summary>
		private readonly IList<PropertyInfo> whenPropertyChangedNames = new List<PropertyInfo>();
		/// <summary>
		/// Event names kept as strings; the context's EventType must equal at least one of them.
		/// </summary>
		private readonly IList<string> whenEvents = new List<string>();
		private readonly IList<ISendToDefinition> sendToDefinitions = new List<ISendToDefinition>();
		private readonly IList<INotificationDefinition> notificationDefinitions = new List<INotificationDefinition>();

		/// <summary>
		/// Repeated When calls combine with AND: When(a).When(b) matches only if both a and b are
		/// true.
		/// </summary>
		public NotificationRecord<T> When(Predicate<T> condition)
		{
			whenConditions.Add(new NotificationEntityCondition<T>(condition));
			return this;
		}

		public NotificationRecord<T> WhenPrevious(Predicate<T> condition)
		{
			whenPreviousConditions.Add(new NotificationEntityCondition<T>(condition));
			return this;
		}

		public NotificationRecord<T> WhenPropertyChanged<TProperty>(Expression<Func<T, TProperty>> propertyLambda)
		{
			whenPropertyChangedNames.Add(this.GetPropertyInfo(propertyLambda));
			return this;
		}

		/// <summary>
		/// Stores the enum name, which matches the EventType text that NotificationContext.Create
		/// writes, so WhenEvent(ItemAdded).WhenEvent(ItemUpdated) matches either event.
		/// </summary>
		public NotificationRecord<T> WhenEvent(SPEventReceiverType eventType)
		{
			whenEvents.Add(eventType.ToString());
			return this;
		}

		/// <summary>
		/// Matches contexts whose EventType was set to any other text.
		/// </summary>
		public NotificationRecord<T> WhenEvent(string eventType)
		{
			whenEvents.Add(eventType);
			return this;
		}

		public bool CheckConditions(NotificationContext entityContext)
		{
			// A null or differently typed current entity rejects the rule, which also makes the
			// casts to T in the definitions hold. The checks short-circuit in the order shown, so
			// a failed event check skips the predicates and the reflection-based change check.
			if (entityContext.CurrentEntity is T)
			{
				bool result = CheckEvents(entityContext) &&
                              CheckWhenConditions(entityContext) &&
                              CheckWhenPreviousConditions(entityContext) &&
                              CheckPropertyChanged(entityContext);
				return result;
			}
			else
				return false;
		}

		#region Проверка условий

		private bool CheckWhenPreviousConditions(NotificationContext entityContext)
		{
			// && binds tighter than ||: with no conditions this passes; otherwise the previous
			// entity must be non-null and satisfy all of them. The cast to T throws if the
			// previous entity is another entity type.
			return
				whenPreviousConditions.Count == 0 ||
				(T)entityContext.PreviousEntity != null &&
				whenPreviousConditions.All(condition => condition.Check((T)entityContext.PreviousEntity));
		}


		private bool CheckEvents(NotificationContext entityContext)
		{
			return whenEvents.Count == 0 || whenEvents.Any(ev => ev == entityContext.EventType);
		}

		private bool CheckWhenConditions(NotificationContext entityContext)
		{
			return
				whenConditions.Count == 0 ||
				(T)entityContext.CurrentEntity != null &&
				whenConditions.All(condition => condition.Check((T)entityContext.CurrentEntity));
		}

		/// <summary>
		/// An empty list passes; otherwise each listed property must have changed, which needs a
		/// PreviousEntity in the context.
		/// </summary>
		private bool CheckPropertyChanged(NotificationContext entityContext)
		{
			return
				whenPropertyChangedNames.Count == 0 ||
				whenPropertyChangedNames.All(propertyName => entityContext.IsPropertyChanged(propertyName));
		}

		/// <summary>
		/// Accepts only a plain property access such as x =&gt; x.Name. A method call or a
		/// converted body is not a MemberExpression and is rejected, and so is a field. The
		/// property's reflected type must be TSource or a base type of it.
		/// </summary>
		private PropertyInfo GetPropertyInfo<TSource, TProperty>(Expression<Func<TSource, TProperty>> propertyLambda)
		{
			var type = typeof(TSource);

			var member = propertyLambda.Body as MemberExpression;
			if (member == null)
				throw new ArgumentException(String.Format("Expression '{0}' refers to a method, not a property.",
														  propertyLambda));

			var propInfo = member.Member as PropertyInfo;
			if (propInfo == null)
				throw new ArgumentException(String.Format("Expression '{0}' refers to a field, not a property.",
														  propertyLambda));

			if (type != propInfo.ReflectedType &&
				!type.IsSubclassOf(propInfo.ReflectedType))
				throw new ArgumentException(String.Format("Expresion '{0}' refers to a property that is not from type {1}.",
														  propertyLambda, type));

			return propInfo;
		}

		#endregion

		#region Правила отправки

		/// <summary>
		/// Names a principal by string; the overloads without useGroupFunc pass null in its place.
		/// </summary>
		public NotificationRecord<T> SendTo(string input, Func<NotificationContext, bool> useGroupFunc, bool async = false)
		{
			sendToDefinitions.Add(new PrincipalSendToDefinition { Addressee = input, Async = async, UseGroupFunc = useGroupFunc });
			return this;
		}

		public NotificationRecord<T> SendTo(string input, bool async = false)
		{
			sendToDefinitions.Add(new PrincipalSendToDefinition { Addressee = input, Async = async, UseGroupFunc = null });
			return this;
		}

		/// <summary>
		/// With isSPUserEmail false the string is kept as a literal e-mail address; with true it
		/// goes to the principal overload above. A call SendTo(name, true) binds to the
		/// two-argument overload and sets async, not isSPUserEmail, because C# prefers the
		/// candidate that needs no default arguments.
		/// </summary>
		public NotificationRecord<T> SendTo(string input, bool isSPUserEmail, bool async = false)
		{
			if (!isSPUserEmail)
			{
				sendToDefinitions.Add(new SimpleSendToDefinition { SimpleEmail = input, Async = async, UseGroupFunc = null });
				return this;
			}
			return SendTo(input, async);
		}

		/// <summary>
		/// The address is computed from the context by the given function.
		/// </summary>
		public NotificationRecord<T> SendTo(Func<NotificationContext, string> getEmailFunc, bool async = false)
		{
			sendToDefinitions.Add(new SimpleSendToDefinition { GetSimpleEmailFunc = getEmailFunc, Async = async, UseGroupFunc = null });
			return this;
		}

		/// <summary>
		/// Указать отправку пользователю, получаемому функцией из сущности
		/// </summary>
		/// <param name="useGroupFunc">Указывает, включать ли список рассылки</param>
		public NotificationRecord<T> SendTo(Func<T, SPFieldUserValue> toUserFunc, Func<NotificationContext, bool> useGroupFunc, bool async = false)
		{
			sendToDefinitions.Add(new SPFieldUserValueSendToDefinition<T>
			{
				AddresseeUserFunc = toUserFunc,
				Async = async,
				UseGroupFunc = useGroupFunc
			});
			return this;
		}

		public NotificationRecord<T> SendTo(Func<T, SPFieldUserValue> toUserFunc, bool async = false)
		{
			sendToDefinitions.Add(new SPFieldUserValueSendToDefinition<T>
			{
				AddresseeUserFunc = toUserFunc,
				Async = async,
				UseGroupFunc = null
			});
			return this;
		}

		/// <summary>
		/// Reads a multi-user field value from the entity, so one definition can yield several
		/// addressees.
		/// </summary>
		public NotificationRecord<T> SendTo(Func<T, SPFieldUserValueCollection> toUserCollectionFunc, Func<NotificationContext, bool> useGroupFunc, bool async = false)
		{
			sendToDefinitions.Add(new SPFieldUserValueCollectionSendToDefinition<T>
			{
				AddresseeUserCollectionFunc = toUserCollectionFunc,
				Async = async,
				UseGroupFunc = useGroupFunc
			});
			return this;
		}
		
		public NotificationRecord<T> SendTo(Func<T, SPFieldUserValueCollection> toUserCollectionFunc, bool async = false)
		{
			sendToDefinitions.Add(new SPFieldUserValueCollectionSendToDefinition<T>
			{
				AddresseeUserCollectionFunc = toUserCollectionFunc,
				Async = async,
				UseGroupFunc = null
			});
			return this;
		}

		/// <summary>
		/// Users are chosen by a function of the whole context rather than of the typed entity.
		/// </summary>
		public NotificationRecord<T> SendTo(Func<NotificationContext, IEnumerable<SPUser>> toUserCollectionCustomFunc,
										   Func<NotificationContext, bool> useGroupFunc, bool async = false)
		{
			sendToDefinitions.Add(new NotificationContextSendToDefinition
			{
				AddresseeCustomFunc = toUserCollectionCustomFunc,
				Async = async,
				UseGroupFunc = useGroupFunc
			});
			return this;
		}
		
		public NotificationRecord<T> SendTo(Func<NotificationContext, IEnumerable<SPUser>> toUserCollectionCustomFunc, bool async = false)
		{
			sendToDefinitions.Add(new NotificationContextSendToDefinition
			{
				AddresseeCustomFunc = toUserCollectionCustomFunc,
				Async = async,
				UseGroupFunc = null
			});
			return this;
		}

		public NotificationRecord<T> SendTo(Func<NotificationContext, SPUser> toUserCustomFunc,
										   Func<NotificationContext, bool> useGroupFunc, bool async = false)
		{
			sendToDefinitions.Add(new NotificationContextSendToUserDefinition
			{
				AddressCustomFunc = toUserCustomFunc,
				Async = async,
				UseGroupFunc = useGroupFunc
			});
			return this;
		}

		public NotificationRecord<T> SendTo(Func<NotificationContext, SPUser> toUserCustomFunc, bool async = false)
		{
			sendToDefinitions.Add(new NotificationContextSendToUserDefinition
			{
				AddressCustomFunc = toUserCustomFunc,
				Async = async,
				UseGroupFunc = null
			});
			return this;
		}

		/// <summary>
		/// Создает определение "Без рассылки". Список e-mail получается средствами контекста.
		/// </summary>
		/// <param name="toUserCollectionCustomFunc">Вызывается для получения e-mail'ов из контекста</param>
		/// <param name="async">Асинхронно осуществлять рассылку</param>
		public NotificationRecord<T> SendTo(Func<NotificationContext, IEnumerable<string>> toUserCollectionCustomFunc, bool async = false)
		{
			sendToDefinitions.Add(new NotificationContextSendToEmail
			{
				AddresseeCustomFunc = toUserCollectionCustomFunc,
				Async = async,
				UseGroupFunc = null
			});
			return this;
		}

		/// <summary>
		/// Flattens every definition's addressees in the order of the SendTo calls. Nothing is
		/// deduplicated, so through BaseNotifier a user listed twice is notified twice.
		/// </summary>
		public IEnumerable<NotificationSendTo> GetAddressees(NotificationContext entityContext)
		{
			var notificationAddresseeCollection = sendToDefinitions
				.SelectMany(a => a.GetAddressee(entityContext));
			foreach(var addresseeInfo in notificationAddresseeCollection)
				yield return addresseeInfo;
		}
		#endregion

		#region Содержимое оповещения

		public NotificationRecord<T> Notification(string subject, string templateFileName)
		{
			notificationDefinitions.Add(new SimpleNotificationDefinition { Subject = subject, TemplateFileName = templateFileName });
			return this;
		}

		public NotificationRecord<T> Notification(Func<T, string> subjectFunc, string templateFileName)
		{
			notificationDefinitions.Add(new DynamicSubjectNotificationDefinition<T> { SubjectFunc = subjectFunc, TemplateFileName = templateFileName });
			return this;
		}

		public NotificationRecord<T> Notification(string subject, Func<T, string> templateFunc)
		{
			notificationDefinitions.Add(new DynamicTemplateNotificationDefinition<T> { Subject = subject, TemplateFunc = templateFunc });
			return this;
		}

		public NotificationRecord<T> Notification(Func<T, string> subjectFunc, Func<T, string> templateFunc)
		{
			notificationDefinitions.Add(new DynamicSubjectAndTemplateNotificationDefinition<T>
			{
				SubjectFunc = subjectFunc,
				TemplateFunc = templateFunc
			});
			return this;
		}

		/// <summary>
		/// Yields one message per Notification call, in call order; each enumeration calls the
		/// subject and template functions again.
		/// </summary>
		public IEnumerable<NotificationMessage> GetNotifications(NotificationContext entityContext)
		{
			var notificationMessageCollection = notificationDefinitions
				.Select(a => a.GetNotification(entityContext));
			foreach(var notification in notificationMessageCollection)
				yield return notification;
		}
		#endregion
	}
}
