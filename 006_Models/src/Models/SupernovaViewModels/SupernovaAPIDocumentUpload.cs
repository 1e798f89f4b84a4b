/*
 * Identifies a matter and a document for an upload; the constructor sets IsClientPortalUpload to
 * false, the same as its default.
 */
using MesaUtilities;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
	public class SupernovaAPIDocumentUpload
	{
		public Guid MatterId { get; set; }
		public Guid DocumentId { get; set; }
		public bool IsClientPortalUpload { get; set; }

		public SupernovaAPIDocumentUpload()
		{
			IsClientPortalUpload = false;
		}
	}
}
