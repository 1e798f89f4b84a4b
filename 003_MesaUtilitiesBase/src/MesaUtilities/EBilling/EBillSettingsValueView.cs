using System;
using MesaUtilities.InvoiceModels;

namespace MesaUtilities
{
    /// <summary>
    /// A key (column) of an e-billing layout with its defaults, merged with the stored override of the key,
    /// and how the key's value is made for a line of the file
    /// </summary>
    public class EBillSettingsValueView
    {
        // (line item, line item number, is the discount line, value found from the settings) -> value of the key
        private readonly Func<LineItemModel, int, bool, string, string> _getValue;

        public EBillSettingsValueView()
        {
        }

        public EBillSettingsValueView(Func<LineItemModel, int, bool, string, string> getValue)
        {
            _getValue = getValue;
        }

        public string Key { get; set; }
        public string FriendlyName { get; set; }
        public string ToolTip { get; set; }
        public bool IsRequired { get; set; }
        public string DataType { get; set; }
        public int? MaxLength { get; set; }
        public int ObjectType { get; set; }
        public string FieldId { get; set; }
        public string TextValue { get; set; }
        public string FormatString { get; set; }

        /// <summary>The name of the key in the file's header</summary>
        public string DisplayedKey
        {
            get { return Key; }
        }

        public EBillSettingsValueView Clone()
        {
            return (EBillSettingsValueView)MemberwiseClone();
        }

        /// <summary>
        /// Takes the stored override of the key: its text, field and object type, and maximum length
        /// </summary>
        public void Merge(EbillSettingsValue setting)
        {
            TextValue = setting.TextValue;
            FieldId = setting.FieldId;
            if (setting.ObjectType > 0)
            {
                ObjectType = setting.ObjectType;
            }
            if (setting.MaxLength.HasValue)
            {
                MaxLength = setting.MaxLength;
            }
        }

        /// <summary>
        /// The value of the key for a line: made by the key's own function (else the value found from the settings),
        /// then formatted with FormatString as the key's DataType
        /// </summary>
        public string ProcessValue(LineItemModel lineItem, int lineItemNumber, bool isDiscountLine, string baseValue)
        {
            string value = _getValue == null ? baseValue : _getValue(lineItem, lineItemNumber, isDiscountLine, baseValue);
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(FormatString) || string.IsNullOrEmpty(DataType))
            {
                return value;
            }

            bool success = true;
            switch (DataType.ToLower())
            {
                case "datetime":
                    DateTime date = NorleNiaBase.ParseDate(value, ref success);
                    return success ? date.ToString(FormatString) : value;
                case "decimal":
                    decimal number = NorleNiaBase.ParseDecimal(value, out success);
                    return success ? number.ToString(FormatString) : value;
                default:
                    return value;
            }
        }
    }
}
