// Stand-in for Microsoft Word (not rebuilt): how the stand-in's Document reads and writes a .docx file through
// DocumentFormat.OpenXml — paragraphs and their text, MERGEFIELD (simple and complex) fields, the custom document
// properties part and the core properties. Paragraphs that did not change are written back untouched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>What a .docx holds for the stand-in.</summary>
    internal sealed class DocxContent
    {
        public string Text;
        public List<FieldData> Fields;
        /// <summary>One signature per paragraph element of the file, in document order (see DocxFile.Signatures).</summary>
        public List<string> Signatures;
        public List<Tuple<string, MsoDocProperties, object>> CustomProperties = new List<Tuple<string, MsoDocProperties, object>>();
        public Dictionary<string, object> BuiltInProperties = new Dictionary<string, object>();
    }

    internal static class DocxFile
    {
        private const string CustomPropertyFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
        private const string VariantTypesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

        // Built-in property names (Office's) and their core-property counterparts.
        internal const string Title = "Title", Subject = "Subject", Author = "Author", Keywords = "Keywords",
            Comments = "Comments", LastAuthor = "Last Author", CreationDate = "Creation Date", LastSaveTime = "Last Save Time";

        internal static readonly string[] BuiltInStringNames = { Title, Subject, Author, Keywords, Comments, LastAuthor };
        internal static readonly string[] BuiltInDateNames = { CreationDate, LastSaveTime };

        // ------------------------------------------------------------------ reading

        public static DocxContent Read(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes, false))
            using (WordprocessingDocument package = WordprocessingDocument.Open(stream, false))
            {
                Body body = package.MainDocumentPart?.Document?.Body;
                var reader = new ParagraphReader();
                // Table cell paragraphs are read like any other paragraph, each ending in "\r".
                // Word's Range.Text instead ends each cell with "\r\a" (characters 13 and 7) and
                // adds an end-of-row mark. In documents with tables, character positions here
                // therefore differ from Word's.
                List<Paragraph> paragraphs = body == null ? new List<Paragraph>() : TopLevelParagraphs(body);
                foreach (Paragraph paragraph in paragraphs)
                {
                    reader.Walk(paragraph);
                    reader.EndParagraph();
                }
                if (paragraphs.Count == 0) reader.EndParagraph();

                var content = new DocxContent
                {
                    Text = reader.Text.ToString(),
                    Fields = reader.Found.OrderBy(f => f.Item1.Start).ThenBy(f => f.Item2).Select(f => f.Item1).ToList(),
                };
                content.Signatures = Signatures(content.Text, content.Fields);
                // A body without paragraphs still reads as one empty paragraph, but has no element to keep.
                if (paragraphs.Count == 0) content.Signatures.Clear();

                ReadCustomProperties(package, content);
                ReadCoreProperties(package, content);
                return content;
            }
        }

        /// <summary>The paragraphs of the body in document order, table cells included, text-box paragraphs (nested in
        /// another paragraph) not.</summary>
        private static List<Paragraph> TopLevelParagraphs(Body body) =>
            body.Descendants<Paragraph>().Where(p => !p.Ancestors<Paragraph>().Any()).ToList();

        /// <summary>Collects a paragraph's text and its fields (w:fldSimple, and w:fldChar begin / w:instrText / separate /
        /// end, which may span paragraphs).</summary>
        private sealed class ParagraphReader
        {
            public readonly StringBuilder Text = new StringBuilder();
            public readonly List<Tuple<FieldData, int>> Found = new List<Tuple<FieldData, int>>();
            private readonly List<OpenField> _open = new List<OpenField>();
            private int _order;

            private sealed class OpenField
            {
                public readonly StringBuilder Code = new StringBuilder();
                public int? ResultStart;
                public int Order;
                public bool InsideCode; // began inside another field's code: part of that code, not a field of its own
                public bool InCode => ResultStart == null;
            }

            public void EndParagraph() => Text.Append('\r');

            private OpenField InnermostCode()
            {
                for (int i = _open.Count - 1; i >= 0; i--)
                    if (_open[i].InCode) return _open[i];
                return null;
            }

            private void Emit(string s)
            {
                OpenField code = InnermostCode();
                if (code != null) code.Code.Append(s);
                else Text.Append(s);
            }

            public void Walk(OpenXmlElement element)
            {
                foreach (OpenXmlElement child in element.ChildElements)
                {
                    switch (child)
                    {
                        case Paragraph _: // a text box's paragraph inside this one
                        case ParagraphProperties _:
                        case RunProperties _:
                        case DeletedRun _:
                        case MoveFromRun _:
                        case DeletedText _:
                        case DeletedFieldCode _:
                            break;
                        case SimpleField simple:
                            if (InnermostCode() != null)
                            {
                                Walk(simple);
                                break;
                            }
                            int start = Text.Length;
                            int order = _order++;
                            Walk(simple);
                            Found.Add(Tuple.Create(new FieldData(start, Text.Length, simple.Instruction?.Value), order));
                            break;
                        case FieldChar fieldChar:
                            OnFieldChar(fieldChar);
                            break;
                        case FieldCode instruction:
                            InnermostCode()?.Code.Append(instruction.Text);
                            break;
                        case Text text:
                            Emit(text.Text);
                            break;
                        case TabChar _:
                        case PositionalTab _:
                            Emit("\t");
                            break;
                        // Every w:br reads as "\v" in this stub, including page and column breaks.
                        // In Word's Range.Text only a line break is "\v": a page break is
                        // character 12 ("\f") and a column break is character 14.
                        case Break _:
                        case CarriageReturn _:
                            Emit("\v");
                            break;
                        // A non-breaking hyphen reads as a plain "-" here, while Word's Range.Text
                        // gives character 30 for it.
                        case NoBreakHyphen _:
                            Emit("-");
                            break;
                        default:
                            Walk(child);
                            break;
                    }
                }
            }

            private void OnFieldChar(FieldChar fieldChar)
            {
                FieldCharValues type = fieldChar.FieldCharType?.Value ?? FieldCharValues.Begin;
                if (type == FieldCharValues.Begin)
                {
                    _open.Add(new OpenField { Order = _order++, InsideCode = InnermostCode() != null });
                }
                else if (type == FieldCharValues.Separate)
                {
                    OpenField top = _open.LastOrDefault();
                    if (top != null && top.InCode) top.ResultStart = Text.Length;
                }
                else if (_open.Count > 0)
                {
                    OpenField top = _open[_open.Count - 1];
                    _open.RemoveAt(_open.Count - 1);
                    if (top.InsideCode) return;
                    int end = Text.Length;
                    Found.Add(Tuple.Create(new FieldData(top.ResultStart ?? end, end, top.Code.ToString()), top.Order));
                }
            }
        }

        private static void ReadCustomProperties(WordprocessingDocument package, DocxContent content)
        {
            Properties properties = package.CustomFilePropertiesPart?.Properties;
            if (properties == null) return;
            foreach (CustomDocumentProperty property in properties.Elements<CustomDocumentProperty>())
            {
                string name = property.Name?.Value;
                if (string.IsNullOrEmpty(name)) continue;
                OpenXmlElement value = property.FirstChild;
                string raw = value?.InnerText ?? "";
                MsoDocProperties type;
                object parsed;
                switch (value)
                {
                    case VTInt32 _: case VTInteger _: case VTShort _: case VTInt64 _: case VTByte _:
                    case VTUnsignedInt32 _: case VTUnsignedInteger _: case VTUnsignedShort _: case VTUnsignedByte _:
                        type = MsoDocProperties.msoPropertyTypeNumber;
                        parsed = long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)
                            ? (object)(int)Math.Max(int.MinValue, Math.Min(int.MaxValue, n)) : 0;
                        break;
                    case VTBool _:
                        type = MsoDocProperties.msoPropertyTypeBoolean;
                        parsed = raw == "1" || raw.Equals("true", StringComparison.OrdinalIgnoreCase);
                        break;
                    case VTFileTime _: case VTDate _:
                        type = MsoDocProperties.msoPropertyTypeDate;
                        parsed = DateTime.TryParse(raw, CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime d)
                            ? (object)DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime() : null;
                        break;
                    case VTDouble _: case VTFloat _: case VTDecimal _: case VTCurrency _:
                        type = MsoDocProperties.msoPropertyTypeFloat;
                        parsed = double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) ? x : 0.0;
                        break;
                    default:
                        type = MsoDocProperties.msoPropertyTypeString;
                        parsed = raw;
                        break;
                }
                content.CustomProperties.Add(Tuple.Create(name, type, parsed));
            }
        }

        /// <summary>
        /// This stub reads and keeps only these six strings and two dates. Word's
        /// BuiltInDocumentProperties also holds others, such as Category, Company and the page and
        /// word counts.
        /// </summary>
        private static void ReadCoreProperties(WordprocessingDocument package, DocxContent content)
        {
            var core = package.PackageProperties;
            content.BuiltInProperties[Title] = core.Title ?? "";
            content.BuiltInProperties[Subject] = core.Subject ?? "";
            content.BuiltInProperties[Author] = core.Creator ?? "";
            content.BuiltInProperties[Keywords] = core.Keywords ?? "";
            content.BuiltInProperties[Comments] = core.Description ?? "";
            content.BuiltInProperties[LastAuthor] = core.LastModifiedBy ?? "";
            content.BuiltInProperties[CreationDate] = ToLocal(core.Created);
            content.BuiltInProperties[LastSaveTime] = ToLocal(core.Modified);
        }

        private static object ToLocal(DateTime? value)
        {
            if (value == null) return null;
            DateTime d = value.Value;
            return d.Kind == DateTimeKind.Local ? d : DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime();
        }

        // ------------------------------------------------------------------ the model's paragraphs

        /// <summary>A paragraph of the model: its text (without the "\r") and the fields that lie wholly inside it,
        /// relative to its start.</summary>
        internal sealed class ParagraphModel
        {
            public string Text;
            public List<FieldData> Fields = new List<FieldData>();
            public string Signature;
        }

        internal static List<ParagraphModel> SplitParagraphs(string text, IList<FieldData> fields)
        {
            var result = new List<ParagraphModel>();
            int start = 0;
            while (start < text.Length)
            {
                int end = text.IndexOf('\r', start);
                if (end < 0) end = text.Length;
                var paragraph = new ParagraphModel { Text = text.Substring(start, end - start) };
                var signature = new StringBuilder(paragraph.Text);
                foreach (FieldData field in fields)
                {
                    bool inside = field.Start >= start && field.End <= end;
                    bool crossing = !inside && field.Start <= end && field.End >= start;
                    if (inside)
                        paragraph.Fields.Add(new FieldData(field.Start - start, field.End - start, field.Code));
                    if (inside || crossing)
                        signature.Append('\u0001').Append(crossing ? "x" : "").Append(field.Start - start).Append(',')
                            .Append(field.End - start).Append(',').Append(field.Code);
                }
                paragraph.Signature = signature.ToString();
                result.Add(paragraph);
                start = end + 1;
            }
            return result;
        }

        internal static List<string> Signatures(string text, IList<FieldData> fields) =>
            SplitParagraphs(text, fields).Select(p => p.Signature).ToList();

        // ------------------------------------------------------------------ writing

        /// <summary>Writes the model into a copy of <paramref name="source"/> (the file as opened or last saved; null for
        /// a new document) and returns the new file's bytes. Paragraphs whose signature is unchanged (the same leading
        /// and trailing paragraphs) keep their XML; the others are rewritten with their text and fields.</summary>
        public static byte[] Write(byte[] source, IList<string> oldSignatures, string text, IList<FieldData> fields,
            DocumentProperties custom, DocumentProperties builtIn)
        {
            var stream = new MemoryStream();
            WordprocessingDocument package;
            if (source != null)
            {
                stream.Write(source, 0, source.Length);
                stream.Position = 0;
                package = WordprocessingDocument.Open(stream, true);
                // The saved package is always turned into a plain document, whatever type the
                // source had. Word's SaveAs2 takes the saved format from its FileFormat argument,
                // but Write has no such argument.
                if (package.DocumentType != WordprocessingDocumentType.Document)
                    package.ChangeDocumentType(WordprocessingDocumentType.Document);
            }
            else
            {
                package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);
                oldSignatures = new List<string>();
            }

            using (package)
            {
                MainDocumentPart main = package.MainDocumentPart ?? package.AddMainDocumentPart();
                if (main.Document == null) main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();
                Body body = main.Document.Body ?? main.Document.AppendChild(new Body());

                List<Paragraph> existing = TopLevelParagraphs(body);
                IList<string> old = existing.Count == oldSignatures.Count ? oldSignatures : existing.Select(_ => (string)null).ToList();
                WriteParagraphs(body, existing, old, SplitParagraphs(text, fields));
                main.Document.Save();

                WriteCustomProperties(package, custom);
                WriteCoreProperties(package, builtIn);
            }
            return stream.ToArray();
        }

        private static void WriteParagraphs(Body body, List<Paragraph> existing, IList<string> old, List<ParagraphModel> wanted)
        {
            // Paragraphs kept as they are: the longest common subsequence of unchanged signatures.
            List<Tuple<int, int>> kept = Unchanged(old, wanted.Select(p => p.Signature).ToList());
            kept.Add(Tuple.Create(existing.Count, wanted.Count)); // sentinel

            int oldIndex = 0, newIndex = 0;
            Paragraph previous = null;
            foreach (Tuple<int, int> anchor in kept)
            {
                int oldCount = anchor.Item1 - oldIndex, newCount = anchor.Item2 - newIndex;
                Paragraph next = anchor.Item1 < existing.Count ? existing[anchor.Item1] : null;
                for (int i = 0; i < newCount; i++)
                {
                    ParagraphModel model = wanted[newIndex + i];
                    Paragraph target;
                    if (i < oldCount)
                    {
                        target = existing[oldIndex + i];
                        Fill(target, model, FirstRunProperties(target) ?? FirstRunProperties(previous ?? next));
                    }
                    else
                    {
                        Paragraph template = previous ?? next ?? existing.FirstOrDefault();
                        target = new Paragraph();
                        if (template?.ParagraphProperties != null)
                        {
                            var copy = (ParagraphProperties)template.ParagraphProperties.CloneNode(true);
                            copy.SectionProperties?.Remove();
                            target.AppendChild(copy);
                        }
                        if (previous != null) previous.InsertAfterSelf(target);
                        else if (next != null) next.InsertBeforeSelf(target);
                        else
                        {
                            SectionProperties section = body.Elements<SectionProperties>().LastOrDefault();
                            if (section != null) section.InsertBeforeSelf(target);
                            else body.AppendChild(target);
                        }
                        Fill(target, model, FirstRunProperties(template));
                    }
                    previous = target;
                }
                for (int i = newCount; i < oldCount; i++)
                {
                    Paragraph gone = existing[oldIndex + i];
                    // A table cell must keep one paragraph.
                    if (gone.Parent is TableCell cell && cell.Elements<Paragraph>().Count() == 1)
                        Fill(gone, new ParagraphModel { Text = "" }, null);
                    else
                        gone.Remove();
                }
                if (next != null) previous = next;
                oldIndex = anchor.Item1 + 1;
                newIndex = anchor.Item2 + 1;
            }
        }

        /// <summary>Pairs (old index, new index) of paragraphs whose signature did not change, in order: the common leading
        /// and trailing ones, and a longest common subsequence of the rest (when small enough).</summary>
        private static List<Tuple<int, int>> Unchanged(IList<string> old, IList<string> wanted)
        {
            var pairs = new List<Tuple<int, int>>();
            int prefix = 0;
            while (prefix < old.Count && prefix < wanted.Count && old[prefix] != null && old[prefix] == wanted[prefix])
                pairs.Add(Tuple.Create(prefix, prefix++));
            int suffix = 0;
            while (suffix < old.Count - prefix && suffix < wanted.Count - prefix &&
                   old[old.Count - 1 - suffix] != null && old[old.Count - 1 - suffix] == wanted[wanted.Count - 1 - suffix])
                suffix++;

            int n = old.Count - prefix - suffix, m = wanted.Count - prefix - suffix;
            if (n > 0 && m > 0 && (long)n * m <= 4_000_000)
            {
                var length = new int[n + 1, m + 1];
                for (int i = n - 1; i >= 0; i--)
                    for (int j = m - 1; j >= 0; j--)
                        length[i, j] = old[prefix + i] != null && old[prefix + i] == wanted[prefix + j]
                            ? length[i + 1, j + 1] + 1
                            : Math.Max(length[i + 1, j], length[i, j + 1]);
                for (int i = 0, j = 0; i < n && j < m;)
                {
                    if (old[prefix + i] != null && old[prefix + i] == wanted[prefix + j]) pairs.Add(Tuple.Create(prefix + i++, prefix + j++));
                    else if (length[i + 1, j] >= length[i, j + 1]) i++;
                    else j++;
                }
            }
            for (int k = suffix; k > 0; k--) pairs.Add(Tuple.Create(old.Count - k, wanted.Count - k));
            return pairs;
        }

        private static RunProperties FirstRunProperties(Paragraph paragraph) =>
            paragraph?.Descendants<Run>().Select(r => r.RunProperties).FirstOrDefault(p => p != null);

        /// <summary>Replaces a paragraph's content (keeping its properties and position markers such as bookmarks) with
        /// runs of the model's text and a w:fldSimple for each field.</summary>
        private static void Fill(Paragraph paragraph, ParagraphModel model, RunProperties runProperties)
        {
            // A rewritten paragraph gets one set of run properties for all of its text: the first
            // found in it, or else in a neighbour. Word keeps the formatting of each run it did
            // not change, so mixed formatting in an edited paragraph is lost here but not in Word.
            runProperties = (RunProperties)runProperties?.CloneNode(true);
            foreach (OpenXmlElement child in paragraph.ChildElements.ToList())
            {
                if (child is ParagraphProperties || child is BookmarkStart || child is BookmarkEnd ||
                    child is CommentRangeStart || child is CommentRangeEnd || child is PermStart || child is PermEnd)
                    continue;
                child.Remove();
            }

            int position = 0;
            foreach (FieldData field in model.Fields.OrderBy(f => f.Start))
            {
                if (field.Start < position) continue; // nested in a field already written: part of its result
                AppendRun(paragraph, model.Text.Substring(position, field.Start - position), runProperties);
                var simple = new SimpleField { Instruction = field.Code };
                AppendRun(simple, model.Text.Substring(field.Start, field.End - field.Start), runProperties);
                paragraph.AppendChild(simple);
                position = field.End;
            }
            AppendRun(paragraph, model.Text.Substring(position), runProperties);
        }

        private static void AppendRun(OpenXmlElement parent, string text, RunProperties runProperties)
        {
            if (string.IsNullOrEmpty(text)) return;
            var run = new Run();
            if (runProperties != null) run.AppendChild((RunProperties)runProperties.CloneNode(true));
            var pending = new StringBuilder();
            void Flush()
            {
                if (pending.Length == 0) return;
                run.AppendChild(new Text(pending.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                pending.Clear();
            }
            foreach (char c in text)
            {
                if (c == '\t') { Flush(); run.AppendChild(new TabChar()); }
                else if (c == '\v' || c == '\n') { Flush(); run.AppendChild(new Break()); }
                else if (c == '\f') { Flush(); run.AppendChild(new Break { Type = BreakValues.Page }); }
                else pending.Append(c);
            }
            Flush();
            parent.AppendChild(run);
        }

        private static void WriteCustomProperties(WordprocessingDocument package, DocumentProperties custom)
        {
            CustomFilePropertiesPart part = package.CustomFilePropertiesPart;
            if (custom.Count == 0)
            {
                if (part != null) package.DeletePart(part);
                return;
            }
            if (part == null) part = package.AddCustomFilePropertiesPart();

            var properties = new Properties();
            properties.AddNamespaceDeclaration("vt", VariantTypesNamespace);
            int id = 2;
            foreach (DocumentProperty property in custom.Items)
            {
                var element = new CustomDocumentProperty { FormatId = CustomPropertyFormatId, PropertyId = id++, Name = property.Name };
                element.AppendChild(VariantOf(property));
                properties.AppendChild(element);
            }
            part.Properties = properties;
            properties.Save();
        }

        private static OpenXmlElement VariantOf(DocumentProperty property)
        {
            object value = property.RawValue;
            switch (property.Type)
            {
                case MsoDocProperties.msoPropertyTypeNumber:
                    return new VTInt32(Convert.ToInt32(value ?? 0, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                case MsoDocProperties.msoPropertyTypeBoolean:
                    return new VTBool(value is bool b && b ? "true" : "false");
                case MsoDocProperties.msoPropertyTypeDate:
                    DateTime date = value is DateTime d ? d : DateTime.Now;
                    return new VTFileTime(date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
                case MsoDocProperties.msoPropertyTypeFloat:
                    return new VTDouble(Convert.ToDouble(value ?? 0.0, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                default:
                    return new VTLPWSTR(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            }
        }

        private static void WriteCoreProperties(WordprocessingDocument package, DocumentProperties builtIn)
        {
            var core = package.PackageProperties;
            string S(string name) => Convert.ToString(builtIn.Find(name)?.RawValue, CultureInfo.InvariantCulture) ?? "";
            DateTime? D(string name) => builtIn.Find(name)?.RawValue is DateTime d ? d.ToUniversalTime() : (DateTime?)null;

            if ((core.Title ?? "") != S(Title)) core.Title = S(Title);
            if ((core.Subject ?? "") != S(Subject)) core.Subject = S(Subject);
            if ((core.Creator ?? "") != S(Author)) core.Creator = S(Author);
            if ((core.Keywords ?? "") != S(Keywords)) core.Keywords = S(Keywords);
            if ((core.Description ?? "") != S(Comments)) core.Description = S(Comments);
            if ((core.LastModifiedBy ?? "") != S(LastAuthor)) core.LastModifiedBy = S(LastAuthor);
            if (D(CreationDate) != null) core.Created = D(CreationDate);
            if (D(LastSaveTime) != null) core.Modified = D(LastSaveTime);
        }
    }
}
