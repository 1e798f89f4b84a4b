namespace MesaUtilities
{
    /// <summary>
    /// Item types of form items and of the object fields that need special handling.
    /// Each object type has its own fields from 1 to 25 (see ObjectField); System is the first custom field.
    /// </summary>
    public enum ItemType
    {
        ScheduledUsers = 23,
        Created = 3,
        Modified = 4,
        System = 26,

        Header = 10001,
        StaticText = 10002,
        HorizontalRule = 10003,
        Spacer = 10004,
        Panel = 10005,
        Selector = 10006,
        ConnexysURL = 10007,

        ContactLink1 = 10101,
        ContactLink2 = 10102,
        ContactLink3 = 10103,
        ContactLink4 = 10104,
        ContactLink5 = 10105,
        ContactLink6 = 10106,
        ContactLink7 = 10107,
        ContactLinkOB = 10108,

        TaskLink1 = 10201,
        TaskLink2 = 10202,
        TaskLink3 = 10203,
        TaskLink4 = 10204,
        TaskLink5 = 10205,
        TaskLink6 = 10206,

        JournalEntryLink = 10301
    }
}
