/*
 * Enum with a single member, CBGridState, for CB grid registry settings.
 */
namespace Domain.Concrete
{
    public enum CBGridRegistrySettings
    {
        CBGridState
    }
}
