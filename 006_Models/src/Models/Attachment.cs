/*
 * Defines attachment records, their filter and grid settings, and the payloads posted when files
 * are uploaded. The only behaviour is Attachment.GetFieldValue, which turns a raw additional-field
 * value into display text. It picks a default format string from the data type name, parses the
 * value into the matching type through NorleNiaBase helpers, and formats it. When no format
 * applies or parsing fails, it falls back to NorleNiaBase.ParseString. The upload classes pair
 * posted HttpPostedFileBase files with CBFormField values, either one field set for the whole
 * request or one per file.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MesaUtilities;

namespace Models
{
    public class Attachment
    {
        public Attachment() { }

        public Guid AttachmentId { get; set; }

        public string Name { get; set; }

        public string FilePath { get; set; }

        public NameGuidType LinkedParent { get; set; }

        public Guid CreatorId { get; set; }

        public string CreatorName { get; set; }

        public DateTime FileCreateDate { get; set; }

        public string JsFileCreateDate { get; set; }

        public DateTime FileModifiedDate { get; set; }

        public string JsFileModifiedDate { get; set; }

        public string Category { get; set; }

        public int FileSize { get; set; }

        public decimal RevisionNumber { get; set; }

        public Guid MatterId { get; set; }

        public string MatterName { get; set; }

        public Guid ClientContactId { get; set; }

        public string ClientContactName { get; set; }

        public Guid ClientCompanyId { get; set; }

        public string ClientCompanyName { get; set; }

        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// Example: value 1234.5 with dataType "Decimal" and no format gets "C2", which gives a
        /// two-decimal currency string in the current culture if the type resolves to Decimal and
        /// parsing succeeds. dataType "Double" gets no default, so with an empty format it skips
        /// formatting and goes straight to ParseString. A null value always goes to ParseString.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            if (value != null && string.IsNullOrEmpty(format))
            {
                if (NorleNiaBase.StringsAreEqual(dataType, "DateTime")) { format = "d"; }
                else if (NorleNiaBase.StringsAreEqual(dataType, "Decimal")) { format = "C2"; }
                else if (NorleNiaBase.StringsAreEqual(dataType, "Int32")) { format = "N0"; }
            }

            if (value != null && !string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool success = true;

                // Only the DateTime, Decimal, Double, Int16 and Int32 type codes are formatted;
                // any other type code falls through to ParseString.
                switch (Type.GetTypeCode(NorleNiaBase.GetType(dataType)))
                {
                    case TypeCode.DateTime:
                        DateTime dateVal = NorleNiaBase.ParseDate(value, ref success);
                        // In each case the success flag reported by the parser decides between
                        // formatting and the string fallback.
                        if (success) { return dateVal.ToString(format); }
                        break;

                    case TypeCode.Decimal:
                        decimal decVal = NorleNiaBase.ParseDecimal(value, out success);
                        if (success) { return decVal.ToString(format); }
                        break;

                    case TypeCode.Double:
                        double dblVal = NorleNiaBase.ParseDouble(value, out success, false);
                        if (success) { return dblVal.ToString(format); }
                        break;

                    case TypeCode.Int16:
                    // Int16 values are parsed through the integer helper into an int before
                    // formatting.
                    case TypeCode.Int32:
                        int intVal = NorleNiaBase.ParseInteger(value, ref success);
                        if (success) { return intVal.ToString(format); }
                        break;
                }
            }

            return NorleNiaBase.ParseString(value, false);
        }
    }

    public class AttachmentFilter
    {
        public AttachmentFilter() { }

        public int ParentType { get; set; }

        public int ParentField { get; set; }

        public string ParentName { get; set; }

        public Guid ParentId { get; set; }

        public string Category { get; set; }
    }

    /// <summary>
    /// Grid preferences: sort column and direction, grouping field names, a timer value and a
    /// registry key.
    /// </summary>
    public class Attachment_GridSettings
    {
        public Attachment_GridSortSettings SortBy { get; set; }

        public string[] Groups { get; set; }

        public int Timer { get; set; }

        public string RegistryKey { get; set; }
    }

    public class Attachment_GridSortSettings
    {
        public Attachment_GridSortSettings() { }

        public string DataField { get; set; }

        public string Direction { get; set; }
    }

    public class AddThirdPartyHtmlResumeDocument_SubmissionResult
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }

    /// <summary>
    /// One upload request: the target object as a string id and an int type, the files, optional
    /// resume text, and one set of form fields for the whole request.
    /// </summary>
    public class AttachmentData
    {
        public string linkedObject { get; set; }

        public int linkedType { get; set; }

        public UploadFileType AttachmentType { get; set; }

        public IEnumerable<HttpPostedFileBase> fileupload { get; set; }

        public string resumeText { get; set; }

        public bool markAsCandidate { get; set; }

        public CBFormField[] fields { get; set; }
    }

    /// <summary>
    /// Same target and fields as AttachmentData, without files or resume text.
    /// </summary>
    public class AttachmentDataFields
    {
	    public string linkedObject { get; set; }

        public int linkedType { get; set; }

        public CBFormField[] fields { get; set; }
    }

    /// <summary>
    /// Multi-file variant of AttachmentData that carries an array of per-file field sets instead of
    /// one fields array. Nothing in the class checks that the array's length matches the number of
    /// uploaded files.
    /// </summary>
    public class AttachmentDataMulti
    {
        #region View + Offline Model Properties

        public string linkedObject { get; set; }

        public int linkedType { get; set; }

        public UploadFileType AttachmentType { get; set; }

        public IEnumerable<HttpPostedFileBase> fileupload { get; set; }

        public string resumeText { get; set; }

        public bool markAsCandidate { get; set; }

        /* Multi-upload support allowing per-file custom field values. */

        public AttachmentDataMultiFields[] EachFileFields { get; set; }

        #endregion View + Offline Model Properties
    }

    public class AttachmentDataMultiFields
    {
        #region View + Offline Model Properties

        public CBFormField[] fields { get; set; }

        #endregion View + Offline Model Properties

    }
}
