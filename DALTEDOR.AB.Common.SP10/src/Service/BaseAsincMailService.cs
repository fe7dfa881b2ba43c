/*
 * Starts each send on a thread-pool thread through the delegate's BeginInvoke and returns without
 * waiting, so the caller never sees the outcome of the send or any exception it raises.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
	public class BaseAsincMailService
	{
		public delegate void SendCaller(string webUrl, string fromEmail, List<string> destEmailList, string subject, string body);

		public void Send(SPWeb web, MailData mailData)
		{
			CheckHelper.CheckNull(web, "web");
			CheckHelper.CheckNull(mailData, "mailData");

			// MailData does not set From, so it has to be assigned before this call reaches the
			// fromEmail null check below.
			Send(web.Url, mailData.From, mailData.RecipientList, mailData.Subject, mailData.Body);
		}

		public void Send(string webUrl, string fromEmail, List<string> destEmailList, string subject, string body)
		{
			CheckHelper.CheckNull(webUrl, "webUrl");
			CheckHelper.CheckNull(fromEmail, "fromEmail");
			CheckHelper.CheckNull(destEmailList, "destEmailList");
			CheckHelper.CheckNull(subject, "subject");
			CheckHelper.CheckNull(body, "body");

			var asincCaller = new SendCaller(MailService.Send);
			asincCaller.BeginInvoke(webUrl, fromEmail, destEmailList, subject, body, null, null);
		}
		
		public BaseMailService MailService 
		{
			get 
			{
				// A new mail service is created on every access.
				return new BaseMailService();
			}
		}
	}
}
