// Stand-in for Microsoft Office (not rebuilt): the MsoDocProperties enumeration of Microsoft.Office.Core
// (the type of a document property).
namespace Microsoft.Office.Core
{
    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5,
    }
}
