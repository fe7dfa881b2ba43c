/*
 * Entity for a registration card, with number, registration date, folder path and multi-lookup
 * links to related documents.
 */
using System;
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{
	public class OfficeDocumentsOffice_documentsEntity : BaseEntity
    {
		public string DocNumber { get; set; }
		
		public DateTime RegistrationData { get; set; }
		
		public SPFieldLookupValueCollection ConnectDocs { get; set; }
		
		public string FolderPath { get; set; }
		
    }
}
