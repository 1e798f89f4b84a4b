/*
 * Form state for choosing a rate table: a list of key-value choices, the selected table if any,
 * its version and title, and flags for default use and for disallowing matter settings, local and
 * global. The constructor gives an empty list with the default flags on.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.RateTableModels {
    public class BillingRateTableFormModel {
        public List<CBKeyValuePair> Collection { get; set; }
        public Guid? SelectedTableId { get; set; }
        public Guid CurrentVersionId { get; set; }
        public string TableTitle { get; set; }
        public bool UsesDefault { get; set; }
        public bool DisallowMattersSetting { get; set; }
        public bool DisallowMattersSetting_GlobalValue { get; set; }
        public bool UseDefaultConfiguration { get; set; }


        public BillingRateTableFormModel() {
            Collection = new List<CBKeyValuePair>();

            UsesDefault = true;

            UseDefaultConfiguration = true;
            DisallowMattersSetting = false;
            DisallowMattersSetting_GlobalValue = false;
        }
    }
}
