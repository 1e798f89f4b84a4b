/*
 * Enumerates email formats; Invalid is -1, so Text becomes 0 and HTML 1.
 */
namespace Models
{
    public enum EmailFormatTypes
    {
        Invalid = -1,
        Text,
        HTML
    }
}
