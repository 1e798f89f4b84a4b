/*
 * Maps an XML configuration document rooted at a webreports element onto classes for
 * XmlSerializer. The root holds single config, general, storagemgmt and datasource blocks plus
 * repeated category, parameter, entity, join, function and quickfunction elements. Because
 * XmlElement sits on each array property, the items repeat directly under their parent with no
 * wrapping element. The general block supplies a field-by-field Equals for comparing two loaded
 * configurations. Column metadata items get defaults in their constructor that stand whenever the
 * file omits those elements.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// ExagoConfigModel : Exago Config file top level model
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "webreports")]
    public class ExagoConfigModel
    {
        /// <summary>
        /// The config block carries its values as XML attributes, not child elements.
        /// </summary>
        [XmlElement("config")]
        public ExagoConfigDetailsModel Config { get; set; }

        /// <summary>
        /// Settings block whose values are all kept as raw element text.
        /// </summary>
        [XmlElement("general")]
        public ExagoConfigGeneralModel General { get; set; }

        /// <summary>
        /// Typed as object, so storagemgmt has no typed model and its contents are not mapped to
        /// named properties.
        /// </summary>
        [XmlElement("storagemgmt")]
        public object StorageManagement { get; set; }

        /// <summary>
        /// Each root-level category element becomes one item here; the code calls them DataDomains
        /// although the element name is category.
        /// </summary>
        [XmlElement("category")]
        public ExagoConfigCategoryModel[] DataDomains { get; set; }

        /// <summary>
        /// A single datasource element; entities and parameter dropdowns refer to a datasource by
        /// an integer id.
        /// </summary>
        [XmlElement("datasource")]
        public ExagoConfigDatasourceModel Datasource { get; set; }

        /// <summary>
        /// Repeated parameter elements, each possibly carrying a dropdown definition.
        /// </summary>
        [XmlElement("parameter")]
        public ExagoConfigParameterModel[] Parameters { get; set; }

        /// <summary>
        /// Repeated entity elements, one per reportable data object.
        /// </summary>
        [XmlElement("entity")]
        public ExagoConfigEntityModel[] Entities { get; set; }

        /// <summary>
        /// Repeated join elements linking entities.
        /// </summary>
        [XmlElement("join")]
        public ExagoConfigJoinModel[] Joins { get; set; }

        /// <summary>
        /// Repeated custom function definitions.
        /// </summary>
        [XmlElement("function")]
        public ExagoConfigFunctionModel[] Functions { get; set; }

        /// <summary>
        /// Repeated quickfunction elements.
        /// </summary>
        [XmlElement("quickfunction")]
        public ExagoConfigQuickFunctionModel[] QuickFunctions { get; set; }
    }

    /// <summary>
    /// The three values come from attributes of the config element; lifespan is parsed as Int32, so
    /// non-numeric text there makes deserialization fail.
    /// </summary>
    [XmlType("config")]
    public class ExagoConfigDetailsModel
    {
        [XmlAttribute("lifespan")]
        public Int32 Lifespan { get; set; }

        [XmlAttribute("type")]
        public String Type { get; set; }

        /// <summary>
        /// The parent attribute is exposed under the name ParentConfig.
        /// </summary>
        [XmlAttribute("parent")]
        public String ParentConfig { get; set; }
    }

    /// <summary>
    /// Every setting stays as the string text of its element, so flag-like values such as
    /// allowhomedirect are stored and compared as text and are never parsed to booleans.
    /// </summary>
    [XmlType("general")]
    public class ExagoConfigGeneralModel
    {
        [XmlElement("enablespecialcartesianprocessing")]
        public String EnableSpecialCartesianProcessing { get; set; }

        [XmlElement("datefunctionsloaded")]
        public String DateFunctionsLoaded { get; set; }

        [XmlElement("formulafunctionsloaded")]
        public String FormulaFunctionsLoaded { get; set; }

        [XmlElement("quickfunctionsloaded")]
        public String QuickFunctionsLoaded { get; set; }

        [XmlElement("userid")]
        public String UserId { get; set; }

        [XmlElement("password")]
        public String Password { get; set; }

        [XmlElement("allowhomedirect")]
        public String AllowHomeDirect { get; set; }

        [XmlElement("calltypeparamname")]
        public String CallTypeParamName { get; set; }

        [XmlElement("columnparamname")]
        public String ColumnParamName { get; set; }

        [XmlElement("filterparamname")]
        public String FilterParamName { get; set; }

        [XmlElement("fullfilterparamname")]
        public String FullFilterParamName { get; set; }

        [XmlElement("sortparamname")]
        public String SortParamName { get; set; }

        [XmlElement("datacategoryparamname")]
        public String DataCategoryParamName { get; set; }

        [XmlElement("objectidparamname")]
        public String ObjectIdParamName { get; set; }

        [XmlElement("dbrowlimitparamname")]
        public String DbRowLimitParamName { get; set; }

        [XmlElement("dbrowrangestartparamname")]
        public String DbRowRangeStartParamName { get; set; }

        [XmlElement("dbrowrangeendparamname")]
        public String DbRowRangeEndParamName { get; set; }

        [XmlElement("debugextractionpassword")]
        public String DebugExtractionPassword { get; set; }

        [XmlElement("restkey")]
        public String RestKey { get; set; }

        [XmlElement("detectjoinedobjects")]
        public String DetectJoinedObjects { get; set; }

        [XmlElement("temppath")]
        public String TempPath { get; set; }

        [XmlElement("executeremotely")]
        public String ExecuteRemotely { get; set; }

        [XmlElement("synchronousremotinghost")]
        public String SynchronousRemotingHost { get; set; }

        /// <summary>
        /// This element name and the next one are camel-cased, unlike the rest of the block; they
        /// must match that casing exactly because XML names are case-sensitive.
        /// </summary>
        [XmlElement("defaultFilterExecutionWindow")]
        public String DefaultFilterExecutionWindow { get; set; }

        [XmlElement("changeableFilterExecutionWindow")]
        public String ChangeableFilterExecutionWindow { get; set; }

        [XmlElement("usesampledatafordashboardvisualizationdesign")]
        public String UseSampleDataForDashboardVisualizationDesign { get; set; }

        [XmlElement("clienttimezonename")]
        public String ClientTimezoneName { get; set; }

        [XmlElement("showreportuploaddownloadoptions")]
        public String ShowReportUploadDownloadOptions { get; set; }

        /// <summary>
        /// Compares the settings one at a time with string equality and returns false at the first
        /// difference; e.g. two blocks that differ only in TempPath pass every earlier check and
        /// return false at the TempPath check. EnableSpecialCartesianProcessing is not among the
        /// compared fields, so blocks differing only there count as equal. This overloads rather
        /// than overrides object.Equals, so it runs only when called with an
        /// ExagoConfigGeneralModel argument. The other block must be non-null, since reading its
        /// first property would otherwise throw.
        /// </summary>
        public bool Equals(ExagoConfigGeneralModel other)
        {
            if (this.DateFunctionsLoaded != other.DateFunctionsLoaded)
            {
                return false;
            }
            if (this.FormulaFunctionsLoaded != other.FormulaFunctionsLoaded)
            {
                return false;
            }
            if (this.QuickFunctionsLoaded != other.QuickFunctionsLoaded)
            {
                return false;
            }
            if (this.UserId != other.UserId)
            {
                return false;
            }
            if (this.Password != other.Password)
            {
                return false;
            }
            if (this.AllowHomeDirect != other.AllowHomeDirect)
            {
                return false;
            }
            if (this.CallTypeParamName != other.CallTypeParamName)
            {
                return false;
            }
            if (this.ColumnParamName != other.ColumnParamName)
            {
                return false;
            }
            if (this.FilterParamName != other.FilterParamName)
            {
                return false;
            }
            if (this.FullFilterParamName != other.FullFilterParamName)
            {
                return false;
            }
            if (this.SortParamName != other.SortParamName)
            {
                return false;
            }
            if (this.DataCategoryParamName != other.DataCategoryParamName)
            {
                return false;
            }
            if (this.ObjectIdParamName != other.ObjectIdParamName)
            {
                return false;
            }
            if (this.DbRowLimitParamName != other.DbRowLimitParamName)
            {
                return false;
            }
            if (this.DbRowRangeStartParamName != other.DbRowRangeStartParamName)
            {
                return false;
            }
            if (this.DbRowRangeEndParamName != other.DbRowRangeEndParamName)
            {
                return false;
            }
            if (this.DebugExtractionPassword != other.DebugExtractionPassword)
            {
                return false;
            }

            if (this.RestKey != other.RestKey)
            {
                return false;
            }
            if (this.DetectJoinedObjects != other.DetectJoinedObjects)
            {
                return false;
            }
            if (this.TempPath != other.TempPath)
            {
                return false;
            }
            if (this.ExecuteRemotely != other.ExecuteRemotely)
            {
                return false;
            }
            if (this.SynchronousRemotingHost != other.SynchronousRemotingHost)
            {
                return false;
            }
            if (this.DefaultFilterExecutionWindow != other.DefaultFilterExecutionWindow)
            {
                return false;
            }
            if (this.ChangeableFilterExecutionWindow != other.ChangeableFilterExecutionWindow)
            {
                return false;
            }
            if (this.UseSampleDataForDashboardVisualizationDesign != other.UseSampleDataForDashboardVisualizationDesign)
            {
                return false;
            }
            if (this.ClientTimezoneName != other.ClientTimezoneName)
            {
                return false;
            }
            if (this.ShowReportUploadDownloadOptions != other.ShowReportUploadDownloadOptions)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The id element is parsed as an int; the name, database type, connection string, schema and
    /// ODBC delimiter stay strings.
    /// </summary>
    [XmlType("datasource")]
    public class ExagoConfigDatasourceModel
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("name")]
        public String Name { get; set; }

        [XmlElement("dbtype")]
        public String DBType { get; set; }

        [XmlElement("dataconnstr")]
        public String ConnectionString { get; set; }

        [XmlElement("schema")]
        public String Schema { get; set; }

        [XmlElement("odbcdelim")]
        public String ODBCDelim { get; set; }
    }

    /// <summary>
    /// The category id is kept as a string, unlike the integer datasource id.
    /// </summary>
    [XmlType("category")]
    public class ExagoConfigCategoryModel
    {
        [XmlElement("category_name")]
        public String CategoryName { get; set; }

        [XmlElement("category_id")]
        public String CategoryId { get; set; }
    }

    /// <summary>
    /// The id, data type, value, hidden flag and prompt remain text; an optional parameter_dropdown
    /// child describes where the choices come from.
    /// </summary>
    [XmlType("parameter")]
    public class ExagoConfigParameterModel
    {
        [XmlElement("id")]
        public String Id { get; set; }

        [XmlElement("data_type")]
        public String DataType { get; set; }

        [XmlElement("value")]
        public String Value { get; set; }

        [XmlElement("hidden")]
        public String Hidden { get; set; }

        [XmlElement("prompt_text")]
        public String PromptText { get; set; }

        [XmlElement("parameter_dropdown")]
        public ExagoConfigParameterDropdownModel ParameterDropdown { get; set; }
    }

    /// <summary>
    /// Describes the lookup behind a parameter's choices: a database object or SQL statement, the
    /// integer id of the datasource it runs against, and which fields supply the stored value and
    /// the displayed text.
    /// </summary>
    [XmlType("parameter_dropdown")]
    public class ExagoConfigParameterDropdownModel
    {
        [XmlElement("db_name")]
        public String DatabaseObjectName { get; set; }

        [XmlElement("sql_stmt")]
        public String SqlStatement { get; set; }

        /// <summary>
        /// Parsed as an int, so an empty or non-numeric datasource_id fails deserialization.
        /// </summary>
        [XmlElement("datasource_id")]
        public int DatasourceId { get; set; }

        [XmlElement("object_type")]
        public String DatabaseObjectType { get; set; }

        [XmlElement("schema")]
        public String Schema { get; set; }

        [XmlElement("value_field")]
        public String ValueFieldName { get; set; }

        [XmlElement("display_value_field")]
        public String DisplayFieldName { get; set; }

        [XmlElement("display_data_type")]
        public String DisplayFieldDataType { get; set; }

        [XmlElement("sp_params")]
        public String ProcedureParams { get; set; }
    }

    /// <summary>
    /// One reportable data object; repeated key, param and column_metadata elements under it fill
    /// the three arrays directly.
    /// </summary>
    [XmlType("entity")]
    public class ExagoConfigEntityModel
    {
        [XmlElement("id")]
        public String Id { get; set; }

        [XmlElement("entity_name")]
        public String EntityName { get; set; }

        [XmlElement("affinity")]
        public String Affinity { get; set; }

        [XmlElement("db_name")]
        public String DBName { get; set; }

        [XmlElement("object_description")]
        public String ObjectDescription { get; set; }

        /// <summary>
        /// Inside an entity, the category element is a single string, not the structured category
        /// model used at the root.
        /// </summary>
        [XmlElement("category")]
        public String DataDomains { get; set; }

        [XmlElement("datasource_id")]
        public int DatasourceId { get; set; }

        [XmlElement("object_type")]
        public String ObjectType { get; set; }

        [XmlElement("schema_access_type")]
        public String SchemaAccessType { get; set; }

        [XmlElement("schema")]
        public String Schema { get; set; }

        /// <summary>
        /// These Boolean elements are read as xsd:boolean, so true, false, 1 and 0 are accepted and
        /// any other text fails deserialization.
        /// </summary>
        [XmlElement("suppress_sort_filter")]
        public Boolean SuppressSortFilter { get; set; }

        [XmlElement("canreexecuteindb")]
        public Boolean CanReExecuteInDB { get; set; }

        [XmlElement("cloned_from")]
        public String ClonedFrom { get; set; }

        [XmlElement("inherit_category")]
        public Boolean InheritCategory { get; set; }

        [XmlElement("inherit_description")]
        public Boolean InheritDescription { get; set; }

        [XmlElement("key")]
        public ExagoConfigEntityKeyModel[] Key { get; set; }

        [XmlElement("param")]
        public ExagoConfigEntityParamModel[] Param { get; set; }

        [XmlElement("column_metadata")]
        public ExagoConfigEntityColumnMetadataModel[] ColumnMetadata { get; set; }

        /// <summary>
        /// Puts the entity name in brackets, then its column names joined by commas; e.g. an entity
        /// Invoices with columns Id and Total gives "[Invoices] Id,Total", and with no column
        /// metadata the result is "[Invoices] " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            string fields = string.Empty;
            // Column names are joined only when the helper reports metadata present; a null array
            // reaching Select would throw.
            if (NorleNiaBase.CollectionIsNullOrEmpty(this.ColumnMetadata) == false)
            {
                fields = string.Join(",", this.ColumnMetadata.Select(x => x.ColumnName));
            }


            return string.Format("[{0}] {1}", this.EntityName, fields);
        }
    }

    /// <summary>
    /// Names one key column; an entity may list several key elements.
    /// </summary>
    [XmlType("key")]
    public class ExagoConfigEntityKeyModel
    {
        [XmlElement("col_name")]
        public String ColumnName { get; set; }
    }

    /// <summary>
    /// Holds only the id of a parameter used by the entity.
    /// </summary>
    [XmlType("param")]
    public class ExagoConfigEntityParamModel
    {
        [XmlElement("id")]
        public String Id { get; set; }
    }

    /// <summary>
    /// Per-column display and behaviour settings; filterable is text while visible and sortable are
    /// booleans.
    /// </summary>
    [XmlType("column_metadata")]
    public class ExagoConfigEntityColumnMetadataModel
    {
        [XmlElement("col_name")]
        public String ColumnName { get; set; }

        [XmlElement("col_type")]
        public String ColumnType { get; set; }

        [XmlElement("col_alias")]
        public String ColumnAlias { get; set; }

        [XmlElement("col_description")]
        public String ColumnDescription { get; set; }

        [XmlElement("visible")]
        public Boolean Visible { get; set; }

        [XmlElement("filterable")]
        public String Filterable { get; set; }

        [XmlElement("sortable")]
        public Boolean Sortable { get; set; }

        [XmlElement("col_value")]
        public String ColumnValue { get; set; }

        /// <summary>
        /// XmlSerializer calls this constructor before reading child elements, so a column whose
        /// file entry omits them stays visible and sortable with filterable set to Default.
        /// </summary>
        public ExagoConfigEntityColumnMetadataModel()
        {
            this.Visible = true;
            this.Filterable = "Default";
            this.Sortable = true;
        }
    }

    /// <summary>
    /// Links two entities by name and id. The joincol and clause children repeat directly under the
    /// join, weight is parsed as Int32, and the remaining values stay text.
    /// </summary>
    [XmlType("join")]
    public class ExagoConfigJoinModel
    {
        [XmlElement("entity_from_name")]
        public String EntityFromName { get; set; }

        [XmlElement("entity_to_name")]
        public String EntityToName { get; set; }

        [XmlElement("entity_from_id")]
        public String EntityFromId { get; set; }

        [XmlElement("entity_to_id")]
        public String EntityToId { get; set; }

        [XmlElement("join_type")]
        public String JoinType { get; set; }

        [XmlElement("relation_type")]
        public String RelationType { get; set; }

        [XmlElement("weight")]
        public Int32 Weight { get; set; }

        [XmlElement("affinity")]
        public String Affinity { get; set; }

        [XmlElement("joincol")]
        public ExagoConfigJoinColModel[] JoinColumns { get; set; }

        [XmlElement("clause")]
        public ExagoConfigJoinClauseModel[] JoinClause { get; set; }
    }

    /// <summary>
    /// One column pairing, from a column on the source entity to a column on the target entity.
    /// </summary>
    [XmlType("joincol")]
    public class ExagoConfigJoinColModel
    {
        [XmlElement("col_from_name")]
        public String ColumnFromName { get; set; }

        [XmlElement("col_to_name")]
        public String ColumnToName { get; set; }
    }

    /// <summary>
    /// One condition of a join: the left and right expressions with their types, a comparison, a
    /// conjunction joining it to other clauses, and an integer level.
    /// </summary>
    [XmlType("clause")]
    public class ExagoConfigJoinClauseModel
    {
        [XmlElement("left_entity")]
        public String LeftEntity { get; set; }

        [XmlElement("left_side")]
        public String LeftSide { get; set; }

        [XmlElement("right_side")]
        public String RightSide { get; set; }

        [XmlElement("conjunction")]
        public String Conjunction { get; set; }

        [XmlElement("comparison")]
        public String Comparison { get; set; }

        [XmlElement("left_side_type")]
        public String LeftSideType { get; set; }

        [XmlElement("right_side_type")]
        public String RightSideType { get; set; }

        [XmlElement("level")]
        public int Level { get; set; }
    }

    /// <summary>
    /// A custom function definition. MinArgs and MaxArgs are integers, arguments_json is kept
    /// unparsed as a string, program_code holds code in the named language, and reference and
    /// namespace are optional single children.
    /// </summary>
    [XmlType("function")]
    public class ExagoConfigFunctionModel
    {
        [XmlElement("name")]
        public String Name { get; set; }

        [XmlElement("description")]
        public String Description { get; set; }

        [XmlElement("category")]
        public String Category { get; set; }

        [XmlElement("min_args")]
        public Int32 MinArgs { get; set; }

        [XmlElement("max_args")]
        public Int32 MaxArgs { get; set; }

        [XmlElement("arguments_json")]
        public String ArgumentsJson { get; set; }

        [XmlElement("variable_arguments")]
        public Boolean VariableArguments { get; set; }

        [XmlElement("available_in")]
        public String AvailableIn { get; set; }

        [XmlElement("filter_return_type")]
        public String FilterReturnType { get; set; }

        [XmlElement("weight")]
        public Int32 Weight { get; set; }

        [XmlElement("disable_database_grouping")]
        public Boolean DisableDatabaseGrouping { get; set; }

        [XmlElement("language")]
        public String Language { get; set; }

        [XmlElement("program_code")]
        public String ProgramCode { get; set; }

        [XmlElement("reference")]
        public ExagoConfigFunctionReferenceModel Reference { get; set; }

        [XmlElement("namespace")]
        public ExagoConfigFunctionNamespaceModel Namespace { get; set; }
    }

    /// <summary>
    /// Wraps one name element.
    /// </summary>
    [XmlType("reference")]
    public class ExagoConfigFunctionReferenceModel
    {
        [XmlElement("name")]
        public String Name { get; set; }
    }

    /// <summary>
    /// Wraps one name element.
    /// </summary>
    [XmlType("namespace")]
    public class ExagoConfigFunctionNamespaceModel
    {
        [XmlElement("name")]
        public String Name { get; set; }
    }

    /// <summary>
    /// return_data_type is parsed as an int, while supported_data_types stays text.
    /// </summary>
    [XmlType("quickfunction")]
    public class ExagoConfigQuickFunctionModel
    {
        [XmlElement("id")]
        public String Id { get; set; }

        [XmlElement("language_id")]
        public String LanguageId { get; set; }

        [XmlElement("display_formula")]
        public String DisplayFormula { get; set; }

        [XmlElement("sort_text")]
        public String SortText { get; set; }

        [XmlElement("supported_data_types")]
        public String SupportedDataTypes { get; set; }

        [XmlElement("return_data_type")]
        public int ReturnDataType { get; set; }
    }

}
