/*
 * Mail content for BaseAsincMailService. Subject, body and recipient list start empty, while From
 * stays null until it is set.
 */
using System.Collections.Generic;

namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class MailData
    {
        public MailData()
        {
            Subject = string.Empty;
            Body = string.Empty;
            RecipientList = new List<string>();
        }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string From { get; set; }

        public List<string> RecipientList { get; set; }
    }
}
