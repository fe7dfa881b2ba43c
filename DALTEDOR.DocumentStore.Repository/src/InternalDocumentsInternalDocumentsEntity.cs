/*
 * Holds one internal document item, with its title and the creation date read from the list.
 */
using System;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.DocumentStore.Repository
{
	public class InternalDocumentsInternalDocumentsEntity : BaseEntity
	{
		public string Title { get; set; }
		public DateTime Created { get; set; }
	}
}
