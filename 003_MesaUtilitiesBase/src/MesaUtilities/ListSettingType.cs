/*
 * Names whether list settings target mobile, web or the web grid.
 */
namespace MesaUtilities
{
    public enum ListSettingType
    {
        Invalid = -1,
        Mobile = 0,
        Web = 1,
        WebGrid = 2
    }
}
