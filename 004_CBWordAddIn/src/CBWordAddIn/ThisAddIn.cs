using System;
using System.IO;
using System.Windows.Forms;
using MesaUtilities;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace CBWordAddIn {
  public partial class ThisAddIn : ZenreZo.IAddIn {

    private void ThisAddIn_Startup(object sender, EventArgs e) {
      ZenreZo.AddInGlobals.ThisAddIn = this;
      ZenreZo.WordWindow.Window = new WordWindowHandle { Handle = new IntPtr(this.Application.ActiveWindow.Hwnd) };
    }

    /// <summary>
    /// Word's window, the owner of the add-in's dialogs (Word made it, so it is no Windows Forms control)
    /// </summary>
    private class WordWindowHandle : IWin32Window {
      public IntPtr Handle { get; set; }
    }

    private void ThisAddIn_Shutdown(object sender, EventArgs e) {
    }

    #region Document access

    /// <summary>
    /// The active document, or null when no document is open
    /// </summary>
    public Word.Document GetActiveDocument() {
      return this.Application.Documents.Count > 0 ? this.Application.ActiveDocument : null;
    }

    /// <summary>
    /// The value of a custom property of the active document, or null when it has none
    /// </summary>
    public object ReadDocumentProperty(string name) {
      Word.Document doc = GetActiveDocument();
      if (doc != null) {
        foreach (Office.DocumentProperty property in (Office.DocumentProperties)doc.CustomDocumentProperties) {
          if (NorleNiaBase.StringsAreEqual(property.Name, name))
            return property.Value;
        }
      }
      return null;
    }

    public string GetDocumentCbProperty(string name) {
      return NorleNiaBase.ParseString(ReadDocumentProperty(name));
    }

    public void SetDocumentCbProperty(string name, string value) {
      Word.Document doc = GetActiveDocument();
      if (doc == null)
        return;
      Office.DocumentProperties props = (Office.DocumentProperties)doc.CustomDocumentProperties;
      if (ReadDocumentProperty(name) != null)
        props[name].Value = value;
      else
        props.Add(name, false, Office.MsoDocProperties.msoPropertyTypeString, value);
    }

    public DateTime GetDocumentCreationDate() {
      Word.Document doc = GetActiveDocument();
      if (doc == null)
        return DateTime.MinValue;
      return NorleNiaBase.ParseDate(((Office.DocumentProperties)doc.BuiltInDocumentProperties)["Creation Date"].Value);
    }

    public string GetDocumentFilePath() {
      Word.Document doc = GetActiveDocument();
      return doc != null ? doc.FullName : string.Empty;
    }

    public int GetDocumentFileSize() {
      string path = GetDocumentFilePath();
      return File.Exists(path) ? (int)new FileInfo(path).Length : 0;
    }

    public bool GetDocumentIsReadOnly() {
      Word.Document doc = GetActiveDocument();
      return doc != null && doc.ReadOnly;
    }

    /// <summary>
    /// The object type the active mail-merge template is made for, or -1
    /// </summary>
    public int GetDocumentTemplateObjectType() {
      return NorleNiaBase.ParseInteger(GetDocumentCbProperty("CBMergeItemType"), -1);
    }

    public void OpenDocument(string filePath) {
      this.Application.Documents.Open(filePath);
    }

    public string SaveActiveDocument() {
      Word.Document doc = GetActiveDocument();
      doc.Save();
      return doc.FullName;
    }

    /// <summary>
    /// Saves the active document as a .docx in the temporary folder, named fileName or after the document
    /// </summary>
    public string SaveTemporaryLocalCopy(string fileName = null) {
      Word.Document doc = GetActiveDocument();
      string name = string.IsNullOrEmpty(fileName) ? doc.Name : fileName;
      string path = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetFileName(name), "docx"));
      doc.SaveAs2(path);
      return path;
    }

    /// <summary>
    /// True when the document (path, or the active document's when null) is on a WebDav share
    /// </summary>
    public bool isWebDavPath(string path) {
      if (path == null)
        path = GetDocumentFilePath();
      return path.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
        || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
        || path.IndexOf("DavWWWRoot", StringComparison.OrdinalIgnoreCase) > -1;
    }

    #endregion

    #region VSTO generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InternalStartup() {
      this.Startup += new System.EventHandler(ThisAddIn_Startup);
      this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
    }

    #endregion
  }
}
