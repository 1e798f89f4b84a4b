// Stand-in for Microsoft Word (not rebuilt): the Fields collection of Microsoft.Office.Interop.Word (of a document,
// a range or the selection): Count, 1-based indexer in document order, Add of a merge field, enumeration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Fields : IEnumerable
    {
        private readonly Document _document;
        private readonly Func<FieldData, bool> _filter;

        internal Fields(Document document, Func<FieldData, bool> filter = null)
        {
            _document = document;
            _filter = filter;
        }

        public int Count => Current().Count;

        /// <summary>1-based, in document order.</summary>
        public Field this[int index]
        {
            get
            {
                List<FieldData> current = Current();
                if (index < 1 || index > current.Count)
                    throw new COMException("The requested member of the collection does not exist.");
                return new Field(_document, current[index - 1]);
            }
        }

        /// <summary>Inserts a field in place of the range's text. For wdFieldMergeField the Text is the field name, or a
        /// code such as "MERGEFIELD Name \* MERGEFORMAT" (the name after MERGEFIELD is taken); the code becomes
        /// " MERGEFIELD Name " and the result «Name», as Word shows an unmerged merge field. Other types keep
        /// Text as their code with an empty result.</summary>
        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            if (Range == null) throw new ArgumentNullException(nameof(Range));
            if (!ReferenceEquals(Range.Document, _document))
                throw new COMException("The range is not in this document.");

            WdFieldType type = Documents.IsMissing(Type) ? WdFieldType.wdFieldEmpty : (WdFieldType)Convert.ToInt32(Type);
            string text = Documents.OptionalString(Text) ?? "";
            string code, result;
            if (type == WdFieldType.wdFieldMergeField)
            {
                string name = MergeFieldName(text);
                if (name.Length == 0) throw new COMException("A merge field needs a field name.");
                code = " MERGEFIELD " + (name.Any(char.IsWhiteSpace) ? "\"" + name + "\"" : name) + " ";
                result = "\u00AB" + name + "\u00BB";
            }
            else
            {
                code = " " + text.Trim() + " ";
                result = "";
            }
            FieldData data = _document.InsertField(Range.Start, Range.End, code, result);
            return new Field(_document, data);
        }

        /// <summary>Enumerates a snapshot, so that Delete() on the items while enumerating does not throw.</summary>
        public IEnumerator GetEnumerator() => Current().Select(d => new Field(_document, d)).ToList().GetEnumerator();

        private List<FieldData> Current() =>
            _filter == null ? new List<FieldData>(_document.FieldList) : _document.FieldList.Where(_filter).ToList();

        /// <summary>The field name of "Name", "MERGEFIELD Name \* MERGEFORMAT" or "MERGEFIELD \"First Name\"".</summary>
        internal static string MergeFieldName(string text)
        {
            string rest = (text ?? "").Trim();
            if (FieldData.TypeOfCode(rest) == WdFieldType.wdFieldMergeField)
                rest = rest.Substring("MERGEFIELD".Length).TrimStart();
            if (rest.StartsWith("\""))
            {
                int close = rest.IndexOf('"', 1);
                return (close < 0 ? rest.Substring(1) : rest.Substring(1, close - 1)).Trim();
            }
            var name = new StringBuilder();
            foreach (char c in rest)
            {
                if (char.IsWhiteSpace(c)) break;
                name.Append(c);
            }
            return name.ToString();
        }
    }
}
