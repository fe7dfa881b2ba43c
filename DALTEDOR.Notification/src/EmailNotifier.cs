/*
 * Sends notifications as e-mail. Its own overloads turn a stream, a path or a SharePoint file into
 * an attachment and hand off to the base notifier, which calls back AddresseeNotify for each
 * addressee and message pair. AddresseeNotify skips or rejects addressees without an address,
 * renders the body from a template in the configured library, and picks one of four EmailService
 * calls depending on whether attachments exist and whether the addressee is asynchronous. The
 * sender, the template library and the empty-address handling come from named container
 * registrations.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Diagnostics.Contracts;
using System.IO;

namespace DALTEDOR.Notification
{
	public class EmailNotifier : BaseNotifier
	{
		[Dependency("EmailNotifier.From")]
		public string From { get; set; }

		/// <summary>
		/// An empty value or exactly "True" skips addressees without an e-mail; any other value
		/// makes them throw.
		/// </summary>
		[OptionalDependency("EmailNotifier.IgnoreEmptyEmail")]
		public string IgnoreEmptyEmail { get; set; }

		[Dependency]
		public EmailService EmailService { get; set; }

		[Dependency("EmailNotifier.NotificationTemplatesLibraryInternalName")]
		public string NotificationTemplatesLibraryInternalName { get; set; }

		public void Notify(NotificationPolicy notificationPolicy, NotificationContext notificationContext, Stream attachmentStream = null, string attachmentName = "", string attachmentPath = null)
		{
			AttachmentInfo attachment = null;
			// && binds tighter than ||, so a path alone is enough, or else a stream with a
			// non-null name. The default name is "", so a stream alone qualifies; with neither,
			// the base overload sends an empty attachment array.
			if (attachmentPath != null || attachmentStream != null && attachmentName != null)
				attachment = new AttachmentInfo
				{
					Stream = attachmentStream,
					Name = attachmentName,
					Path = attachmentPath
				};

			Notify(notificationPolicy, notificationContext, attachment);
		}

		/// <summary>
		/// The file's binary stream is opened here and passed along, with the file's absolute
		/// encoded URL as the path.
		/// </summary>
		public void Notify(NotificationPolicy notificationPolicy, NotificationContext notificationContext, SPFile file)
		{
			Notify(notificationPolicy, notificationContext, new AttachmentInfo
			{
				Stream = file.OpenBinaryStream(),
				Name = file.Name,
				Path = (string)file.Item[SPBuiltInFieldId.EncodedAbsUrl]
			});
		}

		protected override void AddresseeNotify(SendToSection.NotificationSendTo addressee, NotificationMessage notification, NotificationContext context, AttachmentInfo[] attachmentsInfo)
		{
			if (string.IsNullOrEmpty(addressee.Email))
			{
				var userName = addressee.To == null ? "" : addressee.To.Name;
				var warnMessage = string.Format("У пользователя {0} не задан адрес электронной почты", userName);
				// String == is ordinal and case-sensitive, so "true" in lower case does not count
				// and leads to the exception below.
				if (string.IsNullOrEmpty(IgnoreEmptyEmail) || IgnoreEmptyEmail == Boolean.TrueString)
				{
					Log.Info(warnMessage);
					return;
				}
				// The exception carries no message; the address problem appears only in the logged
				// text.
				var exception = new ApplicationException();
				Log.Error(warnMessage, exception);
				throw exception;
			}
			Log.Info("Оповещение адресата", new[] { addressee.Email });
			// формируем текст оповещения
			var from = String.IsNullOrEmpty(From) ? context.Site.WebApplication.OutboundMailSenderAddress : From;
            var body = this.NotificationTextGenerator.Generate(NotificationTemplatesLibraryInternalName, notification, addressee.To, context);
			Log.Info("Текст оповещения: " + body);
			// With attachments, both modes send through the SPWeb object; without them, the
			// asynchronous call takes only the site and web IDs instead of the SPWeb.
			if (!(attachmentsInfo == null || attachmentsInfo.Length == 0))
				if (addressee.Async)
					EmailService.SendAsync(from, notification.Subject, addressee.Email, body, context.Web, attachmentsInfo);
				else
					EmailService.Send(from, notification.Subject, addressee.Email, body, context.Web, attachmentsInfo);
			else
			{
				if (addressee.Async)
				{
					// Records for the contract checker that Site is set, since the next line reads
					// its ID.
					Contract.Assume(context.Site != null);
					EmailService.SendAsync(from, notification.Subject, addressee.Email, body, context.Site.ID, context.Web.ID);
				}
				else
				{
					EmailService.Send(from, notification.Subject, addressee.Email, body, context.Web, true);
				}
			}
		}
	}
}
