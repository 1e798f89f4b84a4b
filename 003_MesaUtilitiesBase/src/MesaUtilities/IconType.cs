/*
 * Names black-and-white and color icons, starting at 1 so that 0 matches neither.
 */
namespace MesaUtilities
{
    public enum IconType
    {
        BlackAndWhite = 1,
        Color = 2
    }
}
