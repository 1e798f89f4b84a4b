using System.ComponentModel;

namespace MesaUtilities
{
    /// <summary>
    /// Field Id for object level fields. Fields that have been marked as object fields in the Primary library 
    /// </summary>
    public enum ObjectField
    {
        /// <summary>
        /// 0
        /// </summary>
        None = 0,
        /// <summary>
        /// 1
        /// </summary>
        [Description("Active Status")]
        Status = 1,
        /// <summary>
        /// 2
        /// </summary>
        Class = 2,
        /// <summary>
        /// 3
        /// </summary>
        [Description("Creation Date")]
        Created = 3,
        /// <summary>
        /// 4
        /// </summary>
        [Description("Modification Date")]
        Modified = 4,
        /// <summary>
        /// 5
        /// </summary>
        Owner = 5,
        /// <summary>
        /// 6
        /// </summary>
        Creator = 6,
        /// <summary>
        /// 7
        /// </summary>
        ObjectID = 7,
        /// <summary>
        /// 8
        /// </summary>
        ObjectType = 8,
        /// <summary>
        /// 9
        /// </summary>
        ImportId = 9,
        /// <summary>
        /// 10
        /// </summary>
        AccessLevel = 10,
        /// <summary>
        /// 11
        /// </summary>
        OtherKey = 11,
        /// <summary>
        /// 12
        /// </summary>
        Priority = 12,
        /// <summary>
        /// Values are stored ids, not positions, so keep each number as it is; 15 and 19 are
        /// skipped.
        /// </summary>
        InactiveUserId = 13,
        ManagerId = 14,
        FromLinked = 16,
        FromLinkedType = 17,
        RelationShip = 18,
        AutoAccept = 20,
        DocumentContent = 21,
        ScheduledFor = 22,
        ScheduledUsers = 23,
        /// <summary>
        /// EventType is 31 and sits out of order, so 26 to 30 are free but 31 is taken when adding
        /// members.
        /// </summary>
        EventType = 31,
        Originators = 24,
        Count = 25,
        /// <summary>
        /// 1026
        /// </summary>
        Name = 1026,
        /// <summary>
        /// Takes its value from GenericFields.Description; if that matches another member here,
        /// both names share one value.
        /// </summary>
        Description = GenericFields.Description,
        EmailAddress = EmailAddressFields.EmailAddress
    }
}
