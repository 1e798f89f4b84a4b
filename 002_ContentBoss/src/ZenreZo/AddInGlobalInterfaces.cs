/*
 * Declares the contracts the add-in code works against: IAddIn reads, saves and tags the active
 * document, IOpenView is a view that lists object types and attachments, and IPageRetriever and
 * IAttachmentModel serve attachment results a page or a row at a time.
 */
using Models;
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace ZenreZo {
	[Flags]
	public enum ErrorAction {
		Rethrow = 1,
		ShowError = 2,
		LogOnly = 4,
		/// <summary>
		/// Both is the bitwise union of Rethrow and ShowError (1 | 2 = 3) and does not include
		/// LogOnly.
		/// </summary>
		Both = 3
	}

	public interface IAddIn {
		string GetDocumentCbProperty(string name);
		DateTime GetDocumentCreationDate();
		string GetDocumentFilePath();
		int GetDocumentFileSize();
		bool GetDocumentIsReadOnly();
		void OpenDocument(string filePath);
		string SaveActiveDocument();
		void SetDocumentCbProperty(string name, string value);
		string SaveTemporaryLocalCopy(string fileName = null);
	}

	public interface IOpenView {

		void LoadObjectTypes(List<FieldInformation> objectTypes);
		void LoadAttachments(List<Attachment> attachments);
		void LoadAttachmentsVirtual(IAttachmentModel dataSource);
		void SetLoading(bool loading);
		void ShowError(Exception ex);
		Attachment GetSelectedAttachment();
		void SetAttachmentFilter(AttachmentFilter filter);
	}

	public interface IPageRetriever {
		Guid ResultsId { get; }
		int ResultsCount { get; }
		int ObjectType { get; }
		List<Attachment> GetPageOfData(int startIndex, int pageSize);
	}


	public interface IAttachmentModel {
		event EventHandler<PageLoadedEventArgs> PageLoaded;
		int RowCount { get; }
		Attachment GetAttachment(int rowIndex);
	}
}
