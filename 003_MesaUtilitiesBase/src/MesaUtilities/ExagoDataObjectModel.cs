/*
 * Plain data holders describing report data objects, their fields, joins between objects and the
 * date and posted filters an object type accepts. An ExagoDataObjectModel owns a list of
 * ExagoDataObjectFieldModel columns and a list of data-domain names. ExagoJoinData pairs a from
 * object and column with a to object and column. ExagoParameterObject records which filters apply
 * to an object type. Beyond constructors that set defaults, the classes have no behaviour.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MesaUtilities
{
    public class ExagoDataObjectModel
    {
        public int ObjectType { get; set; }

        public bool IncludedInExago { get; set; }

        public string DataObjectName { get; set; }

        public List<String> DataDomains { get; set; }

        public string DataObjectDisplayName { get; set; }

        public List<ExagoDataObjectFieldModel> Columns { get; set; }

        /// <summary>
        /// Starts with empty Columns and DataDomains lists, so callers can add to them without a
        /// null check; inclusion starts as false.
        /// </summary>
        public ExagoDataObjectModel()
        {
            this.IncludedInExago = false;
            this.Columns = new List<ExagoDataObjectFieldModel>();
            this.DataDomains = new List<string>();
        }
    }

    public class ExagoDataObjectFieldModel
    {
        public string DataObjectName { get; set; }
        public string FieldName { get; set; }
        public string FieldDisplayName { get; set; }
        public bool IsReadonly { get; set; }
        public bool IncludedInExago { get; set; }
        public string ExagoFieldType { get; set; }
        public string FieldId { get; set; }


        /// <summary>
        /// Only IsReadonly gets an explicit default; IncludedInExago is false and the string
        /// members are null by language default.
        /// </summary>
        public ExagoDataObjectFieldModel()
        {
            this.IsReadonly = false;
        }
    }

    public class ExagoJoinData
    {
        public int ToObjectType { get; set; }
        public string ToDataObjectName { get; set; }
        public int ToItemtype { get; set; }
        public string ToColumnName { get; set; }
        public string BaseDataObjectName { get; set; }
        public string FromDataObjectName { get; set; }
        public string FromColumnName { get; set; }
        public int FromDataObjectCloneNumber { get; set; }
    }

    public class ExagoParameterObject
    {
        public int ObjectType { get; set; }
        public int DateType1 { get; set; }
        public int DateType2 { get; set; }
        public int IsPostedType { get; set; }
        public bool HasPostedFilter { get; set; }
        public bool HasDateFilters { get; set; }

        public ExagoParameterObject()
        {
            ObjectType = 0;
            DateType1 = 0;
            DateType2 = 0;
            IsPostedType = 0;
            HasDateFilters = false;
            HasPostedFilter = false;
        }

        /// <summary>
        /// Null optional types become 0, matching the parameterless constructor, but date filters
        /// default to true here rather than false; e.g. new ExagoParameterObject(5, 2) gives
        /// DateType2 0, IsPostedType 0, HasDateFilters true and HasPostedFilter false.
        /// </summary>
        public ExagoParameterObject(int objectType, int dateType1, int? dateType2 = null, int? isPostedType = null, bool hasDateFilters = true, bool hasPostedFilter = false)
        {
            this.ObjectType = objectType;
            this.DateType1 = dateType1;
            this.DateType2 = dateType2 != null ? (int)dateType2 : 0;
            this.IsPostedType = isPostedType != null ? (int)isPostedType : 0;
            this.HasDateFilters = hasDateFilters;
            this.HasPostedFilter = hasPostedFilter;
        }
    }
}
