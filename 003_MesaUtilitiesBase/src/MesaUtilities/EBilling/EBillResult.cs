using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// An e-billing (LEDES) or NACHA file made from invoices or payments: its contents and name, whether it is valid,
    /// and what is wrong with it
    /// </summary>
    public class EBillResult
    {
        public EBillResult()
        {
            IsValid = true;
            Errors = new List<EBillValidationError>();
            DistinctErrors = new List<EBillValidationType>();
        }

        public string FileData { get; set; }
        public string FileName { get; set; }
        public bool IsValid { get; set; }
        public List<EBillValidationError> Errors { get; set; }
        /// <summary>The kinds of error found in the file</summary>
        public List<EBillValidationType> DistinctErrors { get; set; }
        public string GeneralErrorMessage { get; set; }
    }
}
