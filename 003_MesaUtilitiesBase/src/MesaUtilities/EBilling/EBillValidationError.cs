using System;

namespace MesaUtilities
{
    /// <summary>
    /// One fault of an e-billing file: its kind, where it is (row and column of the file, -1 when not in a row),
    /// the key and the invoice it concerns
    /// </summary>
    public class EBillValidationError
    {
        public short ErrorTypeId { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public string Key { get; set; }
        public Guid InvoiceId { get; set; }
        public string InvoiceName { get; set; }
        public string Message { get; set; }

        public static EBillValidationError Required(int rowIndex, int columnIndex, string key, Guid invoiceId, string invoiceName)
        {
            return EBillValidationType.Required.ToError(rowIndex, columnIndex, key, invoiceId, invoiceName, key);
        }

        public static EBillValidationError MaxLength(int rowIndex, int columnIndex, string key, int maxLength, Guid invoiceId, string invoiceName)
        {
            return EBillValidationType.MaxLength.ToError(rowIndex, columnIndex, key, invoiceId, invoiceName, string.Format("{0} (at most {1} characters)", key, maxLength));
        }
    }
}
