using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A kind of fault of an e-billing file
    /// </summary>
    public class EBillValidationType
    {
        public static readonly EBillValidationType Required = new EBillValidationType { TypeId = 1, Name = "Required", Description = "a required value is missing" };
        public static readonly EBillValidationType MaxLength = new EBillValidationType { TypeId = 2, Name = "Maximum length", Description = "the value is too long" };

        public static readonly List<EBillValidationType> ValidationTypes = new List<EBillValidationType> { Required, MaxLength };

        public short TypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// A fault of this kind
        /// </summary>
        /// <param name="fieldName">what the value is, for the message (the key when empty)</param>
        public EBillValidationError ToError(int rowIndex, int columnIndex, string key, Guid invoiceId, string invoiceName, string fieldName)
        {
            return new EBillValidationError
            {
                ErrorTypeId = TypeId,
                RowIndex = rowIndex,
                ColumnIndex = columnIndex,
                Key = key,
                InvoiceId = invoiceId,
                InvoiceName = invoiceName,
                Message = string.Format("{0}: {1}", string.IsNullOrEmpty(fieldName) ? key : fieldName, Description)
            };
        }
    }
}
