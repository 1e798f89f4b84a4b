// Stand-in for Microsoft Office (not rebuilt): the DocumentProperties collection of Microsoft.Office.Core, over a
// document's custom properties (the .docx custom properties part) or its built-in ones (the core properties).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Core
{
    public class DocumentProperties : IEnumerable
    {
        private readonly List<DocumentProperty> _items;
        private readonly bool _builtIn;
        private readonly Action _changed;

        internal DocumentProperties(bool builtIn, Action changed)
        {
            _items = new List<DocumentProperty>();
            _builtIn = builtIn;
            _changed = changed;
        }

        public int Count => _items.Count;

        /// <summary>By name (case-insensitive) or by 1-based position; throws ArgumentException when missing, as Office does.</summary>
        public DocumentProperty this[object index]
        {
            get
            {
                if (index is string name)
                {
                    DocumentProperty found = Find(name);
                    if (found == null)
                        throw new ArgumentException("Value does not fall within the expected range. (no document property '" + name + "')");
                    return found;
                }
                if (index is int || index is short || index is long)
                {
                    int i = Convert.ToInt32(index);
                    if (i < 1 || i > _items.Count)
                        throw new ArgumentException("Value does not fall within the expected range. (document property " + i + ")");
                    return _items[i - 1];
                }
                throw new ArgumentException("Value does not fall within the expected range.");
            }
        }

        /// <summary>Adds a custom property. Type is an MsoDocProperties (or its int value); when missing it follows the value's type.
        /// Linking to content is not supported. A name already present throws, as in Office.</summary>
        public DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null, object LinkSource = null)
        {
            if (_builtIn)
                throw new ArgumentException("Built-in document properties cannot be added.");
            if (string.IsNullOrEmpty(Name))
                throw new ArgumentException("A document property needs a name.");
            // Office links such a property to the content that LinkSource names; this stub throws
            // NotSupportedException instead and otherwise ignores LinkSource.
            if (LinkToContent)
                throw new NotSupportedException("Linked document properties are not supported by the Office stand-in.");
            if (Find(Name) != null)
                throw new ArgumentException("A document property named '" + Name + "' already exists.");

            MsoDocProperties type = Type == null || Type is Missing
                ? TypeOfValue(Value)
                : (MsoDocProperties)Convert.ToInt32(Type);
            var property = new DocumentProperty(this, Name, type, DocumentProperty.ConvertValue(Value, type), builtIn: false);
            _items.Add(property);
            _changed?.Invoke();
            return property;
        }

        public IEnumerator GetEnumerator() => new List<DocumentProperty>(_items).GetEnumerator();

        internal bool IsBuiltIn => _builtIn;

        internal IEnumerable<DocumentProperty> Items => _items;

        internal DocumentProperty Find(string name) =>
            _items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a property without raising Changed (reading a file, built-in slots).</summary>
        internal DocumentProperty AddLoaded(string name, MsoDocProperties type, object value)
        {
            var property = new DocumentProperty(this, name, type, value, _builtIn);
            _items.Add(property);
            return property;
        }

        internal void Clear() => _items.Clear();

        internal void Remove(DocumentProperty property)
        {
            if (_items.Remove(property)) _changed?.Invoke();
        }

        internal void OnValueChanged() => _changed?.Invoke();

        private static MsoDocProperties TypeOfValue(object value)
        {
            switch (value)
            {
                case bool _: return MsoDocProperties.msoPropertyTypeBoolean;
                case DateTime _: return MsoDocProperties.msoPropertyTypeDate;
                case int _: case short _: case long _: case byte _: return MsoDocProperties.msoPropertyTypeNumber;
                case double _: case float _: case decimal _: return MsoDocProperties.msoPropertyTypeFloat;
                default: return MsoDocProperties.msoPropertyTypeString;
            }
        }
    }
}
