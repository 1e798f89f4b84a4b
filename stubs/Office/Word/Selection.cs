// Stand-in for Microsoft Word (not rebuilt): the Selection object of Microsoft.Office.Interop.Word (a window's
// selected span; the host mirrors its text box's selection into it).
using System;

namespace Microsoft.Office.Interop.Word
{
    public class Selection
    {
        private readonly Document _document;
        private int _start;
        private int _end;

        internal Selection(Document document)
        {
            _document = document;
        }

        public int Start
        {
            get => Clamp(_start);
            set
            {
                _start = Clamp(value);
                if (_end < _start) _end = _start;
            }
        }

        public int End
        {
            get => Clamp(_end);
            set
            {
                _end = Clamp(value);
                if (_start > _end) _start = _end;
            }
        }

        public void SetRange(int start, int end)
        {
            _start = Clamp(Math.Min(start, end));
            _end = Clamp(Math.Max(start, end));
        }

        public Range Range => new Range(_document, Start, End);

        /// <summary>The fields that overlap the selection (none for a bare insertion point).</summary>
        public Fields Fields
        {
            get
            {
                return new Fields(_document, f =>
                {
                    int start = Start, end = End;
                    return start < end && f.Start < end && f.End > start;
                });
            }
        }

        public string Text => Range.Text;

        /// <summary>Keeps the selection on the same text when the document's text changes (Document.ReplaceText).</summary>
        internal void OnTextReplaced(int start, int end, int newLength)
        {
            _start = Shift(_start, start, end, newLength);
            _end = Shift(_end, start, end, newLength);
        }

        private static int Shift(int position, int start, int end, int newLength)
        {
            if (position <= start && position < end) return position;
            if (position >= end) return position + newLength - (end - start);
            return start + newLength;
        }

        private int Clamp(int value)
        {
            int length = _document.TextValue.Length;
            return value < 0 ? 0 : value > length ? length : value;
        }
    }
}
