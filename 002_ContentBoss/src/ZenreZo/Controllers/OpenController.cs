using ZenreZo.Forms;
using Domain;
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ZenreZo.Controllers {
	/// <summary>
	/// Drives the Open dialog. It lists attachments, downloads the chosen one into a new temp
	/// folder, and opens it in the host.
	/// </summary>
	public class OpenController {
		/// <summary>
		/// Bytes asked for per FileRead call. A read returning fewer bytes ends the download.
		/// </summary>
		private const int DOWNLOAD_BUFFER_SIZE = 250000;
		/// <summary>
		/// GetItems lists at most this many objects of a type.
		/// </summary>
		private const int ITEM_LIST_SIZE = 500;

		// The attachment's fields that link it to another object, with the object type each one links to
		private static readonly int[,] LinkFields = {
			{ AttachmentFields.Matter, MatterFields.ObjectType },
			{ AttachmentFields.ClientContact, ContactFields.ObjectType },
			{ AttachmentFields.ClientCompany, CompanyFields.ObjectType }
		};

		private CBRestRequestManager _requestManager = WordRequestManager.Instance;
		private IAddIn Addin = AddInGlobals.ThisAddIn;
		private IOpenView _view;
		private AttachmentPageRetriever _retriever;

		public OpenController(IOpenView view) {
			_view = view;
		}

		public static void ShowOpenDialog() {
			if(!WordRequestManager.VerifyLoggedIn())
				return;

			Attachment attachment = null;
			OpenController openCtrl;
			using(OpenForm dlg = new OpenForm()) {
				openCtrl = new OpenController(dlg);
				dlg.Controller = openCtrl;
				openCtrl.LoadView();
				if(dlg.ShowDialog(WordWindow.Window) == DialogResult.OK)
					attachment = dlg.GetSelectedAttachment();
				// The result set is released before the dialog is disposed. The attachment is
				// opened only after it is disposed.
				openCtrl.ClearResults();
			}
			if(attachment != null)
				openCtrl.OpenAttachment(attachment);
		}

		/// <summary>
		/// Fills the view: the object types to browse, and the attachments of the document's linked object (or all)
		/// </summary>
		public void LoadView() {
			_view.LoadObjectTypes(GetObjectTypes());
			AttachmentFilter filter = GetDocumentFilter();
			_view.SetAttachmentFilter(filter);
			ShowAttachments(filter);
		}

		/// <summary>
		/// The object types attachments link to, as the attachment's link fields (Label: the type's name, LookupType: the type)
		/// </summary>
		public static List<FieldInformation> GetObjectTypes() {
			List<FieldInformation> types = new List<FieldInformation>();
			for(int i = 0; i < LinkFields.GetLength(0); i++) {
				string name = WordRequestManager.Instance.GetObjectTypeName(LinkFields[i, 1]);
				// A type the server gives no name for is left out, so the list can be shorter than
				// LinkFields.
				if(!string.IsNullOrEmpty(name)) {
					types.Add(new FieldInformation {
						FieldId = NorleNiaBase.GetFieldId(AttachmentFields.ObjectType, LinkFields[i, 0]),
						ItemType = LinkFields[i, 0],
						Label = name,
						LookupType = LinkFields[i, 1]
					});
				}
			}
			return types;
		}

		/// <summary>
		/// The first objects of a type, by name, to pick the linked object from
		/// </summary>
		public static List<ListItem> GetItems(int objectType) {
			CBRestRequestManager requestManager = WordRequestManager.Instance;
			List<ListItem> items = new List<ListItem>();
			FilterResult found = requestManager.FilterItemList(objectType);
			if(found.RowCount > 0)
				items.AddRange(requestManager.GetItemPage(found.ResultsId, objectType, 0, ITEM_LIST_SIZE, Guid.Empty, -1, TabularViewType.ItemExplorer) ?? new ListItem[0]);
			// The result set is released even when it holds no rows.
			if(found.ResultsId != Guid.Empty)
				requestManager.ClearResultSet(found.ResultsId);
			return items;
		}

		/// <summary>
		/// The object the active document is linked to, if any
		/// </summary>
		public AttachmentFilter GetDocumentFilter() {
			AttachmentFilter filter = new AttachmentFilter();
			// Without an add-in, the filter stays empty and all attachments are listed.
			if(Addin != null) {
				filter.ParentId = NorleNiaBase.ParseGuid(Addin.GetDocumentCbProperty("CBLinkedId"));
				filter.ParentType = NorleNiaBase.ParseInteger(Addin.GetDocumentCbProperty("CBLinkedType"), 0);
				filter.ParentName = Addin.GetDocumentCbProperty("CBLinkedName");
			}
			return filter;
		}

		/// <summary>
		/// Lists the attachments linked to the filter's object (all of them when it names none) in the view, paged from the server
		/// </summary>
		public PageManager ShowAttachments(AttachmentFilter filter) {
			_view.SetLoading(true);
			try {
				// The previous result set is released before _retriever is replaced.
				ClearResults();
				_retriever = new AttachmentPageRetriever(_requestManager, filter == null ? Guid.Empty : filter.ParentId);
				PageManager pageManager = new PageManager(_retriever);
				_view.LoadAttachmentsVirtual(pageManager);
				return pageManager;
			} catch(Exception ex) {
				_view.ShowError(ex);
				return null;
			} finally {
				_view.SetLoading(false);
			}
		}

		/// <summary>
		/// Forgets the server's result set of the attachments listed last
		/// </summary>
		public void ClearResults() {
			if(_retriever == null)
				return;
			try {
				_requestManager.ClearResultSet(_retriever.ResultsId);
			} catch(CBException) {
				// the list is gone anyway
			}
			_retriever = null;
		}

		/// <summary>
		/// Downloads the attachment to a local file, opens it in Word and sets its CB properties. Returns the file's path.
		/// </summary>
		public string OpenAttachment(Attachment attachment) {
			Cursor.Current = Cursors.WaitCursor;
			CBFileInfo fileInfo = _requestManager.GetAttachmentInfo(attachment.AttachmentId.ToString());
			// The server's file name comes first; the attachment's name is the fallback.
			string filePath = DownloadAttachment(attachment.AttachmentId, string.IsNullOrEmpty(fileInfo.FileName) ? attachment.Name : fileInfo.FileName);

			Addin.OpenDocument(filePath);
			Addin.SetDocumentCbProperty("CBObjectId", attachment.AttachmentId.ToString());
			Addin.SetDocumentCbProperty("CBServer", _requestManager.ServerAddress);
			// An empty value is written when there is no word session, so no earlier
			// CBWordSessionId stays in the document.
			Addin.SetDocumentCbProperty("CBWordSessionId", fileInfo.WordSessionId.HasValue ? fileInfo.WordSessionId.Value.ToString() : "");
			if(fileInfo.WordSessionId.HasValue)
				SetWordSessionProperties(Addin, _requestManager.GetWordSessionInfo(fileInfo.WordSessionId.Value));
			return filePath;
		}

		/// <summary>
		/// Copies the server's word session info into the document's CB properties, as the ribbon does before a save
		/// </summary>
		public static void SetWordSessionProperties(IAddIn addIn, WordAddinSession wordAddinSession) {
			if(wordAddinSession == null)
				return;
			// A missing or empty ObjectId leaves CBObjectId as it was.
			if(wordAddinSession.ObjectId.GetValueOrDefault() != Guid.Empty)
				addIn.SetDocumentCbProperty("CBObjectId", wordAddinSession.ObjectId.Value.ToString());
			// The three linked-object properties are written together, and only when ParentId is
			// set.
			if(wordAddinSession.ParentId.GetValueOrDefault() != Guid.Empty) {
				addIn.SetDocumentCbProperty("CBLinkedType", wordAddinSession.ParentType.ToString());
				addIn.SetDocumentCbProperty("CBLinkedName", wordAddinSession.ParentName);
				addIn.SetDocumentCbProperty("CBLinkedId", wordAddinSession.ParentId.Value.ToString());
			}
		}

		private string DownloadAttachment(Guid attachmentId, string fileName) {
			// Characters not allowed in file names become underscores, e.g. "a/b:c.docx" →
			// "a_b_c.docx".
			foreach(char c in Path.GetInvalidFileNameChars())
				fileName = fileName.Replace(c, '_');
			// A new folder per download keeps attachments with the same name from overwriting each
			// other.
			string folder = Path.Combine(Path.GetTempPath(), "CBWordAddIn", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string filePath = Path.Combine(folder, fileName);

			MesaFile downloadFile = new MesaFile { MesaObjId = attachmentId };
			byte[] buffer = null;
			using(FileStream fs = File.Create(filePath)) {
				int bytesRead;
				do {
					Cursor.Current = Cursors.WaitCursor;
					// Cleared each pass so the previous chunk is never written again.
					downloadFile.FileContents_Bytes = null;
					bytesRead = _requestManager.FileRead(ref downloadFile, ref buffer, DOWNLOAD_BUFFER_SIZE);
					// over the JSON transport the bytes come only in the returned MesaFile
					byte[] chunk = buffer ?? downloadFile.FileContents_Bytes;
					if(bytesRead > 0)
						fs.Write(chunk, 0, bytesRead);
				} while(bytesRead == DOWNLOAD_BUFFER_SIZE);
			}
			return filePath;
		}
	}
}
