/*
 * Sends HTML e-mail through SharePoint. Every overload funnels into the one that takes an SPWeb
 * and a list of address strings. The SPUser overload collects the users' e-mail addresses, the URL
 * overload opens and disposes its own site and web, and the MailData overload unpacks sender,
 * recipients, subject and body. The final overload builds the header dictionary and throws when
 * SharePoint reports failure.
 */
using System;
using Microsoft.SharePoint;
using System.Collections.Generic;
using System.Collections.Specialized;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseMailService
    {
        public void Send(SPWeb web, string fromEmail, List<SPUser> userToList, string subject, string body)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(userToList, "userToList");
            CheckHelper.CheckNull(subject, "subject");
            CheckHelper.CheckNull(body, "body");

            List<string> destEmailList = new List<string>();
            foreach (SPUser user in userToList)
            {
                // Users with no e-mail address are skipped without notice, so a list made up only
                // of such users produces a message with no "to" header.
                if (!String.IsNullOrEmpty(user.Email))
                {
                    destEmailList.Add(user.Email);
                }
            }
            Send(web, fromEmail, destEmailList, subject, body);
        }
        public void Send(string webUrl, string fromEmail, List<string> destEmailList, string subject, string body)
        {
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(destEmailList, "destEmailList");
            CheckHelper.CheckNull(subject, "subject");
            CheckHelper.CheckNull(body, "body");

            // Site and web are disposed when sending finishes or throws.
            using (SPSite site = new SPSite(webUrl))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    Send(web, fromEmail, destEmailList, subject, body);
                }
            }
        }
        public void Send(SPWeb web, MailData mailData)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(mailData, "mailData");
            Send(web, mailData.From, mailData.RecipientList, mailData.Subject, mailData.Body);
        }
        public void Send(SPWeb web, string fromEmail, List<string> destEmailList, string subject, string body)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(destEmailList, "destEmail");
            CheckHelper.CheckNull(subject, "subject");
            CheckHelper.CheckNull(body, "body");
            StringDictionary headers = new StringDictionary();
            // Two or more addresses become one comma-separated value; for an empty list the "to"
            // header is left out.
            if (destEmailList.Count > 0)
            {
                headers.Add("to", String.Join(",", destEmailList.ToArray()));
            }
            headers.Add("from", fromEmail);
            headers.Add("subject", subject);
            headers.Add("content-type", "text/html");
            // SendEmail reports failure by returning false, and this is turned into an exception
            // so callers cannot miss it.
            if (!SPUtility.SendEmail(web, headers, body))
            {
                throw new InvalidOperationException("The e-mail could not be sent.");
            }
        }
    }
}
