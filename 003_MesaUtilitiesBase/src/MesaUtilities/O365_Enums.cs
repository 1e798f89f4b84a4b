/*
 * Grades message severity from error (0) up to success (3), with -1 meaning none.
 */
namespace MesaUtilities
{
    public enum O365_MessageTypes
    {
        NONE = -1,
        ERROR = 0,
        WARNING = 1,
        INFO = 2,
        SUCCESS = 3
    }
}
