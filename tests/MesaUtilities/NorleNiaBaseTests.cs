/*
 * Tests the static helpers of NorleNiaBase and the field formatting of BillableObject. These cover
 * text to GUIDs, numbers, booleans and dates with fallbacks, GUID checks, date ranges, the first
 * day of a week and field id strings. xUnit builds a new instance for each test, so the
 * constructor sets the thread culture to en-US before every test. The currency, number and
 * month-first date texts expected here depend on that culture.
 */
using System;
using System.Globalization;
using System.Threading;
using MesaUtilities;
using Xunit;

namespace Tests.MesaUtilities
{
    public class NorleNiaBaseTests
    {
        public NorleNiaBaseTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        [Fact]
        public void Parsing_ReadsTheValuesTheServerSends()
        {
            var id = Guid.NewGuid();
            Assert.Equal(id, NorleNiaBase.ParseGuid(id.ToString()));
            Assert.Equal(Guid.Empty, NorleNiaBase.ParseGuid("not a guid"));
            // The currency sign is skipped, so "$1250" gives 1250 and "$1234.50" gives 1234.5.
            // Text that is not a number returns the given default.
            Assert.Equal(1250, NorleNiaBase.ParseInteger("$1250", 0));
            Assert.Equal(-1, NorleNiaBase.ParseInteger("twelve", -1));
            Assert.Equal(1234.5m, NorleNiaBase.ParseDecimal("$1234.50", 0m));
            Assert.True(NorleNiaBase.ParseBoolean("Yes", false));
            Assert.False(NorleNiaBase.ParseBoolean("off", true));
            Assert.Equal(new DateTime(2020, 12, 25), NorleNiaBase.ParseDate("2020-12-25"));
        }

        [Fact]
        public void ParseBoolean_FallsBackToTheDefaultOnlyForUnknownText()
        {
            // Unknown text returns whichever default is passed. The object overload without a
            // default throws FormatException instead, and the number 1 counts as true.
            Assert.True(NorleNiaBase.ParseBoolean("maybe", true));
            Assert.False(NorleNiaBase.ParseBoolean("maybe", false));
            Assert.True(NorleNiaBase.ParseBoolean(1, false));
            Assert.Throws<FormatException>(() => NorleNiaBase.ParseBoolean((object)"maybe"));
        }

        [Fact]
        public void IsGuidValid_RejectsEmptyAndMalformedIds()
        {
            // Guid.Empty is invalid by default, and passing false as the second argument lets it
            // through.
            Assert.False(NorleNiaBase.IsGuidValid(Guid.Empty));
            Assert.True(NorleNiaBase.IsGuidValid(Guid.Empty, false));
            // 32 hex digits with dashes in the wrong places are rejected, while the N format, 32
            // digits and no dashes, is accepted.
            Assert.False(NorleNiaBase.IsGuidValid("0123456789-0123456789-0123456789ab"));
            Assert.True(NorleNiaBase.IsGuidValid(Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void ParseDate_TriesTheFixedFormatsWhenTheCultureFails()
        {
            bool valid = false;
            // A compact month-day-year string without separators and a dotted day-first string
            // both parse through the fixed formats, and valid reports success.
            Assert.Equal(new DateTime(2020, 12, 25), NorleNiaBase.ParseDate("12252020", ref valid));
            Assert.True(valid);
            Assert.Equal(new DateTime(2020, 12, 25), NorleNiaBase.ParseDate("25.12.2020", ref valid));

            // Unparseable text gives DateTime.MinValue and sets valid to false.
            Assert.Equal(DateTime.MinValue, NorleNiaBase.ParseDate("no date here", ref valid));
            Assert.False(valid);
        }

        [Fact]
        public void GetDateRange_ThisMonthEndsAtTheStartOfNextMonth()
        {
            DateTime? start, end;
            // The end is the first day of the next month, not the last day of this one.
            NorleNiaBase.GetDateRange(DateRange.ThisMonth, DayOfWeek.Monday, out start, out end);
            var now = DateTime.Now;
            Assert.Equal(new DateTime(now.Year, now.Month, 1), start);
            Assert.Equal(new DateTime(now.Year, now.Month, 1).AddMonths(1), end);
        }

        [Fact]
        public void WeekFirstDay_IsNeverAfterTheDay()
        {
            var sunday = new DateTime(2020, 12, 27);
            // For a Sunday with weeks starting on Monday, the first day is the Monday six days
            // before; with weeks starting on Sunday, it is the day itself.
            Assert.Equal(new DateTime(2020, 12, 21), NorleNiaBase.WeekFirstDay(sunday, DayOfWeek.Monday));
            Assert.Equal(new DateTime(2020, 12, 27), NorleNiaBase.WeekFirstDay(sunday, DayOfWeek.Sunday));
        }

        [Fact]
        public void FieldIds_JoinChildAndParentFields()
        {
            Assert.Equal("1001:1026", NorleNiaBase.GetFieldId(1001, 1026));
            // With a parent, the parent's type:item pair comes first, separated by a comma from
            // the child's. GetItemtypeFromFieldId returns the number after the colon.
            Assert.Equal("32:3253,1001:1026", NorleNiaBase.GetFieldId(1001, 1026, 32, 3253));
            Assert.Equal(3253, NorleNiaBase.GetItemtypeFromFieldId("32:3253"));
            Assert.False(NorleNiaBase.IsValidFieldId("32:abc"));
        }

        [Fact]
        public void BillableObject_FormatsFieldValuesByDataType()
        {
            var billable = new BillableObject();
            // Decimal gets currency format, DateTime a short date and null an empty string, while
            // text that is not an Int32 is returned as given.
            Assert.Equal("$1,234.50", billable.GetFieldValue("1234.5", "Decimal", null));
            Assert.Equal("12/25/2020", billable.GetFieldValue("2020-12-25", "DateTime", null));
            Assert.Equal("", billable.GetFieldValue(null, "DateTime", null));
            Assert.Equal("abc", billable.GetFieldValue("abc", "Int32", null));
        }

        [Fact]
        public void BillableObject_FindsFieldsByIdThenByItemType()
        {
            var billable = new BillableObject();
            billable.Fields.Add(new BasicField { FieldId = "1001:1026", ItemType = 1026, DataValue = "Smith v Jones" });
            billable.AdditionalFields.Add(new BasicField { FieldId = "1001:1083", ItemType = 1083, DataValue = "M-100" });

            // Looking up by string matches FieldId in Fields. Looking up by number matches
            // ItemType and also reaches AdditionalFields. An unknown id gives null.
            Assert.Equal("Smith v Jones", billable.GetDataValue("1001:1026"));
            Assert.Equal("M-100", billable.GetDataValue(1083));
            Assert.Null(billable.GetDataValue("1001:9999"));
        }
    }
}
