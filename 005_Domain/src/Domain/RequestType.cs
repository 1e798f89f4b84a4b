/*
 * Request kinds numbered 1 to 6, lying between InvalidMin (0) and InvalidMax (99).
 */
namespace Domain
{
    public enum RequestType
    {
        InvalidMin = 0,
        Login = 1,
        Get = 2,
        Set = 3,
        Run = 4,
        Admin = 5,
        Logout = 6,
        InvalidMax = 99
    }
}
