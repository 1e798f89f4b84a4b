using System;
using System.Collections.Generic;
using Xunit;
using ZenreZo;

namespace Tests.ContentBoss
{
    /// <summary>
    /// An IAddIn over a document that is only its CB properties, for the time entry and properties forms
    /// </summary>
    public class TimeEntryTestAddIn : IAddIn
    {
        /// <summary>
        /// Tests fill this before building a form, and the form reads it back through
        /// GetDocumentCbProperty.
        /// </summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string GetDocumentCbProperty(string name)
        {
            // A missing property reads as an empty string rather than throwing, so unset fields
            // show blank.
            return Properties.TryGetValue(name, out var value) ? value : "";
        }

        public void SetDocumentCbProperty(string name, string value)
        {
            Properties[name] = value;
        }

        /// <summary>
        /// Everything outside the CB properties throws. A form that reaches for the real document
        /// fails the test instead of reading a made-up value.
        /// </summary>
        public DateTime GetDocumentCreationDate() => throw new NotSupportedException();
        public string GetDocumentFilePath() => throw new NotSupportedException();
        public int GetDocumentFileSize() => throw new NotSupportedException();
        public bool GetDocumentIsReadOnly() => throw new NotSupportedException();
        public void OpenDocument(string filePath) => throw new NotSupportedException();
        public string SaveActiveDocument() => throw new NotSupportedException();
        public string SaveTemporaryLocalCopy(string fileName = null) => throw new NotSupportedException();
    }

    /// <summary>
    /// The forms read the static AddInGlobals and WordRequestManager, so these tests run alone
    /// </summary>
    [CollectionDefinition("TimeEntry add-in globals", DisableParallelization = true)]
    public class TimeEntryGlobalsCollection
    {
    }
}
