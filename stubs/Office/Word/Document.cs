// Stand-in for Microsoft Word (not rebuilt): the Document object of Microsoft.Office.Interop.Word. A document is a
// sequence of paragraphs: its text is their text with "\r" after each (as Word's Range.Text), character positions
// index that text, and a field takes the characters of its result. Kept in a real .docx (see DocxFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        private readonly Application _application;
        private readonly DocumentProperties _custom;
        private readonly DocumentProperties _builtIn;
        private string _name;
        private string _fullPath;          // null while never saved
        private byte[] _package;           // the file as opened or last saved; null while never saved
        private List<string> _signatures = new List<string>();

        /// <summary>The whole text; always ends with the last paragraph's "\r".</summary>
        internal string TextValue = "\r";

        /// <summary>The fields, in document order.</summary>
        internal readonly List<FieldData> FieldList = new List<FieldData>();

        internal Document(Application application, string name)
        {
            _application = application;
            _name = name;
            _custom = new DocumentProperties(builtIn: false, changed: OnPropertiesChanged);
            _builtIn = new DocumentProperties(builtIn: true, changed: OnPropertiesChanged);
            foreach (string n in DocxFile.BuiltInStringNames) _builtIn.AddLoaded(n, MsoDocProperties.msoPropertyTypeString, "");
            _builtIn.AddLoaded(DocxFile.CreationDate, MsoDocProperties.msoPropertyTypeDate, DateTime.Now);
            _builtIn.AddLoaded(DocxFile.LastSaveTime, MsoDocProperties.msoPropertyTypeDate, null);
            ActiveWindow = new Window(application, this);
            Saved = true;
        }

        internal static Document Load(Application application, string fullPath, bool readOnly)
        {
            byte[] bytes = File.ReadAllBytes(fullPath);
            DocxContent content;
            try
            {
                content = DocxFile.Read(bytes);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                throw new COMException("Word found unreadable content in " + System.IO.Path.GetFileName(fullPath) +
                                       " (the Word stand-in reads .docx files only): " + e.Message);
            }

            var document = new Document(application, System.IO.Path.GetFileName(fullPath))
            {
                _fullPath = fullPath,
                _package = bytes,
                ReadOnly = readOnly,
            };
            document.TakeContent(content);
            foreach (var p in content.CustomProperties) document._custom.AddLoaded(p.Item1, p.Item2, p.Item3);
            foreach (var p in content.BuiltInProperties) document._builtIn.Find(p.Key)?.SetLoaded(p.Value);
            // A file without a creation date in its core properties: the file's time stands in.
            if (content.BuiltInProperties.TryGetValue(DocxFile.CreationDate, out object created) && created == null)
                document._builtIn.Find(DocxFile.CreationDate).SetLoaded(File.GetLastWriteTime(fullPath));
            return document;
        }

        /// <summary>The full path of the file, or the name while never saved.</summary>
        public string FullName => _fullPath ?? _name;

        public string Name => _name;

        /// <summary>The folder of the file; "" while never saved.</summary>
        public string Path => _fullPath == null ? "" : System.IO.Path.GetDirectoryName(_fullPath);

        public bool ReadOnly { get; private set; }

        /// <summary>False after any change since the document was opened or saved.</summary>
        public bool Saved { get; set; }

        public Fields Fields => new Fields(this);

        public Range Content => new Range(this, 0, TextValue.Length);

        public Range Range(int start, int end) => new Range(this, start, end);

        /// <summary>A Microsoft.Office.Core.DocumentProperties over the custom properties (the .docx custom properties part).</summary>
        public object CustomDocumentProperties => _custom;

        /// <summary>A Microsoft.Office.Core.DocumentProperties with Title, Subject, Author, Keywords, Comments, Last Author,
        /// Creation Date and Last Save Time (the .docx core properties).</summary>
        public object BuiltInDocumentProperties => _builtIn;

        /// <summary>The whole text (as Content.Text).</summary>
        public string Text => TextValue;

        /// <summary>Raised after any change to the text, fields or properties, and after the document is saved under a new name.</summary>
        public event EventHandler Changed;

        /// <summary>Writes the .docx; a never-saved document is saved as Name + ".docx" in the current directory.</summary>
        public void Save()
        {
            if (_fullPath == null)
            {
                SaveAs2(System.IO.Path.Combine(Environment.CurrentDirectory, _name + ".docx"));
                return;
            }
            if (ReadOnly)
                throw new COMException("This file is read-only. To save a copy, use SaveAs2 with another name. (" + _fullPath + ")");
            WriteTo(_fullPath);
        }

        /// <summary>Writes the .docx at FileName (".docx" is added when it has no extension); the document then has that path.</summary>
        public void SaveAs2(object FileName, object FileFormat = null)
        {
            string fileName = Documents.OptionalString(FileName);
            if (string.IsNullOrEmpty(fileName)) throw new COMException("A file name is required.");
            string fullPath = System.IO.Path.GetFullPath(fileName);
            if (System.IO.Path.GetExtension(fullPath).Length == 0) fullPath += ".docx";
            WriteTo(fullPath);
            bool renamed = fullPath != _fullPath;
            _fullPath = fullPath;
            _name = System.IO.Path.GetFileName(fullPath);
            ReadOnly = false;
            if (renamed) Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closes the document. SaveChanges: wdSaveChanges (-1) or true saves first; wdDoNotSaveChanges (0), false,
        /// wdPromptToSaveChanges (-2) or none closes without saving (the stand-in has no prompt; the host asks).</summary>
        public void Close(object SaveChanges = null)
        {
            int mode = Documents.IsMissing(SaveChanges) ? -2
                : SaveChanges is bool b ? (b ? -1 : 0)
                : Convert.ToInt32(SaveChanges);
            if (mode == -1 && !Saved) Save();
            _application.Documents.Remove(this);
            _application.OnDocumentClosed(this);
        }

        /// <summary>For the host: replaces the characters [start, end) with <paramref name="text"/>. Fields wholly inside the
        /// span, or only partly inside it, are removed; fields after it shift; a field that contains the span keeps it
        /// in its result.</summary>
        public void ReplaceText(int start, int end, string text)
        {
            ReplaceCore(start, end, text);
            OnChanged();
        }

        internal Window ActiveWindow { get; }

        internal bool IsSavedAt(string fullPath) => _fullPath != null && string.Equals(_fullPath, fullPath, StringComparison.Ordinal);

        internal FieldData InsertField(int start, int end, string code, string result)
        {
            ReplaceCore(start, end, result);
            start = Math.Max(0, Math.Min(start, end));
            var field = new FieldData(start, start + result.Length, code);
            int index = FieldList.FindIndex(f => f.Start > start);
            FieldList.Insert(index < 0 ? FieldList.Count : index, field);
            OnChanged();
            return field;
        }

        internal void DeleteField(FieldData field)
        {
            FieldList.Remove(field);
            field.Deleted = true;
            ReplaceCore(field.Start, field.End, "");
            OnChanged();
        }

        private void ReplaceCore(int start, int end, string text)
        {
            int length = TextValue.Length;
            if (start > end) { int t = start; start = end; end = t; }
            start = Math.Max(0, Math.Min(start, length));
            end = Math.Max(0, Math.Min(end, length));
            text = text ?? "";
            int delta = text.Length - (end - start);

            for (int i = FieldList.Count - 1; i >= 0; i--)
            {
                FieldData f = FieldList[i];
                if (f.End <= start) continue;                                       // before the span
                if (f.Start >= end) { f.Start += delta; f.End += delta; continue; } // after it: shift
                if (f.Start <= start && end <= f.End && !(f.Start == start && f.End == end))
                {
                    f.End += delta;                                                 // the span is inside the result
                    continue;
                }
                f.Deleted = true;                                                   // wholly or partly inside: removed
                FieldList.RemoveAt(i);
            }

            TextValue = TextValue.Substring(0, start) + text + TextValue.Substring(end);
            if (!TextValue.EndsWith("\r", StringComparison.Ordinal)) TextValue += "\r";
            ActiveWindow.Selection.OnTextReplaced(start, end, text.Length);
        }

        private void WriteTo(string fullPath)
        {
            var lastSave = _builtIn.Find(DocxFile.LastSaveTime);
            var created = _builtIn.Find(DocxFile.CreationDate);
            object previousSave = lastSave.RawValue;
            lastSave.SetLoaded(DateTime.Now);
            if (created.RawValue == null) created.SetLoaded(DateTime.Now);

            byte[] bytes;
            try
            {
                bytes = DocxFile.Write(_package, _signatures, TextValue, FieldList, _custom, _builtIn);
                File.WriteAllBytes(fullPath, bytes);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                lastSave.SetLoaded(previousSave);
                throw new COMException("Word cannot save the file " + fullPath + ": " + e.Message);
            }
            _package = bytes;

            // What the file now holds; normally the same text and fields as the model.
            DocxContent written = DocxFile.Read(bytes);
            if (!SameContent(written)) TakeContent(written);
            else _signatures = written.Signatures;
            Saved = true;
        }

        private bool SameContent(DocxContent content)
        {
            if (content.Text != TextValue || content.Fields.Count != FieldList.Count) return false;
            for (int i = 0; i < FieldList.Count; i++)
            {
                FieldData a = FieldList[i], b = content.Fields[i];
                if (a.Start != b.Start || a.End != b.End || a.Code != b.Code) return false;
            }
            return true;
        }

        private void TakeContent(DocxContent content)
        {
            foreach (FieldData f in FieldList) f.Deleted = true;
            FieldList.Clear();
            FieldList.AddRange(content.Fields);
            TextValue = content.Text.Length == 0 ? "\r" : content.Text;
            _signatures = content.Signatures;
        }

        private void OnPropertiesChanged() => OnChanged();

        private void OnChanged()
        {
            Saved = false;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
