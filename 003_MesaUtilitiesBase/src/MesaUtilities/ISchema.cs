/*
 * Declares a lookup that returns an item label for an object type and an item type.
 */
namespace MesaUtilities
{
    public interface ISchema
    {
        string ItemLabelGet(int objectType, int itemType);
    }
}
