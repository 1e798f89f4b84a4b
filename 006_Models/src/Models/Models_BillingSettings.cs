/*
 * Holds the billing home page grid settings and supplies its default column layout. The grid
 * starts with an empty CbGridSettings. SetDefaultSettings builds eleven columns from one template
 * only when no columns are present, and then replaces the column list in one assignment.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{
    public class BillingSettings
    {
        public CbGridSettings BillingHomeGridSettings { get; set; }

        public BillingSettings()
        {
            BillingHomeGridSettings = new CbGridSettings();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {
            // Runs only when no columns exist, so a column list already set on these settings is
            // never overwritten.
            if (BillingHomeGridSettings.Columns.Count == 0)
            {
                List<GridColumn> columns = new List<GridColumn>();
                // Template for every default column: not linkable, filterable or clickable, shown,
                // printable and left-aligned.
                var gridColumn = new GridColumn
                {
                    Linkable = false,
                    Filterable = false,
                    Hide = "false",
                    Printable = "true",
                    LabelAlign = "left",
                    ValueAlign = "left",
                    Required = false,
                    Clickable = false,
                    IsDetail = null,
                    HideFromGroupRow = false
                };

                columns.Add(gridColumn.CopyWithAdditions(dataField: "Name", maxChars: 0, label: "Matter", width: "20%"));
                // These four columns pass no dataField and a non-zero maxChars value, while the
                // other columns pass maxChars 0.
                columns.Add(gridColumn.CopyWithAdditions(maxChars: 1083, width: "8%", label: "Matter #"));
                columns.Add(gridColumn.CopyWithAdditions(maxChars: 1084, label: "Type", width: "7%"));
                columns.Add(gridColumn.CopyWithAdditions(maxChars: 1073, label: "Split", width: "4%"));
                columns.Add(gridColumn.CopyWithAdditions(maxChars: 1055, label: "Attorney", width: "9%"));
                columns.Add(gridColumn.CopyWithAdditions(dataField: "LastBillDate", maxChars: 0, width: "8%", label: "Last Bill"));
                columns.Add(gridColumn.CopyWithAdditions(dataField: "UnbilledFees", maxChars: 0, width: "11%", label: "Unbilled Fees"));
                columns.Add(gridColumn.CopyWithAdditions(dataField: "UnbilledExpenses", maxChars: 0, width: "11%", label: "Expenses"));
                columns.Add(gridColumn.CopyWithAdditions(dataField: "ARbalance", maxChars: 0, width: "7%", label: "Open A/R"));
                // Select is the only default column marked deletable, and its label is centred.
                columns.Add(gridColumn.CopyWithAdditions(dataField: "ActionName", maxChars: 0, width: "10%", label: "Select", deleteableColumn: "true", labelAlign:"center"));
                columns.Add(gridColumn.CopyWithAdditions(dataField: "ObjectId", maxChars: 0, width: "8%", label: "ObjectId", labelAlign: "center", valueAlign: "right"));

                // The list is built locally and assigned once, so Columns never holds a partial
                // default set.
                BillingHomeGridSettings.Columns = columns;
            }
        }
    }
}
