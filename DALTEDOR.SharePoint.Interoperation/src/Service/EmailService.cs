/*
 * Sends HTML e-mail for a SharePoint web, either through SPUtility.SendEmail with plain headers
 * or, when attachments are involved, by building a MailMessage and sending it over SMTP to the web
 * application's outbound mail server. Each AttachmentInfo becomes an inline file attachment when
 * its Path is set, otherwise a stream attachment. The asynchronous overloads hand only site and
 * web IDs to a thread-pool delegate, whose target reopens the site and web and then calls the
 * matching synchronous Send.
 */
using Microsoft.SharePoint;
using System;
using System.Web;
using Microsoft.SharePoint.Utilities;
using System.Collections.Specialized;
using Microsoft.SharePoint.Administration;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Linq;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class EmailService
    {
        /// <summary>
        /// The class has no instance fields, so callers sharing this instance share no state.
        /// </summary>
        public static readonly EmailService Instance = new EmailService();

        public void Send(string from, string subject, string to, string body, SPWeb web, bool setCharset = false)
        {
            // SPUtility.SendEmail takes the message fields from these headers, and the text/html
            // content type makes mail clients render the body as HTML.
            StringDictionary headers = new StringDictionary();
            headers.Add("from", from);
            headers.Add("to", to);
            headers.Add("subject", subject);
            headers.Add("content-type", "text/html");
            SPUtility.SendEmail(web, headers, body);
        }

        /// <summary>
        /// Matches the Send overload that takes site and web IDs, so that overload can run through
        /// BeginInvoke.
        /// </summary>
        private delegate void AsyncDelegate(string from, string subject, string to, string body, Guid siteId, Guid webId);

        private Attachment[] ToAttachments(AttachmentInfo[] attachmentsInfo)
        {
            return attachmentsInfo.Select(ToAttachment).ToArray();
        }

        /// <summary>
        /// A non-empty Path wins: the attachment is read from that file and Stream is ignored;
        /// otherwise the Stream is attached.
        /// </summary>
        private Attachment ToAttachment(AttachmentInfo attachmentInfo)
        {
            if (!String.IsNullOrEmpty(attachmentInfo.Path))
                return ToInlineAttachment(attachmentInfo);
            return ToFileAttachment(attachmentInfo);
        }

        private static Attachment ToFileAttachment(AttachmentInfo attachmentInfo)
        {
            ContentType mimeType = new System.Net.Mime.ContentType();
            mimeType.MediaType = "application/octet-stream";
            mimeType.Name = attachmentInfo.Name;
            return new Attachment(attachmentInfo.Stream, mimeType);
        }

        /// <summary>
        /// ContentId is set to Name so the HTML body can embed the file by reference, for example
        /// an img tag whose src is cid:logo.png; MimeType supplies the content type.
        /// </summary>
        private static Attachment ToInlineAttachment(AttachmentInfo attachmentInfo)
        {
            Attachment attachment = new Attachment(attachmentInfo.Path) { ContentType = attachmentInfo.MimeType, ContentId = attachmentInfo.Name };
            attachment.ContentDisposition.Inline = true;
            attachment.ContentDisposition.DispositionType = "inline";
            return attachment;
        }

        public void Send(string from, string subject, string to, string body, SPWeb web, params AttachmentInfo[] attachmentsInfo)
        {
            // The SMTP host comes from the web application's outbound mail settings, and the
            // message is sent under the process identity's default network credentials.
            SPWebApplication webApp = web.Site.WebApplication;
            string server = webApp.OutboundMailServiceInstance.Server.Address;
            string senderAddr = webApp.OutboundMailSenderAddress;
            using (MailMessage mail = new MailMessage(from, to))
            {
            var attachments = ToAttachments(attachmentsInfo);
            foreach (var attachment in attachments)
            {
                mail.Attachments.Add(attachment);
            }
            // Disposing the MailMessage at the end of the using also disposes its attachments, so
            // the finally takes the stream attachments out first; only the inline ones opened here
            // from Path are closed with the message.
            try
            {
            mail.Subject = subject;
            mail.Body = body;
            mail.IsBodyHtml = true;
            using (SmtpClient smtpClient = new SmtpClient(server))
            {
            smtpClient.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
            smtpClient.Send(mail);
            }
            }
            finally
            {
                // the caller's streams stay open: the same attachments go to every addressee
                for (int i = 0; i < attachments.Length; i++)
                    if (String.IsNullOrEmpty(attachmentsInfo[i].Path))
                        mail.Attachments.Remove(attachments[i]);
            }
            }
        }

        /// <summary>
        /// Wraps a single attachment; a non-empty attachmentPath makes it inline and
        /// attachmentStream is then unused.
        /// </summary>
        public void Send(string from, string subject, string to, string body, SPWeb web, Stream attachmentStream, string attachmentName, string attachmentPath)
        {
            Send(from, subject, to, body, web, new AttachmentInfo
                                     {
                                         Name = attachmentName,
                                         Stream = attachmentStream,
                                         Path = attachmentPath
                                     });
        }

        /// <summary>
        /// Opens the site and web by ID and disposes both after sending. The five-argument Send
        /// resolves to the header-based overload, because C# prefers a method applicable in normal
        /// form over a params method's expanded form.
        /// </summary>
        public void Send(string from, string subject, string to, string body, Guid siteId, Guid webId)
        {
            using (SPSite site = new SPSite(siteId))
            {
                using (SPWeb web = site.OpenWeb(webId))
                {
                    Send(from, subject, to, body, web);
                }
            }
        }

        public void SendAsync(string from, string subject, string to, string body, Guid siteId, Guid webId)
        {
            // Runs the ID-based Send on a thread-pool thread; nothing waits on the IAsyncResult,
            // so the caller gets no completion or error back.
            AsyncDelegate asyncDelegate = new AsyncDelegate(Send);
            IAsyncResult result = asyncDelegate.BeginInvoke(from, subject, to, body, siteId, webId, null,null);
        }

        public void SendAsync(string from, string subject, string to, string body, SPWeb web, AttachmentInfo attachmentsInfo)
        {
            SendAsync(from,subject,to,body,web,new[]{attachmentsInfo});
        }

        private delegate void AsyncAttachDelegate(string from, string subject, string to, string body, SPWeb web,params AttachmentInfo[] attachmentsInfo);

        private delegate void AsyncAttachByIdDelegate(string from, string subject, string to, string body, Guid siteId, Guid webId, AttachmentInfo[] attachmentsInfo);

        private void SendWithAttachments(string from, string subject, string to, string body, Guid siteId, Guid webId, AttachmentInfo[] attachmentsInfo)
        {
            using (SPSite site = new SPSite(siteId))
            {
                using (SPWeb web = site.OpenWeb(webId))
                {
                    Send(from, subject, to, body, web, attachmentsInfo);
                }
            }
        }

        public void SendAsync(string from, string subject, string to, string body, SPWeb web, AttachmentInfo[] attachmentsInfo)
        {
            AsyncAttachByIdDelegate asyncDelegate = new AsyncAttachByIdDelegate(SendWithAttachments);
            // Only IDs cross to the worker thread, where SendWithAttachments reopens the web.
            // Attachment streams are read when the worker sends, so they must stay open and
            // readable until then.
            IAsyncResult result = asyncDelegate.BeginInvoke(from, subject, to, body, web.Site.ID, web.ID, attachmentsInfo, null,null);
        }
    }
}
