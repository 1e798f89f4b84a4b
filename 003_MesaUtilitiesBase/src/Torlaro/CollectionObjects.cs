/*
 * Defines two list types that serialize as named collection data contracts. CBObjectCollection
 * adds an Add overload that builds a CBObjectData from an id, a type and a name;
 * CBTabBarOptionCollection adds nothing to List.
 */
namespace Torlaro
{
    /// <summary>
    /// CBObjectCollection
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ItemCollection", Namespace = "www.Torlaro.com", ItemName = "Item")]
    public class CBObjectCollection : System.Collections.Generic.List<MesaUtilities.CBObjectData>
    {
        /// <summary>
        /// Add CBObjectData item to collection
        /// </summary>
        public void Add(System.Guid objectId, int type, string name)
        {
            MesaUtilities.CBObjectData objectData = new MesaUtilities.CBObjectData();
            // Guid.Empty leaves ID unassigned, so ID then keeps whatever CBObjectData starts with.
            if (objectId != System.Guid.Empty)
            {
                objectData.ID = objectId.ToString();
            }
            objectData.ObjectType = type;
            objectData.Name = name;
            // Resolves to List.Add because the argument is a single CBObjectData, not to this
            // three-argument overload.
            this.Add(objectData);
        }
    }
    /// <summary>
    /// CBTabBarOptionCollection
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Namespace = "www.Torlaro.com", ItemName = "TabBarOption")]
    public class CBTabBarOptionCollection : System.Collections.Generic.List<MesaUtilities.CBTabBarOption>
    {
    }
}
