/*
 * Holds the column layout for an A/R report grid. A new instance starts with empty Columns and
 * Groups. SetColumns then appends columns chosen by a grid type string, each built from one shared
 * template column. Copy makes a new instance with each column copied and the same group names.
 * FindColumn looks a column up by its data field, except for "NumberField" columns, which it
 * matches by label.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Web;

namespace Models
{
    /// <summary>
    /// this model class will store the columns settings to render the grid.
    /// </summary>
    public class ARReportGridSettings
    {
        public List<GridColumn> Columns { get; set; }
        public bool IsClientGridMatterDetailMode { get; set; }
        public List<string> Groups { get; set; }

        public ARReportGridSettings()
        {
            Columns = new List<GridColumn>();
            //setting groupby column, this will add dynamically by user
            Groups = new List<string>();
        }

        /// <summary>
        /// Appends to Columns without clearing it, so calling this twice adds the set twice. The
        /// gridType match is exact and case-sensitive: "client" or the default "" both fall to the
        /// final matter layout. A null gridType throws at the first Equals.
        /// </summary>
        public void SetColumns(string gridType = "")
        {            
            // Shared base for every CopyWithAdditions call below, so all columns built here start
            // shown, printable, left-aligned and typed as string.
            var gridColumn = new GridColumn
            {
                Hide = "false",
                Printable = "true",
                LabelAlign = "left",
                ValueAlign = "left",
                DataType = "string"
            };
            // "Client" and "Timekeeper" each yield two columns, "GroupByInvoice" yields four, and
            // any other value yields three.
            if (gridType.Equals("Client"))
            {
                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "UniqueId",
                    label: "Client",
                    width: "37%",
                    showColumnLines: false,
                    dataGridValue: "Name",
                    uniqueTypeColumn: "UniqueType",
                    sortColumn: "Name"));
                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "InvoicePaymentId",
                    label: "Name",
                    width: "37%",
                    showColumnLines: true,
                    dataGridValue: "InvoicePaymentName",
                    uniqueTypeColumn: "InvoicePaymentType"));

            }
            else if (gridType.Equals("Timekeeper"))
            {
                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "UniqueId",
                    label: "Timekeeper",
                    width: "37%",
                    showColumnLines: false,
                    dataGridValue: "Name",
                    uniqueTypeColumn: "UniqueType",
                    sortColumn: "Name"));

                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "InvoicePaymentId",
                    label: "Invoice Name",
                    width: "37%",
                    showColumnLines: true,
                    dataGridValue: "InvoicePaymentName",
                    uniqueTypeColumn: "InvoicePaymentType"));
            }else if (gridType.Equals("GroupByInvoice"))
            {
                // Unlike the other branches, the first three grouping columns are deletable and
                // not linkable.
                Columns.Add(gridColumn.CopyWithAdditions(
                    dataField: "Client",
                    label: "Client",
                    deleteableColumn: "true",
                    sortColumn: "Client", 
                    showColumnLines: false));

                Columns.Add(gridColumn.CopyWithAdditions(
                   dataField: "MatterAttourney",
                   label: "MatterAttourney",
                   deleteableColumn: "true",
                   sortColumn: "MatterAttourney",
                   showColumnLines: false));

                Columns.Add(gridColumn.CopyWithAdditions(
                    dataField: "InvoicePaymentId",
                    label: "InvoicePaymentName",
                    deleteableColumn: "true",
                    width: "37%",
                    sortColumn: "InvoicePaymentName",
                    showColumnLines: false));

                // The timekeeper column still exists in this layout but is flagged
                // hideInDefaultView.
                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "UniqueId",
                    label: "Timekeeper",
                    width: "30%",
                    showColumnLines: false,
                    dataGridValue: "Name",
                    uniqueTypeColumn: "UniqueType",
                    sortColumn: "Name",
                    hideInDefaultView: true));
            }
            else
            {
                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "UniqueId",
                    label: "Matter",
                    width: "25%",
                    showColumnLines: false,
                    dataGridValue: "Name",
                    uniqueTypeColumn: "UniqueType",
                    sortColumn: "Name"));

                Columns.Add(gridColumn.CopyWithAdditions(
                    linkable: true,
                    dataField: "InvoicePaymentId",
                    label: "Name",
                    width: "37%",
                    showColumnLines: true,
                    dataGridValue: "InvoicePaymentName",
                    uniqueTypeColumn: "InvoicePaymentType"));

                Columns.Add(gridColumn.CopyWithAdditions(
                   dataField: "Originators",
                   label: "Originator(s)",
                   width: "12%",
                   showColumnLines: false));
            }
        }

        /// <summary>
        /// Builds the copy through the normal constructor, so its lists start empty. It then fills
        /// Columns with each column's own Copy, in the same order, and adds the same group name
        /// strings.
        /// </summary>
        public ARReportGridSettings Copy()
        {
            ARReportGridSettings ret = new ARReportGridSettings();
            foreach (GridColumn col in Columns)
            {
                ret.Columns.Add(col.Copy());
            }

            ret.Groups.AddRange(Groups);

            return ret;
        }

        /// <summary>
        /// Null or empty input returns null without searching. Otherwise List.Find returns the
        /// first matching column, or null if none matches.
        /// </summary>
        public GridColumn FindColumn(string dataField)
        {
            if (String.IsNullOrEmpty(dataField))
                return null;

            return Columns.Find(delegate (GridColumn col)
            {
                // For a column whose DataField is "NumberField", the argument is compared with
                // Label instead. So FindColumn("Total") finds a NumberField column labelled
                // "Total". All comparisons are case-sensitive.
                return col.DataField != "NumberField" ? dataField.Equals(col.DataField) : dataField.Equals(col.Label);
            });
        }
    }
}
