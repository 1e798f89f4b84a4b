/*
 * Names quick form kinds, numbered 1 to 3.
 */
namespace MesaUtilities
{
    public enum QuickFormType
    {
        QuickView = 1,
        QuickNew = 2,
        OutlookAddinView = 3
    }
}
