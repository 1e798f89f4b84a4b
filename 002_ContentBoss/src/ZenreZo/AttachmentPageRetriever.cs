/*
 * Lists the attachments linked to one object as a server-side result set that can be read a page
 * at a time. The constructor runs the filter on the server at once and keeps the result set's id
 * and row count. GetPageOfData then reads a slice of that set and turns each ListItem into an
 * Attachment by the item types of its fields. Clearing the result set is left to the owner, as
 * OpenController.ClearResults does.
 */
using Domain;
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;

namespace ZenreZo {
	/// <summary>
	/// Pages the server's result set of the attachments linked to an object (all attachments when the object is empty),
	/// for a PageManager
	/// </summary>
	public class AttachmentPageRetriever : IPageRetriever {
		private CBRestRequestManager _requestManager;
		private Guid _parentId;

		public Guid ResultsId { get; private set; }
		public int ResultsCount { get; private set; }
		public int ObjectType { get { return AttachmentFields.ObjectType; } }

		public AttachmentPageRetriever(CBRestRequestManager requestManager, Guid parentId) {
			_requestManager = requestManager;
			_parentId = parentId;
			FilterResult found = _requestManager.FilterItemList(ObjectType, parentId);
			ResultsId = found.ResultsId;
			// A negative row count from the server becomes 0, so a pager sees an empty list rather
			// than a negative size.
			ResultsCount = Math.Max(found.RowCount, 0);
		}

		public List<Attachment> GetPageOfData(int startIndex, int pageSize) {
			List<Attachment> page = new List<Attachment>();
			// A null array from the server counts as an empty page, so the returned list is never
			// null.
			ListItem[] items = _requestManager.GetItemPage(ResultsId, ObjectType, startIndex, pageSize, _parentId, -1, TabularViewType.ItemExplorer);
			foreach(ListItem item in items ?? new ListItem[0])
				page.Add(ToAttachment(item));
			return page;
		}

		private static Attachment ToAttachment(ListItem item) {
			Attachment attachment = new Attachment { AttachmentId = item.Id, Name = item.Name, LinkedParent = item.Parent };
			// Fields of any other item type are skipped, and a null field list leaves only the id,
			// name and linked parent set.
			foreach(BasicField field in item.Fields ?? new List<BasicField>()) {
				switch(field.ItemType) {
					case AttachmentFields.FilePath:
						attachment.FilePath = field.DataValue;
						break;
					case AttachmentFields.FileSize:
						attachment.FileSize = NorleNiaBase.ParseInteger(field.DataValue, 0);
						break;
					case AttachmentFields.RevisionNumber:
						attachment.RevisionNumber = NorleNiaBase.ParseDecimal(field.DataValue, 0m);
						break;
					case AttachmentFields.FileModifiedDate:
						attachment.FileModifiedDate = NorleNiaBase.ParseDate(field.DataValue);
						break;
					case AttachmentFields.Category:
						attachment.Category = field.DataValue;
						break;
				}
			}
			return attachment;
		}
	}
}
