// Stand-in for Microsoft Office (not rebuilt): one DocumentProperty of Microsoft.Office.Core (name, typed value, Delete).
using System;
using System.Globalization;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Holds one property's name, type and value in memory, converts each value set through Value
    /// to that type, and reports changes and deletion to the owning collection; unlike the Office
    /// interface, it has no LinkToContent, LinkSource, Application or Parent.
    /// </summary>
    public class DocumentProperty
    {
        private readonly DocumentProperties _owner;
        private readonly bool _builtIn;
        private object _value;
        private bool _deleted;

        internal DocumentProperty(DocumentProperties owner, string name, MsoDocProperties type, object value, bool builtIn)
        {
            _owner = owner;
            Name = name;
            Type = type;
            _value = value;
            _builtIn = builtIn;
        }

        public string Name { get; }

        public MsoDocProperties Type { get; }

        /// <summary>The value, converted to the property's type when set (as Office does; an unconvertible value throws).</summary>
        public object Value
        {
            get => _value;
            set
            {
                if (_deleted) throw new InvalidOperationException("The document property '" + Name + "' has been deleted.");
                _value = ConvertValue(value, Type);
                _owner.OnValueChanged();
            }
        }

        public void Delete()
        {
            if (_builtIn) throw new ArgumentException("Built-in document properties cannot be deleted.");
            if (_deleted) return;
            _deleted = true;
            _owner.Remove(this);
        }

        /// <summary>The raw value for the writer, without conversion.</summary>
        internal object RawValue => _value;

        internal void SetLoaded(object value) => _value = value;

        internal static object ConvertValue(object value, MsoDocProperties type)
        {
            if (value == null) return type == MsoDocProperties.msoPropertyTypeString ? "" : null;
            try
            {
                switch (type)
                {
                    case MsoDocProperties.msoPropertyTypeNumber: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case MsoDocProperties.msoPropertyTypeBoolean: return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    case MsoDocProperties.msoPropertyTypeDate: return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    case MsoDocProperties.msoPropertyTypeFloat: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    default: return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new ArgumentException("The value '" + value + "' does not fit a document property of type " + type + ".", e);
            }
        }
    }
}
