namespace MesaUtilities {

	// NOTE: Generated code may require at least .NET Framework 4.5 or .NET Core/Standard 2.0.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ledesxmlClientInvoiceMatter {
        
        private string cl_matter_idField;
        
        private string lf_matter_idField;
        
        private string matter_nameField;
        
        private string matter_descField;
        
        private string lf_managing_contact_lnameField;
        
        private string lf_managing_contact_fnameField;
        
        private string lf_contact_idField;
        
        private string lf_contact_phoneField;
        
        private string lf_contact_emailField;
        
        private string cl_matter_var_1Field;
        
        private string cl_matter_var_2Field;
        
        private string cl_contact_lnameField;
        
        private string cl_contact_fnameField;
        
        private string cl_contact_idField;
        
        private string cl_contact_phoneField;
        
        private string cl_contact_emailField;
        
        private string eft_agreement_numberField;
        
        private string matter_billing_typeField;
        
        private string matter_final_billField;
        
        private decimal matter_total_detail_feesField;
        
        private decimal matter_total_detail_expField;
        
        private decimal matter_tax_on_feesField;
        
        private decimal matter_tax_on_expField;
        
        private decimal matter_adj_on_feesField;
        
        private decimal matter_adj_on_expField;
        
        private decimal matter_perc_shar_feesField;
        
        private decimal matter_perc_shar_expField;
        
        private decimal matter_net_feesField;
        
        private decimal matter_net_expField;
        
        private decimal matter_total_dueField;
        
        private ledesxmlClientInvoiceMatterTksum[] tksumField;
        
        private ledesxmlClientInvoiceMatterFee[] feeField;
        
        private ledesxmlClientInvoiceMatterExpense[] expenseField;

         public string cl_matter_id {
            get {
                return this.cl_matter_idField;
            }
            set {
                this.cl_matter_idField = value;
            }
        }
        
         public string lf_matter_id {
            get {
                return this.lf_matter_idField;
            }
            set {
                this.lf_matter_idField = value;
            }
        }
        
         public string matter_name {
            get {
                return this.matter_nameField;
            }
            set {
                this.matter_nameField = value;
            }
        }
        
         public string matter_desc {
            get {
                return this.matter_descField;
            }
            set {
                this.matter_descField = value;
            }
        }
        
         public string lf_managing_contact_lname {
            get {
                return this.lf_managing_contact_lnameField;
            }
            set {
                this.lf_managing_contact_lnameField = value;
            }
        }
        
         public string lf_managing_contact_fname {
            get {
                return this.lf_managing_contact_fnameField;
            }
            set {
                this.lf_managing_contact_fnameField = value;
            }
        }
        
         public string lf_contact_id {
            get {
                return this.lf_contact_idField;
            }
            set {
                this.lf_contact_idField = value;
            }
        }
        
         public string lf_contact_phone {
            get {
                return this.lf_contact_phoneField;
            }
            set {
                this.lf_contact_phoneField = value;
            }
        }
        
         public string lf_contact_email {
            get {
                return this.lf_contact_emailField;
            }
            set {
                this.lf_contact_emailField = value;
            }
        }
        
         public string cl_matter_var_1 {
            get {
                return this.cl_matter_var_1Field;
            }
            set {
                this.cl_matter_var_1Field = value;
            }
        }
        
         public string cl_matter_var_2 {
            get {
                return this.cl_matter_var_2Field;
            }
            set {
                this.cl_matter_var_2Field = value;
            }
        }
        
         public string cl_contact_lname {
            get {
                return this.cl_contact_lnameField;
            }
            set {
                this.cl_contact_lnameField = value;
            }
        }
        
         public string cl_contact_fname {
            get {
                return this.cl_contact_fnameField;
            }
            set {
                this.cl_contact_fnameField = value;
            }
        }
        
         public string cl_contact_id {
            get {
                return this.cl_contact_idField;
            }
            set {
                this.cl_contact_idField = value;
            }
        }
        
         public string cl_contact_phone {
            get {
                return this.cl_contact_phoneField;
            }
            set {
                this.cl_contact_phoneField = value;
            }
        }
        
         public string cl_contact_email {
            get {
                return this.cl_contact_emailField;
            }
            set {
                this.cl_contact_emailField = value;
            }
        }
        
         public string eft_agreement_number {
            get {
                return this.eft_agreement_numberField;
            }
            set {
                this.eft_agreement_numberField = value;
            }
        }
        
         public string matter_billing_type {
            get {
                return this.matter_billing_typeField;
            }
            set {
                this.matter_billing_typeField = value;
            }
        }
        
         public string matter_final_bill {
            get {
                return this.matter_final_billField;
            }
            set {
                this.matter_final_billField = value;
            }
        }
        
         public decimal matter_total_detail_fees {
            get {
                return this.matter_total_detail_feesField;
            }
            set {
                this.matter_total_detail_feesField = value;
            }
        }
        
         public decimal matter_total_detail_exp {
            get {
                return this.matter_total_detail_expField;
            }
            set {
                this.matter_total_detail_expField = value;
            }
        }
        
         public decimal matter_tax_on_fees {
            get {
                return this.matter_tax_on_feesField;
            }
            set {
                this.matter_tax_on_feesField = value;
            }
        }
        
         public decimal matter_tax_on_exp {
            get {
                return this.matter_tax_on_expField;
            }
            set {
                this.matter_tax_on_expField = value;
            }
        }
        
         public decimal matter_adj_on_fees {
            get {
                return this.matter_adj_on_feesField;
            }
            set {
                this.matter_adj_on_feesField = value;
            }
        }
        
         public decimal matter_adj_on_exp {
            get {
                return this.matter_adj_on_expField;
            }
            set {
                this.matter_adj_on_expField = value;
            }
        }
        
         public decimal matter_perc_shar_fees {
            get {
                return this.matter_perc_shar_feesField;
            }
            set {
                this.matter_perc_shar_feesField = value;
            }
        }
        
         public decimal matter_perc_shar_exp {
            get {
                return this.matter_perc_shar_expField;
            }
            set {
                this.matter_perc_shar_expField = value;
            }
        }
        
         public decimal matter_net_fees {
            get {
                return this.matter_net_feesField;
            }
            set {
                this.matter_net_feesField = value;
            }
        }
        
         public decimal matter_net_exp {
            get {
                return this.matter_net_expField;
            }
            set {
                this.matter_net_expField = value;
            }
        }
        
         public decimal matter_total_due {
            get {
                return this.matter_total_dueField;
            }
            set {
                this.matter_total_dueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("tksum")]
         public ledesxmlClientInvoiceMatterTksum[] tksum {
            get {
                return this.tksumField;
            }
            set {
                this.tksumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("fee")]
         public ledesxmlClientInvoiceMatterFee[] fee {
            get {
                return this.feeField;
            }
            set {
                this.feeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("expense")]
         public ledesxmlClientInvoiceMatterExpense[] expense {
            get {
                return this.expenseField;
            }
            set {
                this.expenseField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ledesxmlClientInvoiceMatterTksum {
        
        private string tk_idField;
        
        private string tk_lnameField;
        
        private string tk_fnameField;
        
        private string tk_levelField;
        
        private decimal tk_rateField;
        
        private decimal tk_hoursField;
        
        private decimal tk_costField;
        
         public string tk_id {
            get {
                return this.tk_idField;
            }
            set {
                this.tk_idField = value;
            }
        }
        
         public string tk_lname {
            get {
                return this.tk_lnameField;
            }
            set {
                this.tk_lnameField = value;
            }
        }
        
         public string tk_fname {
            get {
                return this.tk_fnameField;
            }
            set {
                this.tk_fnameField = value;
            }
        }
        
         public string tk_level {
            get {
                return this.tk_levelField;
            }
            set {
                this.tk_levelField = value;
            }
        }
        
         public decimal tk_rate {
            get {
                return this.tk_rateField;
            }
            set {
                this.tk_rateField = value;
            }
        }
        
         public decimal tk_hours {
            get {
                return this.tk_hoursField;
            }
            set {
                this.tk_hoursField = value;
            }
        }
        
         public decimal tk_cost {
            get {
                return this.tk_costField;
            }
            set {
                this.tk_costField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ledesxmlClientInvoiceMatterFee {
        
        private string charge_dateField;
        
        private string tk_idField;
        
        private string charge_descField;
        
        private string acca_taskField;
        
        private string acca_activityField;
        
        private string cl_code_1Field;
        
        private string cl_code_2Field;
        
        private string charge_typeField;
        
        private decimal unitsField;
        
        private decimal rateField;
        
        private decimal base_amountField;
        
        private string discount_typeField;
        
        private decimal discount_amountField;
        
        private bool discount_amountFieldSpecified;
        
        private decimal discount_percentField;
        
        private bool discount_percentFieldSpecified;
        
        private decimal total_amountField;
        
        private decimal tax_rateField;
        
        private decimal tax_on_chargeField;

         public string charge_date {
            get {
                return this.charge_dateField;
            }
            set {
                this.charge_dateField = value;
            }
        }
        
         public string tk_id {
            get {
                return this.tk_idField;
            }
            set {
                this.tk_idField = value;
            }
        }
        
         public string charge_desc {
            get {
                return this.charge_descField;
            }
            set {
                this.charge_descField = value;
            }
        }
        
         public string acca_task {
            get {
                return this.acca_taskField;
            }
            set {
                this.acca_taskField = value;
            }
        }
        
         public string acca_activity {
            get {
                return this.acca_activityField;
            }
            set {
                this.acca_activityField = value;
            }
        }
        
         public string cl_code_1 {
            get {
                return this.cl_code_1Field;
            }
            set {
                this.cl_code_1Field = value;
            }
        }
        
         public string cl_code_2 {
            get {
                return this.cl_code_2Field;
            }
            set {
                this.cl_code_2Field = value;
            }
        }
        
         public string charge_type {
            get {
                return this.charge_typeField;
            }
            set {
                this.charge_typeField = value;
            }
        }
        
         public decimal units {
            get {
                return this.unitsField;
            }
            set {
                this.unitsField = value;
            }
        }
        
         public decimal rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
         public decimal base_amount {
            get {
                return this.base_amountField;
            }
            set {
                this.base_amountField = value;
            }
        }
        
         public string discount_type {
            get {
                return this.discount_typeField;
            }
            set {
                this.discount_typeField = value;
            }
        }
        
         public decimal discount_amount {
            get {
                return this.discount_amountField;
            }
            set {
                this.discount_amountField = value;
            }
        }
        
         public decimal discount_percent {
            get {
                return this.discount_percentField;
            }
            set {
                this.discount_percentField = value;
            }
        }
        
         public decimal total_amount {
            get {
                return this.total_amountField;
            }
            set {
                this.total_amountField = value;
            }
        }
        
         public decimal tax_rate {
            get {
                return this.tax_rateField;
            }
            set {
                this.tax_rateField = value;
            }
        }
        
         public decimal tax_on_charge {
            get {
                return this.tax_on_chargeField;
            }
            set {
                this.tax_on_chargeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ledesxmlClientInvoiceMatterExpense {
        
        private string charge_dateField;
        
        private string tk_idField;
        
        private string charge_descField;
        
        private string acca_taskField;
        
        private string acca_expenseField;
        
        private string cl_code_1Field;
        
        private string cl_code_2Field;
        
        private string charge_typeField;
        
        private decimal unitsField;
        
        private decimal rateField;
        
        private decimal base_amountField;
        
        private string discount_typeField;
        
        private decimal discount_amountField;
        
        private bool discount_amountFieldSpecified;
        
        private decimal discount_percentField;
        
        private bool discount_percentFieldSpecified;
        
        private decimal total_amountField;
        
        private decimal tax_rateField;
        
        private decimal tax_on_chargeField;

         public string charge_date {
            get {
                return this.charge_dateField;
            }
            set {
                this.charge_dateField = value;
            }
        }
        
         public string tk_id {
            get {
                return this.tk_idField;
            }
            set {
                this.tk_idField = value;
            }
        }
        
         public string charge_desc {
            get {
                return this.charge_descField;
            }
            set {
                this.charge_descField = value;
            }
        }
        
         public string acca_task {
            get {
                return this.acca_taskField;
            }
            set {
                this.acca_taskField = value;
            }
        }
        
         public string acca_expense {
            get {
                return this.acca_expenseField;
            }
            set {
                this.acca_expenseField = value;
            }
        }
        
         public string cl_code_1 {
            get {
                return this.cl_code_1Field;
            }
            set {
                this.cl_code_1Field = value;
            }
        }
        
         public string cl_code_2 {
            get {
                return this.cl_code_2Field;
            }
            set {
                this.cl_code_2Field = value;
            }
        }
        
         public string charge_type {
            get {
                return this.charge_typeField;
            }
            set {
                this.charge_typeField = value;
            }
        }
        
         public decimal units {
            get {
                return this.unitsField;
            }
            set {
                this.unitsField = value;
            }
        }
        
         public decimal rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
         public decimal base_amount {
            get {
                return this.base_amountField;
            }
            set {
                this.base_amountField = value;
            }
        }
        
         public string discount_type {
            get {
                return this.discount_typeField;
            }
            set {
                this.discount_typeField = value;
            }
        }
        
         public decimal discount_amount {
            get {
                return this.discount_amountField;
            }
            set {
                this.discount_amountField = value;
            }
        }
        
         public decimal discount_percent {
            get {
                return this.discount_percentField;
            }
            set {
                this.discount_percentField = value;
            }
        }
        
         public decimal total_amount {
            get {
                return this.total_amountField;
            }
            set {
                this.total_amountField = value;
            }
        }
        
         public decimal tax_rate {
            get {
                return this.tax_rateField;
            }
            set {
                this.tax_rateField = value;
            }
        }

         public decimal tax_on_charge {
            get {
                return this.tax_on_chargeField;
            }
            set {
                this.tax_on_chargeField = value;
            }
        }
    }
}
