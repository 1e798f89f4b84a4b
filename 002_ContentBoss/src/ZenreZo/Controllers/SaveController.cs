/*
 * Saves the active document to the server through the request manager. SaveAsDocument picks a path
 * by SaveMode: New and Revision create an attachment record and then upload into it, while
 * Overwrite saves the fields on the existing record and uploads over it. Every path ends in
 * UploadDocument, which saves the document locally, stamps its CB properties, streams the file in
 * blocks and then finalizes the upload. The server id is cached in DocumentObjectId, which is read
 * from the document's CBObjectId property.
 */
using ZenreZo.Utilities;
using Domain;
using MesaUtilities;
using System;
using System.IO;
using System.Windows.Forms;

namespace ZenreZo.Controllers {
	public class SaveController {
		private CBRestRequestManager _requestManager = WordRequestManager.Instance;
		private IAddIn Addin = AddInGlobals.ThisAddIn;
		/// <summary>
		/// Guid.Empty here means not yet resolved; IsNewDocument, SaveExistingDocument and
		/// SaveAsDocument for Revision or Overwrite fill it.
		/// </summary>
		private Guid DocumentObjectId = Guid.Empty;

		public SaveController() { }

		/// <summary>
		/// Returns true whenever the lookup throws, which covers a missing, empty, malformed or
		/// Guid.Empty CBObjectId; on success it also caches the id.
		/// </summary>
		public bool IsNewDocument() {
			try {
				DocumentObjectId = GetThisDocumentObjectId();
				return false;
			} catch {
				return true;
			}
		}

		public void SaveExistingDocument() {
			try {
				if(DocumentObjectId == Guid.Empty)
					DocumentObjectId = GetThisDocumentObjectId();
				// Uploads over the existing record with no collection path or tag info, so the
				// upload is finalized with a null parent and -1.
				UploadDocument(DocumentObjectId, "", "", null, true);
			} catch(Exception ex) {
				if(MessageBox.Show(ex.Message + " Click Ok to view more details", "Error!", MessageBoxButtons.OKCancel) == DialogResult.OK)
					MessageBox.Show(ex.ToString(), "Details", MessageBoxButtons.OK);
			}
		}

		public void SaveAsDocument(SaveMode saveMode, int linkedObjectType, Guid linkedObjectId, CBKeyValuePairCollection fields, string collectionPath, string fileName, FileSystemNodeCollection tagInfo) {
			string documentFilePath = AddInGlobals.ThisAddIn.GetDocumentFilePath();

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			// These modes need an existing CBObjectId; the exception is not caught here and
			// reaches the caller.
			if(saveMode == SaveMode.Revision || saveMode == SaveMode.Overwrite) {
				DocumentObjectId = this.GetThisDocumentObjectId();
			}

			// A revision is linked to the current document's own record, using object type 17, the
			// same type Overwrite saves to.
			if(saveMode == SaveMode.Revision) {
				linkedObjectId = this.DocumentObjectId;
				linkedObjectType = 17;
			}

			// This adds to the caller's collection, so the caller sees the extra entry afterwards.
			fields.Add("SkipFileSystemSave", "True");

			if(saveMode == SaveMode.New || saveMode == SaveMode.Revision) {			
				_requestManager.CanAddAttachment(linkedObjectId);
				Guid attachmentId = this.CreateAttachmentRecord(fields, linkedObjectId, linkedObjectType, documentFilePath, fileName);
				this.UploadDocument(attachmentId, collectionPath, fileName, tagInfo, false);
			} else if(saveMode == SaveMode.Overwrite) {
				global::Models.CBObjectInfo saveTargetInfo = new global::Models.CBObjectInfo {
					ObjectId = DocumentObjectId.ToString(),
					ObjectType = 17
				};
				_requestManager.SaveObject(saveTargetInfo, fields, checkRequiredFields: true);
				this.UploadDocument(DocumentObjectId, collectionPath, fileName, tagInfo, true);
			}
		}

		/// <summary>
		/// Returns hours elapsed since CBStartEditDateTime, or 0 when that property is empty; for
		/// example, a start 90 minutes ago gives 5400 s / 3600 = 1.5.
		/// </summary>
		public static decimal CalculateEditTime() {
			decimal docEditTime = 0.00m;
			DateTime firstEditTimestamp = DateTime.MinValue;

			DateTime currentTime = DateTime.Now;
			string startEditTime = AddInGlobals.ThisAddIn.GetDocumentCbProperty("CBStartEditDateTime");
			if(!string.IsNullOrEmpty(startEditTime)) {
				firstEditTimestamp = DateTime.Parse(startEditTime);
			}

			if(firstEditTimestamp != DateTime.MinValue) {
				docEditTime = (decimal)(currentTime - firstEditTimestamp).TotalSeconds * 1.00m / 3600.0000m;
			}

			return docEditTime;
		}

		private Guid CreateAttachmentRecord(CBKeyValuePairCollection fields, Guid linkedObjectId, int linkedObjectType, string filePath, string fileName = null) {
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			// Taken from the original path before it may be replaced by a temporary copy's path.
			string fileWithoutExt = System.IO.Path.GetFileNameWithoutExtension(filePath);
			if(!filePath.Contains("\\"))
				filePath = this.Addin.SaveTemporaryLocalCopy(fileName);
			filePath = System.IO.Path.ChangeExtension(filePath, "docx");

			// For example, Downloads\Report (2).docx gives fileWithoutExt "Report (2)", which is
			// cleaned to "Report", so the path becomes Downloads\Report.docx.
			if(filePath.IndexOf("Downloads", 0) > -1 && fileWithoutExt.IndexOf('(') > -1 && fileWithoutExt.IndexOf(')') > -1) // possible customized Saved As scenario
				filePath = filePath.Replace(fileWithoutExt, CleanDownloadParenthesis(fileWithoutExt));

			long fileSize = AddInGlobals.ThisAddIn.GetDocumentFileSize();
			return _requestManager.CreateAttachmentRecord(filePath, fileName, fileSize, linkedObjectId.ToString(), linkedObjectType, fields).objectId;
		}

		private string CleanDownloadParenthesis(string fileWithoutExt) {
			// Drops everything from the first '(' onward and trims, so "Report (2)" becomes
			// "Report".
			fileWithoutExt = fileWithoutExt.Substring(0, fileWithoutExt.IndexOf('(')).Trim();
			return fileWithoutExt;
		}
		private void UploadDocument(Guid attachmentId, string collectionPath, string fileName, FileSystemNodeCollection tagInfo = null, bool isOverwrite = false, bool saveTemp = false) {
			const int UPLOAD_BUFFER_SIZE = 250000;
			string filePath = Addin.GetDocumentFilePath();
			bool readOnly = Addin.GetDocumentIsReadOnly();
			// Uses a temporary copy when asked to, when the path has no backslash, or when the
			// document is read-only; otherwise it saves in place.
			if(saveTemp || !filePath.Contains("\\") || readOnly)
				filePath = this.Addin.SaveTemporaryLocalCopy(fileName);
			else
				filePath = this.Addin.SaveActiveDocument();
			if(isOverwrite)
				_requestManager.PrepareForAttachmentUpload(attachmentId);

			// Stamping CBObjectId lets later calls to IsNewDocument and SaveExistingDocument find
			// this record; each upload gets a new session id.
			AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBObjectId", attachmentId.ToString());
			AddInGlobals.ThisAddIn.SetDocumentCbProperty("CBWordSessionId", Guid.NewGuid().ToString());

			using(Stream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				// With a 600,000-byte file, the blocks are 250,000, then 250,000, then a buffer
				// resized to 100,000; fileBytesRead is passed on, so short reads are still
				// counted.
				long bytesRemaining = fs.Length;
				// Read up to 250,000 bytes from the file per block.
				byte[] fileBuffer = new byte[UPLOAD_BUFFER_SIZE];

				while(bytesRemaining > 0) {
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					if(bytesRemaining < UPLOAD_BUFFER_SIZE) {
						// total length for last block 
						fileBuffer = new byte[bytesRemaining];
					}

					int fileBytesRead = fs.Read(fileBuffer, 0, fileBuffer.Length);
					_requestManager.UploadAttachmentBytes(attachmentId, UploadFileType.Latest, fileBuffer, fileBytesRead);
					bytesRemaining -= fileBytesRead;
				}
			}

			// A temporary copy is deleted only when saveTemp was set.
			if(saveTemp && File.Exists(filePath))
				File.Delete(filePath);

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			// ParentItemId is nullable, and .Value throws InvalidOperationException if it has no
			// value.
			if(tagInfo != null) {
				string filePathToFulCollection = collectionPath + "/" + fileName;

				WordRequestManager.Instance.GetItem(filePathToFulCollection);   // do this to force an "update" in app.
				_requestManager.FinalizeAttachmentUpload(attachmentId, tagInfo.ParentObjectId,
					tagInfo.ParentItemId.Value, false);

			} else {
				_requestManager.FinalizeAttachmentUpload(attachmentId, null, -1, false);
			}
		}

		/// <summary>
		/// Throws for a null or empty property or Guid.Empty; new Guid also throws FormatException
		/// on text that is not a GUID.
		/// </summary>
		private Guid GetThisDocumentObjectId() {
			string documentObjectId = this.Addin.GetDocumentCbProperty("CBObjectId");

			if(string.IsNullOrEmpty(documentObjectId))
				throw new Exception("Error: Document ID missing, can not save!");
			Guid objectId = new Guid(documentObjectId);
			if(objectId == Guid.Empty)
				throw new Exception("Error: Document ID missing, can not save!");
			return objectId;
		}
		/// <summary>
		/// Reads CBFilePath and throws when it is null or empty.
		/// </summary>
		private string GetThisFilePath() {
			string filePath = this.Addin.GetDocumentCbProperty("CBFilePath");

			if(string.IsNullOrEmpty(filePath))
				throw new Exception("Error: Can't find document path!");
			return filePath;
		}
	}
}
