/*
 * Defines job action codes from INVALID -1 to APPLY 3, and a three-state message kind.
 */
namespace Models
{
    public enum JobActions
    {
        INVALID = -1,
        NONE = 0,
        LIST = 1,
        DETAIL = 2,
        APPLY = 3
    }

    public enum JobMessageType
    {
        NONE = 0,
        ERROR = 1,
        SUCCESS = 2
    }
}
