// Stand-in for Microsoft Word (not rebuilt): the Field object of Microsoft.Office.Interop.Word (type, code, result, Delete).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Field
    {
        private readonly Document _document;
        private readonly FieldData _data;

        internal Field(Document document, FieldData data)
        {
            _document = document;
            _data = data;
        }

        public WdFieldType Type => FieldData.TypeOfCode(Live.Code);

        /// <summary>A range whose Text is the field code (e.g. " MERGEFIELD Name ").</summary>
        public Range Code => new Range(_document, Live.Start, Live.Start, Live.Code);

        /// <summary>The range of the field's result text in the document.</summary>
        public Range Result => new Range(_document, Live.Start, Live.End);

        /// <summary>Removes the field and its result text, as Word does.</summary>
        public void Delete() => _document.DeleteField(Live);

        private FieldData Live => _data.Deleted ? throw new COMException("Object has been deleted.") : _data;
    }

    /// <summary>A field as the document keeps it: the span of its result in the text, and its code.</summary>
    internal sealed class FieldData
    {
        public int Start;
        public int End;
        public string Code;
        public bool Deleted;

        public FieldData(int start, int end, string code)
        {
            Start = start;
            End = end;
            Code = code ?? "";
        }

        /// <summary>MERGEFIELD codes are wdFieldMergeField; any other code is wdFieldEmpty.</summary>
        public static WdFieldType TypeOfCode(string code)
        {
            string trimmed = (code ?? "").TrimStart();
            if (trimmed.StartsWith("MERGEFIELD", StringComparison.OrdinalIgnoreCase) &&
                (trimmed.Length == 10 || char.IsWhiteSpace(trimmed[10])))
                return WdFieldType.wdFieldMergeField;
            return WdFieldType.wdFieldEmpty;
        }
    }
}
