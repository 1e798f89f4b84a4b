/*
 * Declares data shapes for activities, emails, calendar items, workflows and conflict checks; the
 * types hold values only and compute nothing.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// Numbering starts at 1, so default(SchedulingType) is 0, which is no named member; an unset
    /// field of this type has to be checked for that value.
    /// </summary>
    public enum SchedulingType
    {
        Scheduled = 1,
        Tasked = 2
    }

    public class EmailAttachment
    {
    }

    public class ActivityAssignment
    {
    }

    public class ActivityFilter
    {
    }

    public class ActivityFilterResult
    {
    }

    public class ActivityTask
    {
    }

    public class ActivityTaskPage
    {
    }

    public class Attachable
    {
    }

    /// <summary>
    /// Derives from List&lt;EmailAttachment&gt;, so it has every list member and can be passed
    /// wherever that list type is expected.
    /// </summary>
    public class AttachmentCollection : List<EmailAttachment>
    {
    }

    public class Attachment_SubmissionResult
    {
    }

    public class CBActivity
    {
    }

    public class CBActivityGroup
    {
    }

    public class CBReminder
    {
    }

    public class CalendarFilterProfileModel
    {
    }

    public class ConflictCheckSearchInitialResult
    {
    }

    /// <summary>
    /// One match from a conflict-check search, giving the object, its type and the field where the
    /// text was found.
    /// </summary>
    public class ConflictCheckSearchResultItem
    {
        public string objectName { get; set; }
        public string objectTypeName { get; set; }
        public string fieldName { get; set; }
        // the matched text, with the match marked up in HTML
        public string highlights { get; set; }
    }

    public class ConflictInfo
    {
    }

    public class Email
    {
    }

    public class EmailAddress
    {
    }

    public class EmailAttachmentInfo
    {
    }

    public class EventAttendeeResponse
    {
    }

    public class ExistingAppointments
    {
    }

    public class LinkedObject
    {
    }

    public class LookupCandidateModel
    {
    }

    public class OccurrenceModel
    {
    }

    public class RecipientCollection
    {
    }

    public class RecurrenceSettings
    {
    }

    /// <summary>
    /// A new filter starts with ObjectType 0 and all three flags false.
    /// </summary>
    public class RelatedFilterModel
    {
        public int ObjectType { get; set; }
        public bool ShowInactive { get; set; }
        public bool ShowFromLinked { get; set; }
        public bool ShowCompleted { get; set; }
    }

    public class WorkflowDefinition
    {
    }

    public class WorkflowMyTask
    {
    }

    public class WorkflowStatusLogItem
    {
    }
}
