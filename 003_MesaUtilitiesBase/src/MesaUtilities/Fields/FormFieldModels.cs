using System;

namespace MesaUtilities
{
    /// <summary>
    /// A field of a CB form with its value
    /// </summary>
    public class CBFormField
    {
    }

    /// <summary>
    /// A field of a web form
    /// </summary>
    public class WebFormField
    {
    }

    /// <summary>
    /// A value offered by a drop-down field of a web form
    /// </summary>
    public class DropDownValue
    {
    }

    /// <summary>
    /// What the server answers when a web form object is saved: the object's id and the fields it figured
    /// </summary>
    public class WebFormObjectSaveResult
    {
        public Guid ObjectId { get; set; }
        public string FieldsString { get; set; }
    }

    /// <summary>
    /// A row of an item list page
    /// </summary>
    public class ItemListModel
    {
    }

    /// <summary>
    /// A search by tags
    /// </summary>
    public class TagSearch
    {
    }
}
