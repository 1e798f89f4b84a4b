/*
 * Declares schema, form, import, template and file-system data shapes that describe objects,
 * fields and their lookups; they hold values only.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class CBColor
    {
    }

    public class CBEditRelatedItems
    {
    }

    /// <summary>
    /// Describes one field. FieldID is a string while ItemType and LookupType are ints, and
    /// DataType is a string name rather than a type.
    /// </summary>
    public class CBFieldData
    {
        public string FieldID { get; set; }
        public int ItemType { get; set; }
        public string DataType { get; set; }
        public int LookupType { get; set; }
    }

    public class CBFormCell
    {
    }

    /// <summary>
    /// Despite its name, this holds one node's fields, not a collection: its name, its path, a
    /// HasChildren flag and two nullable parent ids, one a Guid and one a long.
    /// </summary>
    public class FileSystemNodeCollection
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public bool HasChildren { get; set; }
        public Guid? ParentObjectId { get; set; }
        public long? ParentItemId { get; set; }
    }

    public class FormLayoutDTO
    {
    }

    public class FormLayoutPropertiesDTO
    {
    }

    public class FormulaModel
    {
    }

    public class ImportAutoNaming
    {
    }

    /// <summary>
    /// BulkType is an ItemCtrlType value. Required and TrackChanges default to false, so a new
    /// field model is neither required nor tracked until set.
    /// </summary>
    public class ImportFieldModel
    {
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public int LookupType { get; set; }
        public int LookupOptions { get; set; }
        public ItemCtrlType BulkType { get; set; }
        public string CtsDataType { get; set; }
        public int Validations { get; set; }
        public bool Required { get; set; }
        public bool TrackChanges { get; set; }
    }

    public class ImportObjectModel
    {
        public int ObjectType { get; set; }
        public string SingularName { get; set; }
        public string PluralName { get; set; }
        public int ShowMode { get; set; }
        public int HideMode { get; set; }
        public string IconKey { get; set; }
        public bool TrackDeletion { get; set; }
    }

    public class ImportSettingsInfo
    {
    }

    /// <summary>
    /// Id, ObjectType and FileSize are nullable, so a template can lack an id, an object type or a
    /// known size.
    /// </summary>
    public class MailMergeTemplate
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public int? ObjectType { get; set; }
        public string ObjectTypeName { get; set; }
        public long? FileSize { get; set; }
        public bool AddRevision { get; set; }
    }

    public class MergeTemplateInfo
    {
    }

    public class ObjectTypeDefaultColumnsModel
    {
    }

    public class QuickLink
    {
    }

    public class SchemaObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string SingularName { get; set; }
    }

    public class ServerRegistrySetting
    {
    }

    public class SystemFormula
    {
    }

    public class TemplateDetail
    {
    }

    public class TemplatePreloadDetail
    {
    }

    public class WebFormModel
    {
    }

    /// <summary>
    /// Links the session to a parent. ObjectId and ParentId are nullable, while ParentType is a
    /// plain int.
    /// </summary>
    public class WordAddinSession
    {
        public Guid? ObjectId { get; set; }
        public Guid? ParentId { get; set; }
        public int ParentType { get; set; }
        public string ParentName { get; set; }
    }
}
