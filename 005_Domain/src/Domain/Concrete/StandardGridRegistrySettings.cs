/*
 * Enum with a single member, StandardGridState, for standard grid registry settings.
 */
namespace Domain.Concrete
{
    public enum StandardGridRegistrySettings
    {
        StandardGridState
    }
}
