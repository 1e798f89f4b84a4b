/*
 * Describes a form layout: its identity, object type, owner, default and public flags, edit right
 * and mode, plus its properties and rows.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public interface IFormLayout
    {
        Int32 ID { get; set; }
        Int32 ObjectType { get; set; }
        Int32 SubType { get; set; }
        String Title { get; set; }
        Guid CreatorId { get; set; }
        String CreatorName { get; set; }
        Boolean IsDefault { get; set; }
        Boolean IsPublicPage { get; set; }
        Boolean CanEdit { get; set; }
        FormMode FormMode { get; set; }

        /// <summary>
        /// Properties and rows are each exposed as both an array and a List, and nothing here keeps
        /// the two in step.
        /// </summary>
        CBFormLayoutProperty[] Properties { get; set; }
        List<CBFormLayoutProperty> PropertyCollection { get; set; }
        CBFormRow[] RowList { get; set; }
        List<CBFormRow> RowCollection { get; set; }
    }
}
