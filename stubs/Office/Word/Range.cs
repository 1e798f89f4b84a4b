// Stand-in for Microsoft Word (not rebuilt): the Range object of Microsoft.Office.Interop.Word, a span of character
// positions in a document's text (paragraphs end with "\r"; a field takes the characters of its result).
using System;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        private readonly string _fixedText; // set for Field.Code: the code is not part of the document's text
        private int _start;
        private int _end;

        internal Range(Document document, int start, int end, string fixedText = null)
        {
            Document = document;
            _fixedText = fixedText;
            int length = document.TextValue.Length;
            _start = Clamp(Math.Min(start, end), length);
            _end = Clamp(Math.Max(start, end), length);
        }

        public Document Document { get; }

        /// <summary>Setting Start past End moves End with it, as in Word.</summary>
        public int Start
        {
            get => Clamp(_start, Document.TextValue.Length);
            set
            {
                _start = Clamp(value, Document.TextValue.Length);
                if (_end < _start) _end = _start;
            }
        }

        /// <summary>Setting End before Start moves Start with it, as in Word.</summary>
        public int End
        {
            get => Clamp(_end, Document.TextValue.Length);
            set
            {
                _end = Clamp(value, Document.TextValue.Length);
                if (_start > _end) _start = _end;
            }
        }

        public Range Duplicate => new Range(Document, Start, End, _fixedText);

        /// <summary>The fields whose result lies within this range, in document order.</summary>
        public Fields Fields => new Fields(Document, f => f.Start >= Start && f.End <= End);

        /// <summary>True when this range lies within <paramref name="range"/>.</summary>
        public bool InRange(Range range)
        {
            if (range == null) throw new ArgumentNullException(nameof(range));
            return ReferenceEquals(range.Document, Document) && Start >= range.Start && End <= range.End;
        }

        public string Text
        {
            get
            {
                if (_fixedText != null) return _fixedText;
                int start = Start;
                return Document.TextValue.Substring(start, End - start);
            }
        }

        private static int Clamp(int value, int length) => value < 0 ? 0 : value > length ? length : value;
    }
}
