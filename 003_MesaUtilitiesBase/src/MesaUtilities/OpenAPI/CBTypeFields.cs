/*
 * Maps record types and their fields to fixed integer ids, so other code can write
 * InvoiceFields.IssueDate instead of the bare number 3002. Each class derives from the empty
 * CBTypeFields and adds only constants, plus two string arrays on ActivityFields, so nothing here
 * holds state or runs logic. Many ids repeat across classes with the same number, such as Name =
 * 1026 and Description = 1211, and a few constants carry VirtualFieldAttribute. Because these are
 * C# const fields, their values are copied into calling assemblies when those are compiled, so a
 * changed number reaches other assemblies only after they are rebuilt.
 */
using System;

namespace MesaUtilities
{
    /// <summary>
    /// Common base for every ...Fields class below and for ConflictChecks. It declares no members
    /// of its own, so each subclass is a plain holder of constants, and an instance of any of them
    /// carries no state.
    /// </summary>
    public class CBTypeFields
    {
        #region Public Constructors

        /// <summary>
        /// An explicit public parameterless constructor, the same one the compiler would otherwise
        /// supply. No subclass here declares a constructor, so each gets a default one that calls
        /// this.
        /// </summary>
        public CBTypeFields() { }

        #endregion Public Constructors
    }

    /// <summary>
    /// AttributeUsage limits this marker to fields, so the compiler rejects it on a class, property
    /// or method. AllowMultiple keeps its default of false, so a field can carry it at most once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VirtualFieldAttribute : Attribute
    {
        /// <summary>
        /// Takes no arguments and stores no data, so the attribute's presence alone is the signal.
        /// Here it tags ActivityFields.ScheduledFor and ScheduledUsers,
        /// ConsolidatedBillFields.ConsolidatedApprovalStatus and MatterFields.Originators. A caller
        /// finds it by reflection:
        /// typeof(MatterFields).GetField("Originators").IsDefined(typeof(VirtualFieldAttribute),
        /// false) returns true, and it returns false for a field without the tag.
        /// </summary>
        public VirtualFieldAttribute()
        {
        }
    }

    #region GenericFields
    /// <summary>
    /// These fields are generic try LobObject Attributes
    /// The FieldID and Mapping Value are the same
    /// They also do not map one to one to Seam Entity Model - they are used by both
    /// </summary>
    public class GenericFields : CBTypeFields
    {
        /// <summary>
        /// The number 1026 is also Name in CompanyFields, CaseFields and CategoryFields, EmailName
        /// in EmailFields, and the first entry of both ActivityFields sync arrays. Those are
        /// separate literals, so changing this value leaves them at 1026.
        /// </summary>
        public const int Name = 1026;
        /// <summary>
        /// The number 1211 also appears as Description or Notes in ProjectFields, CallFields,
        /// InvoiceFields, ProductFields, TaxItemFields, CategoryFields, ProductLineItemFields,
        /// PaymentFields, CreditFields and RefundFields, each written as its own literal.
        /// </summary>
        public const int Description = 1211;
        /// <summary>
        /// SalesFields.Status and CallFields.Results use the same 1245.
        /// </summary>
        public const int Status = 1245;
        /// <summary>
        /// For Convert to Clio
        /// </summary>
        public const int TimeMattersId = 1020;
        /// <summary>
        /// For Convert to Clio
        /// </summary>
        public const int TimeSlipsId = 1021;
        /// <summary>
        /// For Convert to Clio
        /// </summary>
        public const int TimeSlipsNickName1 = 1022;
        // QB Stuff
        /// <summary>
        /// FieldId/Value for ExportInvoiceToQuickbooks
        /// </summary>
        public const int QuickbooksId = 3090;
        /// <summary>
        /// FieldId/Value for ExportInvoiceToQuickbooks
        /// </summary>
        public const int QuickbooksRealmId = 3091;
        /// <summary>
        /// FieldId/Value for ExportInvoiceToQuickbooks
        /// </summary>
        public const int QuickbooksSyncToken = 3092;
        /// <summary>
        /// FieldId/Value for ExportInvoiceToQuickbooks
        /// </summary>
        public const int QuickbooksLastSynced = 3093;
        /// <summary>
        /// This field is used to store the id of the entity in the other app
        /// Used when converting to Clio the id of the thing in Clio in Mesa
        /// </summary>
        public const int QuickbooksLinkedId = 3096;
        /// <summary>
        /// This field is used to store the id of the entity in the other app
        /// Used when converting to Clio the id of the thing in Clio in Mesa
        /// </summary>
        public const int QuickbooksLinkedSyncToken = 3097;
    }
    #endregion

    #region ClientPortalFields
    /// <summary>
    /// Portal counterparts of ordinary fields. Several are an existing id plus 90000: PortalName
    /// 91026 = 90000 + 1026 and PortalDescription 91211 = 90000 + 1211.
    /// ActivityFields.PortalColorID and MatterFields.PortalOpenDate follow the same sum.
    /// </summary>
    public class ClientPortalFields : CBTypeFields
    {
        /// <summary>
        /// This is the bare 90000, with nothing added, and it is the lowest value in this class.
        /// </summary>
        public const int PortalIsSharedWith = 90000;
        public const int PortalName = 91026;
        public const int PortalDescription = 91211;
        public const int PortalCreator = 90006;
        /// <summary>
        /// AttachmentFields.UploadFromPortal carries the same 90007.
        /// </summary>
        public const int UploadFromPortal = 90007;
        public const int PortalMatter = 90010;
        /// <summary>
        /// 91417 is 90000 plus 1417, the number used by AttachmentFields.RevisionNumber and
        /// ActivityFields.PercentComplete.
        /// </summary>
        public const int PortalRevisionNumber = 91417;
    }
    #endregion

    #region ContactFields
    /// <summary>
    /// ObjectType gives the record-type number, and the remaining constants are field ids read
    /// against that type.
    /// </summary>
    public class ContactFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Contact records are type 4, companies 3 and users 1. Across this file, type numbers
        /// differ between classes except 6, which OpportunityFields and SalesFields both use.
        /// </summary>
        public const int ObjectType = 4;

        /// <summary>
        /// FirstName and LastName are 1078 and 1079 here, but UserFields uses 1014 and 1015 for its
        /// name parts.
        /// </summary>
        public const int FirstName = 1078;
        public const int LastName = 1079;
        public const int MiddleName = 1499;
        /// <summary>
        /// FullName 1500 follows MiddleName 1499 and is its own id, apart from the three name-part
        /// ids.
        /// </summary>
        public const int FullName = 1500;

        public const int Title = 1046;
        /// <summary>
        /// The company lookup 1025 recurs in OpportunityFields, SalesFields, CaseFields,
        /// ContractFields and AssetFields.
        /// </summary>
        public const int CompanyLookup = 1025;
        public const int CurrentEmployer = 3602;

        /// <summary>
        /// CompanyFields.LinkedInId uses the same 1153.
        /// </summary>
        public const int LinkedInId = 1153;

        public const int LinkedinProfile = 3626;
        public const int LinkedinPicture = 3627;
        public const int LinkedinSummary = 3636;

        //Invoice Recipient Fields//
        public const int InvoiceRecipient = 3637;
        /// <summary>
        /// InvoiceRecipient 3637 and EmailInvoice 3638 are repeated unchanged in CompanyFields.
        /// MatterFields uses 1045 and 1048 for fields of the same names.
        /// </summary>
        public const int EmailInvoice = 3638;

        #endregion Enums
    }
    #endregion

    #region CompanyFields
    public class CompanyFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Company records are type 3, one below ContactFields' 4.
        /// </summary>
        public const int ObjectType = 3;

        public const int IsClient = 1003;
        public const int URL = 1094;
        public const int LinkedInId = 1153;
        public const int Name = 1026;
        public const int PhoneNumber = 1035;
        /// <summary>
        /// Address here is a single company field, 1023. AddressFields is a separate type, 53,
        /// whose line ids run from 1027 to 1033.
        /// </summary>
        public const int Address = 1023;

        //Invoice Recipient Fields//
        public const int InvoiceRecipient = 3637;
        public const int EmailInvoice = 3638;

        /// <summary>
        /// MatterFields.Key is also 4000. It is the only constant in either class in the 4000s.
        /// </summary>
        public const int Key = 4000;
        /// <summary>
        /// The four BillTo ids run 3639 to 3642. MatterFields has fields with the same four names
        /// at 1056 to 1059.
        /// </summary>
        public const int BillToContactName = 3639;
        public const int BillToCompanyName = 3640;
        public const int BillToAddress = 3641;
        public const int BillToPhone = 3642;

        /// <summary>
        /// The client number is 3643 here, while MatterFields.ClientNumber is 1081.
        /// </summary>
        public const int ClientNumber = 3643;

        /// <summary>
        /// The StopWorkOrder pair is 3645/3646 here and 1097/1098 in MatterFields. The number 3644
        /// is not used in this class.
        /// </summary>
        public const int StopWorkOrderDate = 3645;
        public const int StopWorkOrderInvoked = 3646;

        #endregion Enums
    }
    #endregion

    #region AddressFields
    public class AddressFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Address records are type 53.
        /// </summary>
        public const int ObjectType = 53;

        /// <summary>
        /// Line1 through Country run consecutively from 1027 to 1033, and County 1395 sits outside
        /// that run. MatterFields.BillingPartner also uses 1027.
        /// </summary>
        public const int Line1 = 1027;
        public const int Line2 = 1028;
        public const int Line3 = 1029;
        public const int City = 1030;
        public const int State = 1031;
        public const int Zip = 1032;
        public const int Country = 1033;
        public const int County = 1395;

        #endregion Enums
    }
    #endregion

    #region PhoneFields
    /// <summary>
    /// Phone records are type 58.
    /// </summary>
    public class PhoneFields : CBTypeFields
    {
        #region Enums

        public const int ObjectType = 58;

        /// <summary>
        /// CompanyFields.PhoneNumber and CallFields.PhoneNumber carry the same 1035.
        /// </summary>
        public const int FormattedNumber = 1035;
        public const int CleanNumber = 1036;
        public const int Extension = 1080;
        public const int AreaCode = 1396;
        /// <summary>
        /// CountryCode 5801 and PhoneMaskId 5802 begin with 58, the digits of this ObjectType,
        /// unlike the four-digit 1000-range ids above them.
        /// </summary>
        public const int CountryCode = 5801;
        public const int PhoneMaskId = 5802;

        #endregion Enums
    }
    #endregion

    #region EmailAddreessFields
    /// <summary>
    /// Email-address records are type 7 and have one field, EmailAddress 1259, separate from the
    /// email-message type EmailFields (16).
    /// </summary>
    public class EmailAddressFields : CBTypeFields
    {
        #region Enums

        public const int ObjectType = 7;

        public const int EmailAddress = 1259;

        #endregion Enums
    }
    #endregion

    #region ActivityFields
    /// <summary>
    /// Besides int ids, this class holds the string arrays of field ids to sync, class numbers,
    /// relationship numbers and the Office 365 field ids.
    /// </summary>
    public class ActivityFields : CBTypeFields
    {
        #region Sync Fields
        /// <summary>
        /// The ids are stored as strings, so a caller comparing them with the int constants must
        /// convert first. For example, StartDate.ToString() gives "1216", which equals the second
        /// entry. The list has six entries, ending with AllDayEvent "1221". readonly fixes only the
        /// array reference; its elements can still be assigned.
        /// </summary>
        public static readonly string[] AppointmentFieldsToSync =
      {
            "1026", //Name
            "1216", //StartDate
            "1217", //EndDate
            "1220", //Location
            "1211", //Description
            "1221" //AllDayEvent
        };
        /// <summary>
        /// This is the appointment list without AllDayEvent, so it has five entries. The trailing
        /// comma after "1211" is allowed in a C# array initialiser and adds no element.
        /// </summary>
        public static readonly string[] TaskFieldsToSync =
        {
            "1026", //Name
            "1216", //StartDate
            "1217", //EndDate
            "1220", //Location
            "1211", //Description
        };
        #endregion Sync Fields

        #region Enums
        /// <summary>
        /// ObjectType, Class and ClassTask all equal 2, so the number alone does not tell which of
        /// the three a stored value means.
        /// </summary>
        public const int ObjectType = 2;
        /// <summary>
        /// CalendarObjectType 2222 is a separate type number from ObjectType 2.
        /// </summary>
        public const int CalendarObjectType = 2222;

        /// <summary>
        /// ScheduledFor (22) and ScheduledUsers (23) are the only constants in this class that
        /// carry VirtualField. Their values sit far below the 12xx ids of the plain fields.
        /// </summary>
        [VirtualField]
        public const int ScheduledFor = 22;

        [VirtualField]
        public const int ScheduledUsers = 23;
        /// <summary>
        /// DueDate through AllDayEvent run consecutively from 1215 to 1221.
        /// </summary>
        public const int DueDate = 1215;
        /// <summary>
        /// StartDate 1216, EndDate 1217, Location 1220 and AllDayEvent 1221, together with
        /// Description 1211 and Name 1026, are the values written as strings in the sync arrays
        /// above.
        /// </summary>
        public const int StartDate = 1216;
        public const int EndDate = 1217;
        public const int OriginalStartDate = 1218;
        public const int OriginalEndDate = 1219;
        public const int Location = 1220;
        public const int AllDayEvent = 1221;
        /// <summary>
        /// RollForward 1228 and Color 1231 fall between the date block and the reminder block.
        /// </summary>
        public const int RollForward = 1228;
        public const int Color = 1231;
        /// <summary>
        /// The reminder ids are 1233, 1235, 1236 and 1237. AttachmentFields.FilePath also uses
        /// 1235.
        /// </summary>
        public const int ReminderEnabled = 1233;
        public const int EmailReminderEnabled = 1235;
        public const int EmailReminderOptions = 1236;
        public const int EmailRecipients = 1237;
        public const int ReminderDateTime = 1264;
        public const int ScheduledBy = 1270;
        public const int HideDetailsAndShowAs = 1294;
        /// <summary>
        /// PercentComplete 1417 is the same number as AttachmentFields.RevisionNumber.
        /// </summary>
        public const int PercentComplete = 1417;
        public const int CompletionDate = 1418;
        public const int RemindScheduledFor = 1435;
        /// <summary>
        /// RecurrenceSettings 1437 sits next to UserFields.LEDESXMLClassificationCode 1439 and
        /// Initials 1436, which are different fields.
        /// </summary>
        public const int RecurrenceSettings = 1437;
        public const int TopLevelClass = 1551;
        /// <summary>
        /// PortalColorID is Color 1231 plus 90000, and PortalLocation is Location 1220 plus 90000.
        /// </summary>
        public const int PortalColorID = 91231;
        public const int PortalLocation = 91220;
        /// <summary>
        /// Seven-digit ids such as 1000066 also appear in InvoiceFields, AttachmentFields and
        /// MatterFields.
        /// </summary>
        public const int Matter = 1000066;

        /// <summary>
        /// 1000079 is the only other seven-digit id in this class besides Matter.
        /// </summary>
        public const int BillableEventActivitiesContactField = 1000079;
        #endregion Enums
        #region ActivityClasses
        //2
        public const int Class = 2;
        //1
        public const int ClassAppointment = 1;
        //2
        public const int ClassTask = 2;
        #endregion ActivityClasses
        #region Relationships
        //7
        public const int RelationshipScheduledWith = 7;
        //8
        public const int RelationshipScheduledBy = 8;
        //9
        public const int RelationshipScheduledFor = 9;
        //10
        public const int RelationshipAlsoRemind = 10;

        //TriggerDate=1290
        public const int IsTriggerDate = 1290;
        //DeadlineNumber=1291
        public const int DeadlineNumber = 1291;
        //DeadlineID=1293
        public const int DeadlineID = 1293;
        //TriggerNane=1295
        public const int TriggerName = 1295;
        //TriggerDateActID=1296
        public const int TriggerDateActID = 1296;
        //DeadlineCode=1298
        public const int DeadlineCode = 1298;

        //SyncAppointment=1238
        public const int SyncWithOffice365 = 1238;

        #endregion Relationships

        #region Office 365 Calendar & Task
        //O365EventBody=2001
        public const int O365EventBody = 2001;
        /// <summary>
        /// The Office 365 ids run consecutively from 2001 to 2004, starting with O365EventBody
        /// above.
        /// </summary>
        public const int ICalUid = 2002;
        public const int Organizer = 2003;
        public const int OrganizerEmailAddress = 2004;
        #endregion
    }
    #endregion

    #region ProjectFields
    public class ProjectFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Project records are type 45.
        /// </summary>
        public const int ObjectType = 45;

        public const int Description = 1211;
        /// <summary>
        /// Project dates are 4502/4503, not ActivityFields' 1216/1217, so a date id must come from
        /// the class of the record being read.
        /// </summary>
        public const int StartDate = 4502;
        public const int EndDate = 4503;
        /// <summary>
        /// HighlightColor 4504 is separate from ActivityFields.Color 1231.
        /// </summary>
        public const int HighlightColor = 4504;

        #endregion Enums
    }
    #endregion

    #region ForecastFields
    public class ForecastFields : CBTypeFields
    {
        #region Enums
        /// <summary>
        /// This class lists two type numbers, 44 for a forecast and 66 for a rollup forecast, and
        /// lists its field ids once for both.
        /// </summary>
        public const int ObjectTypeForecast = 44;
        public const int ObjectTypeRollupForecast = 66;

        public const int ForecastTotal = 1352;
        public const int ShowInactives = 1447;
        /// <summary>
        /// ShowOpportunitiesThroughDate 4401 begins with 44, while ForecastTotal and ShowInactives
        /// use 1352 and 1447.
        /// </summary>
        public const int ShowOpportunitiesThroughDate = 4401;

        #endregion Enums
    }
    #endregion

    #region OpportunityFields
    public class OpportunityFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// The number 6 is also SalesFields.ObjectTypeOpportunity. The lookup, probability, stage
        /// and revenue ids below match SalesFields one for one, and Value 1349 here is
        /// PotentialValue there.
        /// </summary>
        public const int ObjectType = 6;

        public const int CompanyLookup = 1025;
        public const int Probability = 1248;
        public const int SaleDate = 1249;
        public const int SalesStage = 1257;
        public const int ContactLookup = 1348;
        public const int Value = 1349;
        public const int ExpectedRevenue = 1438;

        #endregion Enums
    }
    #endregion

    #region SalesFields
    public class SalesFields : CBTypeFields
    {
        #region Enums

        // opportunity start
        public const int ObjectTypeOpportunity = 6;

        /// <summary>
        /// Leads are type 43, and the field ids below are listed once for both type numbers.
        /// </summary>
        public const int ObjectTypeLead = 43;

        /// <summary>
        /// The sales StartDate is 1288, different from the activity, project, invoice and job-order
        /// start dates.
        /// </summary>
        public const int StartDate = 1288;
        public const int CompanyLookup = 1025;
        public const int ContactLookup = 1348;
        public const int PotentialValue = 1349;
        public const int Probability = 1248;
        public const int ExpectedRevenue = 1438;
        public const int SalesStage = 1257;
        public const int Status = 1245; //opportunity, lead & case

        /// <summary>
        /// These are the text values paired with the Status field 1245. As const strings they are
        /// inlined into callers just as the ints are.
        /// </summary>
        public const string SalesStatusNew = "New";
        public const string SalesStatusWorking = "Working";
        public const string SalesStatusWon = "Won";
        public const string SalesStatusLost = "Lost";
        public const string SalesStatusConverted = "Converted";
        public const string SalesStatusForecasted = "Forecasted";
        public const string SalesStatusDisqualified = "Disqualified";

        #endregion Enums
    }
    #endregion

    #region CaseFields
    public class CaseFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Case records are type 34.
        /// </summary>
        public const int ObjectType = 34;

        /// <summary>
        /// Name repeats the shared 1026 from GenericFields.
        /// </summary>
        public const int Name = 1026;
        public const int CompanyLookup = 1025;
        public const int ContactLookup = 1348;
        public const int Priority = 1261;
        public const int DateReported = 1402;
        /// <summary>
        /// UniqueId 1458 is also used by ContractFields and AssetFields.
        /// </summary>
        public const int UniqueId = 1458;
        public const int Resolution = 1280;
        /// <summary>
        /// DateClosed 1459 and ClosedBy 1460 are the same numbers as CallFields.ScheduledFollowUp
        /// and ActualFollowUp.
        /// </summary>
        public const int DateClosed = 1459; //not on UI yet
        public const int ClosedBy = 1460; //not on UI yet

        #endregion Enums

        // the invoice's date and a billing entry's class and category, as the bill screens name them
        public const int CaseDate = InvoiceFields.IssueDate;
        /// <summary>
        /// A const needs a compile-time value, so the (int) cast turns ObjectField.Class into one.
        /// Its value is not written here.
        /// </summary>
        public const int Category = (int)ObjectField.Class;
        /// <summary>
        /// CaseCategory resolves to ProductLineItemFields.CategoryId, 3299, and CaseDate to
        /// InvoiceFields.IssueDate, 3002. Because they reference those constants, they follow any
        /// change to them on rebuild, unlike the literal copies elsewhere.
        /// </summary>
        public const int CaseCategory = ProductLineItemFields.CategoryId;
    }
    #endregion

    #region ContractFields
    public class ContractFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Contract records are type 67, one below AssetFields' 68.
        /// </summary>
        public const int ObjectType = 67;

        public const int CompanyLookup = 1025;
        /// <summary>
        /// ContactLookup is 1364 here and in AssetFields, but 1348 in CaseFields, OpportunityFields
        /// and SalesFields.
        /// </summary>
        public const int ContactLookup = 1364;
        /// <summary>
        /// AssetLookup 1440 is the only field here that points to another id-bearing type in this
        /// file.
        /// </summary>
        public const int AssetLookup = 1440;
        public const int UniqueId = 1458;

        #endregion Enums
    }
    #endregion

    #region AssetFields
    public class AssetFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Asset records are type 68. Their three fields match ContractFields except AssetLookup.
        /// </summary>
        public const int ObjectType = 68;

        public const int CompanyLookup = 1025;
        public const int ContactLookup = 1364;
        public const int UniqueId = 1458;

        #endregion Enums
    }
    #endregion

    #region EmailFields
    public class EmailFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Email-message records are type 16.
        /// </summary>
        public const int ObjectType = 16;

        /// <summary>
        /// FileDate 1111 and FileSize 1414 are the same numbers as in AttachmentFields.
        /// </summary>
        public const int FileDate = 1111;
        public const int FileSize = 1414;
        public const int Direction = 1601; //0 sent, 1 received
        public const int SenderName = 1602;
        public const int SenderAddress = 1603;
        public const int SenderEmailType = 1604;
        public const int To = 1605;
        public const int CC = 1606;
        public const int BCC = 1607;
        /// <summary>
        /// The email's name uses the shared 1026, separate from SubjectLine 1633 below.
        /// </summary>
        public const int EmailName = 1026;
        public const int BodyFormat = 1609; //0 text 1 html 2 rtf
        public const int BodyText = 1610;
        public const int BodyHtml = 1611;
        public const int AttachmentCount = 1612;
        public const int AttachmentSize = 1613;
        public const int ReceivedDate = 1614;
        public const int SentDate = 1615;
        public const int Importance = 1616; //0 low, 1 normal, 2 high
        public const int WasAutoForwarded = 1617;
        public const int ConversationTopic = 1618;
        public const int OutlookEntryId = 1619;
        public const int HasCoversheet = 1620;
        public const int InternetCodePage = 1621;
        public const int IsIpFax = 1622;
        public const int Sensitivity = 1623; //sender set via Outlook0 normal, 1 personal, 2 private, 3 confidential
        /// <summary>
        /// Size 1624 is a different id from FileSize 1414 above.
        /// </summary>
        public const int Size = 1624;
        public const int AttachementNames = 1625;

        /// <summary>
        /// isMSG is 1626, and 1627 through 1631 are not used in this class.
        /// </summary>
        public const int isMSG = 1626;

        /// <summary>
        /// BillingEntry 1632 is followed directly by SubjectLine 1633.
        /// </summary>
        public const int BillingEntry = 1632;

        #region 2048 INSERT  [Email].[SubjectLine] For

        /// <summary>
        /// SubjectLine 1633 is the highest id in this class.
        /// </summary>
        public const int SubjectLine = 1633;

        #endregion 2048 INSERT  [Email].[SubjectLine] For
        #endregion Enums
    }
    #endregion

    #region AttachmentFields
    public class AttachmentFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Attachment records are type 17, one above EmailFields' 16.
        /// </summary>
        public const int ObjectType = 17;

        public const int FileDate = 1111;
        /// <summary>
        /// FilePath 1235 is the same number as ActivityFields.EmailReminderEnabled.
        /// </summary>
        public const int FilePath = 1235;
        public const int FileCreateDate = 1408;
        public const int FileAccessedDate = 1409;
        /// <summary>
        /// The create, accessed and modified dates run 1408 to 1410, and FileDate 1111 is kept
        /// apart from them.
        /// </summary>
        public const int FileModifiedDate = 1410;
        public const int IsBase64Format = 1411;
        public const int FileAttributes = 1412; //bit mask
        public const int FileSize = 1414;
        public const int IsCompressed = 1415;
        public const int IsEncrypted = 1416;
        /// <summary>
        /// RevisionNumber 1417 plus 90000 gives ClientPortalFields.PortalRevisionNumber 91417.
        /// </summary>
        public const int RevisionNumber = 1417;

        /// <summary>
        /// Matter, ClientContact, ClientCompany and Category run consecutively from 1000239 to
        /// 1000242.
        /// </summary>
        public const int Matter = 1000239;
        public const int ClientContact = 1000240;
        public const int ClientCompany = 1000241;
        public const int Category = 1000242;

        /// <summary>
        /// The attachment description is 1000247 rather than the shared 1211.
        /// </summary>
        public const int Description = 1000247;
        /// <summary>
        /// ClientPortalFields.UploadFromPortal holds the same 90007.
        /// </summary>
        public const int UploadFromPortal = 90007;

        #endregion Enums
    }
    #endregion

    #region CallFields
    public class CallFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Call records are type 15.
        /// </summary>
        public const int ObjectType = 15;

        public const int Notes = 1211;
        public const int PhoneNumber = 1035;
        /// <summary>
        /// The call result uses 1245, the number GenericFields names Status.
        /// </summary>
        public const int Results = 1245;
        /// <summary>
        /// The follow-up ids 1459 and 1460 are also CaseFields.DateClosed and ClosedBy.
        /// </summary>
        public const int ScheduledFollowUp = 1459;
        public const int ActualFollowUp = 1460;
        public const int OriginalCallDate = 1461;
        public const int Duration = 1542;
        /// <summary>
        /// Callee is 1034, one below PhoneNumber 1035.
        /// </summary>
        public const int Callee = 1034;
        /// <summary>
        /// ContactName through Address run consecutively from 1501 to 1504.
        /// </summary>
        public const int ContactName = 1501;
        public const int ContactTitle = 1502;
        public const int Email = 1503;
        public const int Address = 1504;

        #endregion Enums
    }
    #endregion

    #region InvoiceFields
    public class InvoiceFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Invoice records are type 30, and most invoice ids begin with 30.
        /// </summary>
        public const int ObjectType = 30;

        public const int Description = 1211; //invoice memo?

        /// <summary>
        /// InvoiceNumber 3001 starts the numbered run of invoice fields.
        /// </summary>
        public const int InvoiceNumber = 3001;
        /// <summary>
        /// CaseFields.CaseDate is defined as this constant, so the two always agree once rebuilt.
        /// </summary>
        public const int IssueDate = 3002; //bill date
        public const int TaxRate = 3003;

        public const int Company = 3004; //lookup
        public const int StartDate = 3005; //billing period
        public const int EndDate = 3006; //billing period
        public const int Terms = 3007; //used when closing bill to set due date
        public const int IsConsolidated = 3008;
        // This should only be used to toggle off Billable entries in certain circumstances where they would otherwise show up.
        // For main filtering on Bills view use IsPosted.
        public const int IsPosted = 3009;
        /// <summary>
        /// GeneratedAttachment 3017 falls outside the consecutive runs around it.
        /// </summary>
        public const int GeneratedAttachment = 3017; //Clio Stuff In Mesa?
        /// <summary>
        /// The totals block runs 3051 to 3058, ending with PostedBalance.
        /// </summary>
        public const int Subtotal = 3051;
        public const int Payments = 3052;
        public const int Balance = 3053;
        public const int InvoiceTotal = 3054;
        public const int Tax = 3055;
        public const int TaxableItemTotal = 3056;
        public const int NonTaxableItemTotal = 3057;
        public const int PostedBalance = 3058;

        /// <summary>
        /// The discount and credit ids are 3062 to 3066, and 3059 to 3061 are not used here.
        /// </summary>
        public const int DiscountPercent = 3062;
        public const int DiscountTotal = 3063;
        public const int Credits = 3064;

        public const int DiscountAmount = 3065;
        public const int DiscountableTotal = 3066;
        public const int ConvertedToFlatRate = 3067;
        public const int ExpensesTotal = 3068;
        public const int FeeTotal = 3069;
        public const int DueDate = 3070;
        /// <summary>
        /// The adjustment ids run 3071 to 3074, with AdjustmentTotal last.
        /// </summary>
        public const int AdjustmentTimeHours = 3071;
        public const int AdjustmentTimeAmount = 3072;
        public const int AdjustmentExpenseAmount = 3073;
        public const int AdjustmentTotal = 3074;
        public const int PostFlatRateFeeTotal = 3075;
        public const int PostFlatRateExpenseTotal = 3076;
        public const int PostFlatRateSummary = 3077;
        public const int UseFlatRateSummary = 3078;
        public const int LastPostSnapshot = 3079;
        /// <summary>
        /// Interest 3080 and the four balance ids 3081 to 3084 run consecutively.
        /// </summary>
        public const int Interest = 3080;
        public const int FeeBalance = 3081;
        public const int ExpensesBalance = 3082;
        public const int TaxBalance = 3083;
        public const int InterestBalance = 3084;
        public const int IsInterestManual = 3085;
        public const int LssSequence = 3086;
        public const int IsSplitBill = 3087;
        /// <summary>
        /// TemplateName 3094 is the same number as ProductLineItemFields.QuickbooksChanged.
        /// </summary>
        public const int TemplateName = 3094;
        public const int EmailMessage = 3095; //Long Text Field. Can this go on 300 bills?
        /// <summary>
        /// LastEmailSent 3096 and LastEmailStatus 3097 are the same numbers as
        /// GenericFields.QuickbooksLinkedId and QuickbooksLinkedSyncToken.
        /// </summary>
        public const int LastEmailSent = 3096;
        public const int LastEmailStatus = 3097;
        /// <summary>
        /// FeeArrangement 3098 and IsFlatRateTaxable 3099 are two of the three ids the range note
        /// below names, with IsFinalBill 3101 as the third.
        /// </summary>
        public const int FeeArrangement = 3098;
        public const int IsFlatRateTaxable = 3099;
        public const int IsFinalBill = 3101;
        /// <summary>
        /// TaxItem and CategoryId are five-digit ids, 30101 and 30102, unlike the four-digit ids
        /// above.
        /// </summary>
        public const int TaxItem = 30101;
        public const int CategoryId = 30102;
        // 3097-3999 are used for ATLM and Mesa uses 3098, 3099 and 3101.

        //18000000 is entityrelationkey in the model dump; these will be new fields created by the converter that aren't
        // present in Mesa
        public const int Case = 1000151;
        /// <summary>
        /// BillToContact is 1000152, between Case 1000151 and Attorney 1000154.
        /// </summary>
        public const int BillToContact = 1000152;
        public const int Attorney = 1000154;
        /// <summary>
        /// The invoice Status is 1000183, while ConsolidatedBillFields.Status is 1000900.
        /// </summary>
        public const int Status = 1000183;
        /// <summary>
        /// ApprovalStatus 1001019 sits two below ConsolidatedBillFields.ConsolidatedApprovalStatus
        /// 1001021.
        /// </summary>
        public const int ApprovalStatus = 1001019;
        #endregion Enums
    }
    #endregion

    #region ConsolidatedBillFields
    public class ConsolidatedBillFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Consolidated-bill records are type 69.
        /// </summary>
        public const int ObjectType = 69;

        /// <summary>
        /// The ids run consecutively from 6901 to 6911, ImportId being the last.
        /// </summary>
        public const int ConsolidatedBillNumber = 6901; //bill number
        public const int IssueDate = 6902; //bill date
        public const int Payments = 6903;
        public const int Credits = 6904;
        public const int Balance = 6905;
        public const int BillTotal = 6906; //includes Credits
        public const int IsPosted = 6907; //need; flags if have been used in invoice conversation
        public const int Client = 6908;
        public const int LastPostSnapshot = 6909;
        public const int GeneratedAttachment = 6910;
        public const int ImportId = 6911;
        /// <summary>
        /// VirtualField marks this as the only tagged constant in the class.
        /// </summary>
        [VirtualField]
        public const int ConsolidatedApprovalStatus = 1001021;
        /// <summary>
        /// Status 1000900 is separate from InvoiceFields.Status 1000183.
        /// </summary>
        public const int Status = 1000900;
        #endregion Enums
    }
    #endregion

    #region ProductFields
    public class ProductFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Product records are type 31.
        /// </summary>
        public const int ObjectType = 31;

        public const int Description = 1211;
        /// <summary>
        /// Price starts the product run at 3102 and runs to 3108.
        /// </summary>
        public const int Price = 3102;
        public const int IsTaxable = 3103;
        public const int IncomeAcctId = 3104;
        public const int ExpenseAcctId = 3105;
        public const int ProductType = 3106;
        public const int ExpenseType = 3107;
        public const int LEDESCode = 3108;
        /// <summary>
        /// ClassTime through ClassLCode are class numbers 1 to 4, not field ids. They share values
        /// with unrelated constants such as UserFields.ObjectType 1.
        /// </summary>
        public const int ClassTime = 1;
        public const int ClassExpense = 2;
        public const int ClassSecondaryCode = 3;
        public const int ClassLCode = 4;
        #endregion Enums
    }
    #endregion

    #region LocationFields
    public class LocationFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Location records are type 79.
        /// </summary>
        public const int ObjectType = 79;

        /// <summary>
        /// The location ids run 7901 to 7903.
        /// </summary>
        public const int Address = 7901; //, Address
        public const int Office = 7902;
        public const int LEDESCode = 7903;
        /// <summary>
        /// ClassLocationCode 1 shares its value with ProductFields.ClassTime.
        /// </summary>
        public const int ClassLocationCode = 1;

        #endregion Enums
    }
    #endregion

    #region TaxItemFields
    public class TaxItemFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Tax-item records are type 78.
        /// </summary>
        public const int ObjectType = 78;

        /// <summary> Description </summary>
        public const int Description = 1211;

        //Columns/Properties
        public const int Rate = 7801;      //, Rate
        public const int Type = 7802;      //, TaxType
        public const int TaxAccountName = 7803;      //, TaxAccount

        /// <summary>
        /// TaxAgency 7804, TaxAccount 7806 and TaxJurisdiction 7807 leave 7805 unused, and
        /// TaxAccount is a different id from TaxAccountName 7803.
        /// </summary>
        public const int TaxAgency = 7804;
        public const int TaxAccount = 7806;
        public const int TaxJurisdiction = 7807;

        #endregion Enums
    }
    #endregion

    #region CategoryFields
    public class CategoryFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Category records are type 80.
        /// </summary>
        public const int ObjectType = 80;
        public const int Name = 1026;
        public const int Description = 1211;
        /// <summary>
        /// IntId 8001 is the only category id that begins with 80.
        /// </summary>
        public const int IntId = 8001;

        #endregion Enums
    }
    #endregion

    #region ProductLineItemFields
    public class ProductLineItemFields : CBTypeFields
    {
        #region Enums

        //CBBilling.LineItem
        public const int ObjectType = 32;

        /// <summary>
        /// The line-item description uses the shared 1211.
        /// </summary>
        public const int Description = 1211;

        /// <summary>
        /// QuickbooksChanged 3094 is the same number as InvoiceFields.TemplateName.
        /// </summary>
        public const int QuickbooksChanged = 3094;

        /// <summary>
        /// Quantity through ProductName run 3201 to 3204.
        /// </summary>
        public const int Quantity = 3201;
        public const int Price = 3202;
        public const int IsTaxable = 3203;
        public const int ProductName = 3204;

        public const int Document = 3217;
        public const int SendWithBill = 3218;

        /// <summary>
        /// The invoice and product links are 3230 and 3231, followed by the split-billing base
        /// entry 3232.
        /// </summary>
        public const int Invoice = 3230;
        public const int Product = 3231;
        public const int SplitBillingBaseEntry = 3232;

        // NEW FIELDS
        public const int Total = 3251; //cb.Product.Total
        /// <summary>
        /// EntryDate through Notes run consecutively from 3252 to 3258, after Total 3251.
        /// </summary>
        public const int EntryDate = 3252;
        public const int User = 3253;
        public const int Type = 3254;
        public const int NonBillable = 3255;
        public const int HideFromInvoice = 3256;
        public const int IsFlatRate = 3257;
        public const int Notes = 3258;

        public const int Check = 3261;

        /// <summary>
        /// StartTime 3265 and EndTime 3266 differ from every other start and end pair in this file.
        /// </summary>
        public const int StartTime = 3265;
        public const int EndTime = 3266;

        public const int RawQuantity = 3267; //better description

        public const int SecondaryProduct = 3268;

        /// <summary>
        /// ActualQuantity 3269, ActualPrice 3270 and ActualTotal 3274 are separate from Quantity,
        /// Price and Total.
        /// </summary>
        public const int ActualQuantity = 3269;

        public const int ActualPrice = 3270;

        /// <summary>
        /// The PreFlat pair is 3271/3272, mirroring NonBillable 3255 and HideFromInvoice 3256 under
        /// new numbers.
        /// </summary>
        public const int PreFlatNonBillable = 3271;
        public const int PreFlatHideFromInvoice = 3272;

        public const int ActualTotal = 3274;

        public const int VendorBill = 3275; //vendor bill lookup (Bill.cs)
        public const int Vendor = 3276; //vendor lookup (Company.cs)
        public const int FlatRateAdjustment = 3277; //should be same as debit
        public const int Account = 3280; //account lookup for expense
        public const int CreditCardAccount = 3281; //account lookup
        public const int Payee = 3282;
        public const int DebitAccount = 3283; //account lookup        

        //New Pre Flat Expense Fields
        public const int NonBillableQuantity = 3284;
        /// <summary>
        /// The reporting billable quantity 3285 directly follows NonBillableQuantity 3284.
        /// </summary>
        public const int ReportingBillableQuantity = 3285;

        //New Split Billing Fields
        public const int SplitBillingPercentage = 3286;

        /// <summary>
        /// The four split-billing base quantity and price ids run 3287 to 3290.
        /// </summary>
        public const int SplitBillingBaseActualQty = 3287;
        public const int SplitBillingBaseActualPrice = 3288;
        public const int SplitBillingBaseBillableQty = 3289;
        public const int SplitBillingBaseBillablePrice = 3290;

        /// <summary>
        /// The three split-billing matter ids run 3291 to 3293.
        /// </summary>
        public const int SplitBillingBaseMatter = 3291;
        public const int SplitBillingGeneratingMatter = 3292;
        public const int SplitBillingParentMatter = 3293;

        // "Credit" Field
        public const int CreditQuantity = 3295;        

        /// <summary>
        /// ApprovalStatus through CategoryId run 3296 to 3299. CaseFields.CaseCategory references
        /// CategoryId.
        /// </summary>
        public const int ApprovalStatus = 3296;  
        public const int Email = 3297;    
        public const int LocationProduct = 3298;
        public const int CategoryId = 3299;
        //18000000 is entityrelationkey in the model dump; these will be new fields created by the converter that aren't
        // present in Mesa

        // Billable events new fields for generic object:
        public const int BillableEventLinkedObject = 32100;
        #endregion Enums
    }
    #endregion

    #region MatterFields
    public class MatterFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Matter records are type 1001, the only four-digit ObjectType here.
        /// ConflictChecks.Ranking also holds 1001 as a field id.
        /// </summary>
        public const int ObjectType = 1001;

        /// <summary>
        /// Virtual field to store multiple matter originators during conversion
        /// </summary>
        [VirtualField]
        public const int Originators = 24;

        /// <summary>
        /// BillingPartner 1027 is the same number as AddressFields.Line1.
        /// </summary>
        public const int BillingPartner = 1027;

        #region 6261 ADD [LegalMatter].[InvoiceRecipientContact]

        /// <summary>
        /// Unlike ContactFields and CompanyFields (3637), the matter invoice recipient is 1045.
        /// </summary>
        public const int InvoiceRecipient = 1045;

        #endregion

        /// <summary>
        /// EmailInvoice is 1048 and its client-settings switch 1047, so the two are declared out of
        /// numeric order.
        /// </summary>
        public const int EmailInvoice = 1048;
        public const int UseClientSettingsToEmailInvoice = 1047;

        /// <summary>
        /// Key 4000 matches CompanyFields.Key.
        /// </summary>
        public const int Key = 4000;
        /// <summary>
        /// The BillTo ids run 1056 to 1059, paralleling CompanyFields' 3639 to 3642.
        /// </summary>
        public const int BillToContactName = 1056;
        public const int BillToCompanyName = 1057;
        public const int BillToAddress = 1058;
        public const int BillToPhone = 1059;
        /// <summary>
        /// ResponsibleAttorney 1055 plus 90000 gives PortalResponsibleAttorney 91055.
        /// </summary>
        public const int ResponsibleAttorney = 1055;
        public const int ManagerPartnerPercent = 1061;
        /// <summary>
        /// OpenDate 1050 is the same number as UserFields.IsAdmin, and plus 90000 gives
        /// PortalOpenDate 91050.
        /// </summary>
        public const int OpenDate = 1050;
        public const int CloseDate = 1051;
        /// <summary>
        /// partnerOne 1060 and partnerTwo 1062 sit on either side of ManagerPartnerPercent 1061.
        /// </summary>
        public const int partnerOne = 1060;
        public const int partnerTwo = 1062;

        public const int ClaimNumber = 1070;
        public const int ClaimRepresentative = 1071;
        public const int ClientMatterId = 1072;
        public const int SplitsBill = 1073;
        public const int IsSplitTo = 1074;
        /// <summary>
        /// MatterStatus is 1000049, while PortalMatterStatus below is 90049, which is 90000 plus
        /// 49.
        /// </summary>
        public const int MatterStatus = 1000049;
        public const int Client = 1000022;
        public const int StateCode = 1075;
        public const int ToolSetId = 1076;
        public const int MatterSequenceNumber = 1082;
        public const int MatterNumber = 1083;
        /// <summary>
        /// MatterShortDescription 1001000 is a seven-digit id among the four-digit matter ids.
        /// </summary>
        public const int MatterShortDescription = 1001000;
        public const int ClientPoNumber = 1085;
        public const int ClientNumber = 1081;
        public const int ClientTaxId = 1086;
        public const int InvoiceCurrency = 1091;
        public const int InvoiceTaxCurrency = 1092;
        public const int InvoiceAccountType = 1093;
        /// <summary>
        /// NextBillDate 100195 is six digits, unlike its neighbours.
        /// </summary>
        public const int NextBillDate = 100195;

        //Flat fee amount field
        public const int FlatFeeAmount = 1096;
        /// <summary>
        /// PracticeArea 1054 sits just below ResponsibleAttorney 1055.
        /// </summary>
        public const int PracticeArea = 1054;

        /// <summary>
        /// StopWorkOrderDate 1097 and StopWorkOrderInvoked 1098 pair with CompanyFields' 3645/3646.
        /// </summary>
        public const int StopWorkOrderDate = 1097;
        public const int StopWorkOrderInvoked = 1098;
        public const int IManageWorkspaceId = 1099;
        /// <summary>
        /// The client-contact and client-matter ids run consecutively from 1100 to 1107.
        /// </summary>
        public const int ClientContactFirstName = 1100;
        public const int ClientContactLastName = 1101;
        public const int ClientContactPhone = 1102;
        public const int FirmAssignedClientId = 1103;
        public const int EftAgreementNumber = 1104;
        public const int ClientMatterVariable1 = 1105;
        public const int ClientMatterVariable2 = 1106;
        public const int MatterBillingType = 1107;

        // 18000000 means it refers to entityrelationkey in the model dump; these will be new fields created by the
        // converter that aren't present in Mesa
        public const int BillingClientName = 1108;

        //Portal limited fields
        public const int PortalMatterStatus = 90049;
        /// <summary>
        /// PortalOpenDate, PortalCloseDate and PortalResponsibleAttorney are OpenDate, CloseDate
        /// and ResponsibleAttorney plus 90000.
        /// </summary>
        public const int PortalOpenDate = 91050;
        public const int PortalCloseDate = 91051;
        public const int PortalResponsibleAttorney = 91055;
        /// <summary>
        /// The portal contact and firm-address ids run 91027 to 91029.
        /// </summary>
        public const int PortalContactPhone = 91027;
        public const int PortalContactEmail = 91028;
        public const int PortalFirmAddress = 91029;
        #endregion Enums
    }
    #endregion

    #region PaymentFields
    public class PaymentFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Payment records are type 48, and most payment ids begin with 48.
        /// </summary>
        public const int ObjectType = 48;

        public const int Notes = 1211;

        /// <summary>
        /// Amount through Account run 4801 to 4805, and Deposit 4807 leaves 4806 unused.
        /// </summary>
        public const int Amount = 4801;
        public const int DateReceived = 4802;
        public const int PaymentType = 4803; //default, check or creditcard
        public const int ReferenceNumber = 4804; //check# or auth code
        public const int Account = 4805;
        public const int Deposit = 4807; //unattached Trust Transfer?
        //Note: 4808 did not have any Mesa data in it during the 3/18/2016 conversation
        public const int ConvenienceFeeAccountId = 4809;
        /// <summary>
        /// The convenience-fee ids run 4809 to 4812. CreditFields has a similar set at 4708 to
        /// 4711.
        /// </summary>
        public const int ConvenienceFee = 4810;
        public const int ConvenienceFeeTaxAccountId = 4811;
        public const int ConvenienceFeeTax = 4812;
        /// <summary>
        /// The Payrix dates are 4813/4814 here and 3525/3526 in TransactionFields.
        /// </summary>
        public const int PayrixDateFunded = 4813;
        public const int PayrixDateFundsMoved = 4814;

        /// <summary>
        /// Reversal 4901 is also TransactionFields.Reversal, and
        /// PaymentDistributionFields.NegativeInvoice takes 4902 between it and ReversalOf 4903.
        /// </summary>
        public const int Reversal = 4901;
        public const int ReversalOf = 4903;//Reverse cc/ach payment. Stores of refund objID.

        // lookups
        public const int Contact = 4832;

        /// <summary>
        /// Contact 4832 and Company 4833 are repeated in CreditFields.
        /// </summary>
        public const int Company = 4833;
        /// <summary>
        /// ReceivedFrom 4834 and Transaction 4835 come before IsTrustDeposit 4836.
        /// </summary>
        public const int ReceivedFrom = 4834;
        public const int Transaction = 4835;

        public const int IsTrustDeposit = 4836;

        /// <summary>
        /// AppliedAmount, Balance and UnappliedBalance, 4851 to 4853, are repeated exactly in
        /// CreditFields.
        /// </summary>
        public const int AppliedAmount = 4851;
        public const int Balance = 4852;
        public const int UnappliedBalance = 4853;
        #endregion Enums
    }
    #endregion

    #region Payment Distribution Fields
    public class PaymentDistributionFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Payment-distribution records are type 33.
        /// </summary>
        public const int ObjectType = 33;

        /// <summary>
        /// Amount and DistributionDate are 3301/3302, and IsMainDistribution 3304 leaves 3303
        /// unused.
        /// </summary>
        public const int Amount = 3301;
        public const int DistributionDate = 3302;
        public const int IsMainDistribution = 3304;
        /// <summary>
        /// Invoice 3330 and Payment 3332 precede PostedInvoice 3333, which CreditDistributionFields
        /// also uses.
        /// </summary>
        public const int Invoice = 3330;
        public const int Payment = 3332;
        public const int PostedInvoice = 3333;

        //we currently send these along but the sheet doesn't accurately reflect them as int fields atm (types are incorrect)
        public const int FeeTotal = 3305;

        /// <summary>
        /// The expense, tax and interest totals run 3306 to 3308, continuing from FeeTotal 3305.
        /// </summary>
        public const int ExpenseTotal = 3306;
        public const int TaxTotal = 3307;
        public const int InterestTotal = 3308;
        /// <summary>
        /// The two account ids are 3309 and 3310.
        /// </summary>
        public const int FinanceChargeAccountId = 3309;
        public const int SalesTaxLiabilityAccountId = 3310;
        /// <summary>
        /// BillableObject 3399 is shared with CreditDistributionFields.
        /// </summary>
        public const int BillableObject = 3399;

        public const int NegativeInvoice = 4902; //reverse payment. stores xml of invoice

        /// <summary>
        /// CategoryId 3311 follows the account ids.
        /// </summary>
        public const int CategoryId = 3311;        
        #endregion Enums
    }
    #endregion

    #region CreditFields
    public class CreditFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Credit records are type 47.
        /// </summary>
        public const int ObjectType = 47;

        public const int Notes = 1211;

        /// <summary>
        /// Invoice 4701 starts the credit run, which ends at ReferenceNumber 4705.
        /// </summary>
        public const int Invoice = 4701;
        public const int Amount = 4702;
        public const int DateIssued = 4703;
        public const int CreditType = 4704; //cb.Credit.Type
        public const int ReferenceNumber = 4705;

        /// <summary>
        /// The convenience-fee ids start at 4708, leaving 4706 and 4707 unused.
        /// </summary>
        public const int ConvenienceFeeAccountId = 4708;

        public const int ConvenienceFee = 4709;
        public const int ConvenienceFeeTaxAccountId = 4710;
        public const int ConvenienceFeeTax = 4711;

        // lookups
        public const int Contact = 4832;

        /// <summary>
        /// Company 4833 and the 4851 to 4853 balance ids below come straight from PaymentFields'
        /// numbers.
        /// </summary>
        public const int Company = 4833;

        public const int AppliedAmount = 4851;
        public const int Balance = 4852;
        public const int UnappliedBalance = 4853;
        #endregion Enums
    }
    #endregion

    #region CreditDistributionFields
    public class CreditDistributionFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Credit-distribution records are type 50.
        /// </summary>
        public const int ObjectType = 50;
        /// <summary>
        /// Amount, DistributionDate and IsMainDistribution are 5001, 5002 and 5004, the same layout
        /// as PaymentDistributionFields' 3301, 3302 and 3304.
        /// </summary>
        public const int Amount = 5001;
        public const int DistributionDate = 5002;
        public const int IsMainDistribution = 5004;
        public const int Invoice = 5030;
        public const int Credit = 5047;
        /// <summary>
        /// PostedInvoice keeps 3333 rather than a 50xx number, the same as in
        /// PaymentDistributionFields.
        /// </summary>
        public const int PostedInvoice = 3333;

        /// <summary>
        /// The totals and account ids run 5005 to 5010, followed by CategoryId 5011.
        /// </summary>
        public const int FeeTotal = 5005;
        public const int ExpenseTotal = 5006;
        public const int TaxTotal = 5007;
        public const int InterestTotal = 5008;
        public const int FinanceChargeAccountId = 5009;
        public const int SalesTaxLiabilityAccountId = 5010;       
        /// <summary>
        /// BillableObject keeps PaymentDistributionFields' 3399.
        /// </summary>
        public const int BillableObject = 3399;
        public const int CategoryId = 5011;
        #endregion Enums
    }
    #endregion

    #region Refund Fields
    public class RefundFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Refund records are type 51.
        /// </summary>
        public const int ObjectType = 51;

        public const int Notes = 1211;

        /// <summary>
        /// Refund amount field
        /// </summary>
        public const int Amount = 5101;

        /// <summary>
        /// Date of the refund
        /// </summary>
        public const int RefundDate = 5102;   //date of the payment

        /// <summary>
        /// Company that would have funded the refund distributions
        /// </summary>
        public const int Company = 5103;

        /// <summary>
        /// Contact that would have funded the refund distributions
        /// </summary>
        public const int Contact = 5104;

        public const int Type = 5105;      // payment type return (i.e. 'Full Refund', 'Correction')
        public const int ReferenceNumber = 5106;      //reference number (auth or id #)
        public const int Account = 5107;     //payment account (account we pull from)

        public const int Check = 5108;   //for check returns   not being used yet

        public const int Reversal = 5112; //This is a reversal of a refund   0 - false   1 - true
        public const int ReversalOf = 5113; //This is the refund that this refund is reversing

        /// <summary>
        /// ToBePrinted 6112 falls outside the 51xx run used by the other refund ids.
        /// </summary>
        public const int ToBePrinted = 6112;

        #endregion Enums
    }
    #endregion

    #region RefundDistributionFields
    public class RefundDistributionFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Refund-distribution records are type 52.
        /// </summary>
        public const int ObjectType = 52;

        /// <summary>
        /// The invoice this refund is being applied to 
        /// </summary>
        public const int PostedInvoice = 5201;

        /// <summary>
        /// The amount of the distribution. This is the amount
        /// of the original payment that is being applied. If
        /// a client has overpaid, this number could differ from
        /// the invoice total
        /// </summary>
        public const int Amount = 5204;

        /// <summary>
        /// Reference back to the Refund main for
        /// which this distribution is being created
        /// </summary>
        public const int Refund = 5251;

        /// <summary>
        /// UnallocatedId 5252 follows Refund 5251, and CategoryId 5254 leaves 5253 unused.
        /// </summary>
        public const int UnallocatedId = 5252;
        public const int CategoryId = 5254;
        #endregion Enums
    }
    #endregion

    #region TransactionFields
    public class TransactionFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Transaction records are type 35.
        /// </summary>
        public const int ObjectType = 35;

        /// <summary>
        /// TransactionDate through TypeID run 3501 to 3511, and Account starts a second run at
        /// 3520.
        /// </summary>
        public const int TransactionDate = 3501;
        public const int CreditAmount = 3502;
        public const int DebitAmount = 3503;
        public const int MethodType = 3504;
        public const int AccountType = 3505;
        public const int Type = 3506;
        public const int Notes = 3507; //last name
        public const int PayTo = 3508;
        public const int Check = 3509;
        public const int Value = 3510;
        /// <summary>
        /// TypeID 3511 is a separate id from Type 3506.
        /// </summary>
        public const int TypeID = 3511;
        public const int Account = 3520;
        public const int BankAccount = 3521;
        public const int LiabilityAccount = 3522;

        /// <summary>
        /// The Payrix dates 3525/3526 pair with PaymentFields' 4813/4814.
        /// </summary>
        public const int PayrixDateFunded = 3525;
        public const int PayrixDateFundsMoved = 3526;

        public const int Invoice = 3530;

        // trust fields
        public const int UnappliedTrustBalance = 3527;

        /// <summary>
        /// PostedInvoice is 3533 here, not the 3333 used by the distribution classes.
        /// </summary>
        public const int PostedInvoice = 3533;
        public const int Contact = 3534;

        /// <summary>
        /// PaymentDistribution 3539 through Voided 3541 run consecutively.
        /// </summary>
        public const int PaymentDistribution = 3539;
        public const int RelatedTransaction = 3540;
        public const int Voided = 3541;

        public const int IsRetainer = 3542;

        public const int Payment = 3548;
        public const int TrustAccount = 3549;

        /// <summary>
        /// TrustBankTransferFields 3572 and Deposit 3573 sit apart from the 3540s.
        /// </summary>
        public const int TrustBankTransferFields = 3572;
        public const int Deposit = 3573;

        /// <summary>
        /// Reversal 4901 is taken from PaymentFields' numbering, as is ReversalOf 4903.
        /// </summary>
        public const int Reversal = 4901;
        public const int ReversalOf = 4903;//Reverse cc/ach trust deposit. Store the refund ID.
        #endregion Enums
    }
    #endregion

    #region EmploymentHistoryFields
    public class EmploymentHistoryFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Employment-history records are type 37.
        /// </summary>
        public const int ObjectType = 37;

        public const int Title = 3701;
        public const int Employer = 3702;
        public const int StartDate = 3703;
        public const int EndDate = 3704;
        /// <summary>
        /// Description is 3706 rather than the shared 1211, and 3705 is not used here.
        /// </summary>
        public const int Description = 3706;

        #endregion Enums
    }
    #endregion

    #region EmployerFields
    public class EmployerFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Employer records are type 38, with Address 3801 and Website 3802.
        /// </summary>
        public const int ObjectType = 38;

        public const int Address = 3801;
        public const int Website = 3802;

        #endregion Enums
    }
    #endregion

    #region JobOrderFields
    public class JobOrderFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Job-order records are type 39.
        /// </summary>
        public const int ObjectType = 39;

        /// <summary>
        /// The job-order ids run consecutively from 3901 to 3913.
        /// </summary>
        public const int AssignedRecruiter = 3901;
        public const int JobTitle = 3902;
        public const int Company = 3903;
        public const int StartDate = 3904;
        public const int MinimumSalary = 3905;
        public const int MaximumSalary = 3906;
        public const int JobCategory = 3907;
        public const int JobSubCategory = 3908;
        public const int Description = 3909;
        public const int Keywords = 3910;
        public const int Status = 3911;
        public const int JobNumber = 3912;
        public const int Contact = 3913;

        #endregion Enums
    }
    #endregion

    #region KeywordsFields
    public class KeywordsFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// This class defines only a type number, 40, with no field ids.
        /// </summary>
        public const int ObjectType = 40;

        #endregion Enums
    }
    #endregion

    #region LinkedInLocationFields
    public class LinkedInLocationFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// This class defines only a type number, 46.
        /// </summary>
        public const int ObjectType = 46;

        #endregion Enums
    }
    #endregion

    #region MatchingCandidateFields
    public class MatchingCandidateFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Matching-candidate records are type 41.
        /// </summary>
        public const int ObjectType = 41;

        /// <summary>
        /// The ids run 4102 to 4108, and 4101 is not used.
        /// </summary>
        public const int JobOrder = 4102;
        public const int Status = 4103;
        public const int SubmittedBy = 4104;
        public const int InterviewDate = 4105;
        public const int Contact = 4106;
        public const int LastComment = 4107;
        public const int Recruiter = 4108;

        #endregion Enums
    }
    #endregion

    #region CallListFields
    public class CallListFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Call lists are type 100, with field ids 10001 and 10002.
        /// </summary>
        public const int ObjectType = 100;

        public const int Recruiter = 10001;
        public const int JobOrder = 10002;

        #endregion Enums
    }
    #endregion

    #region CallListMemberFields
    public class CallListMemberFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Call-list members are type 101, with field ids 10101 to 10103.
        /// </summary>
        public const int ObjectType = 101;

        public const int CallList = 10101;
        public const int Contact = 10102;
        public const int Status = 10103;

        #endregion Enums
    }
    #endregion

    #region ConflictChecksFields
    /// <summary>
    /// This is the one class here without the Fields suffix in its name. Its type number is 102.
    /// </summary>
    public class ConflictChecks : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// The eight result field ids below run 1001 to 1008.
        /// </summary>
        public const int ObjectType = 102;

        /// <summary>
        /// Field to store the ranking of the matching result.
        /// </summary>
        public const int Ranking = 1001;

        /// <summary>
        /// Field to store the matched object id.
        /// </summary>
        public const int MatchedObjectId = 1002;

        /// <summary>
        /// Field to store the matched object name.
        /// </summary>
        public const int MatchedObjectName = 1003;

        /// <summary>
        /// Field to store the backend object type.
        /// </summary>
        public const int MatchedObjectType = 1004;

        /// <summary>
        /// Field to store the front end object name.
        /// </summary>
        public const int MatchedObjectTypeName = 1005;

        /// <summary>
        /// Field to store the type of match.
        /// </summary>
        public const int FieldItemType = 1006;

        /// <summary>
        /// Field to store the field name.
        /// </summary>
        public const int FieldName = 1007;

        /// <summary>
        /// Field to store the searchterm which matched
        /// </summary>
        public const int Highlights = 1008;

        #endregion Enums
    }
    #endregion

    #region TemplateFields
    public class TemplateFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// Template records are type 19, with no field ids here.
        /// </summary>
        public const int ObjectType = 19;

        #endregion Enums
    }
    #endregion

    #region UserFields
    public class UserFields : CBTypeFields
    {
        #region Enums

        /// <summary>
        /// User records are type 1.
        /// </summary>
        public const int ObjectType = 1;

        /// <summary>
        /// IsPartner through LastName run 1011 to 1015.
        /// </summary>
        public const int IsPartner = 1011;
        public const int StaffCategory = 1012;
        public const int IsTimekeeper = 1013;
        public const int FirstName = 1014;
        public const int LastName = 1015;
        public const int Initials = 1436;
        /// <summary>
        /// IsAdmin 1050 is the same number as MatterFields.OpenDate.
        /// </summary>
        public const int IsAdmin = 1050;

        /// <summary>
        /// LEDESClassificationCode 1438 is the same number as OpportunityFields.ExpectedRevenue and
        /// SalesFields.ExpectedRevenue.
        /// </summary>
        public const int LEDESClassificationCode = 1438;
        public const int LEDESXMLClassificationCode = 1439;

        /// <summary>
        /// RecruiterNumber is the only seven-digit id in this class.
        /// </summary>
        public const int RecruiterNumber = 1000259;

        #endregion Enums
    }
    #endregion
}
