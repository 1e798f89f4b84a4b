using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// An object reference: the object's id, name and object type
    /// </summary>
    public class NameGuidType
    {
        public Guid GuidId { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
    }

    public class NameGuidType_List : List<NameGuidType>
    {
    }
}
