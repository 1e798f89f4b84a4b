[System.Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute("ledesxml", IsNullable=false)]
public class ledesxmlebilling203 {
    
    private firm firmField;
    
    private tax[] taxField;
    
    /// <remarks/>
    public firm firm {
        get {
            return this.firmField;
        }
        set {
            this.firmField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax")]
    public tax[] tax {
        get {
            return this.taxField;
        }
        set {
            this.taxField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class firm {
    
    private string lf_vendor_idField;
    
    private string lf_idField;
    
    private string lf_nameField;
    
    private address_info lf_addressField;
    
    private address_info lf_remit_addressField;
    
    private contact_info lf_billing_contactField;
    
    private string source_appField;
    
    private string app_versionField;
    
    private string firm_URLField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;
    
    private client[] clientField;
    
    private tax[] taxField;

    /// <remarks/>
    public string lf_vendor_id {
        get {
            return this.lf_vendor_idField;
        }
        set {
            this.lf_vendor_idField = value;
        }
    }
    
    /// <remarks/>
    public string lf_id {
        get {
            return this.lf_idField;
        }
        set {
            this.lf_idField = value;
        }
    }
    
    /// <remarks/>
    public string lf_name {
        get {
            return this.lf_nameField;
        }
        set {
            this.lf_nameField = value;
        }
    }
    
    /// <remarks/>
    public address_info lf_address {
        get {
            return this.lf_addressField;
        }
        set {
            this.lf_addressField = value;
        }
    }
    
    /// <remarks/>
    public address_info lf_remit_address {
        get {
            return this.lf_remit_addressField;
        }
        set {
            this.lf_remit_addressField = value;
        }
    }
    
    /// <remarks/>
    public contact_info lf_billing_contact {
        get {
            return this.lf_billing_contactField;
        }
        set {
            this.lf_billing_contactField = value;
        }
    }
    
    /// <remarks/>
    public string source_app {
        get {
            return this.source_appField;
        }
        set {
            this.source_appField = value;
        }
    }
    
    /// <remarks/>
    public string app_version {
        get {
            return this.app_versionField;
        }
        set {
            this.app_versionField = value;
        }
    }
    
    /// <remarks/>
    public string firm_URL {
        get {
            return this.firm_URLField;
        }
        set {
            this.firm_URLField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("client")]
    public client[] client {
        get {
            return this.clientField;
        }
        set {
            this.clientField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax")]
    public tax[] tax {
        get {
            return this.taxField;
        }
        set {
            this.taxField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class address_info {
    
    private string address_1Field;
    
    private string address_2Field;
    
    private string address_3Field;
    
    private string cityField;
    
    private string state_provinceField;
    
    private string zip_postal_codeField;
    
    private string countryField;
    
    private string phoneField;
    
    private string faxField;
    
    private bool faxFieldSpecified;

    /// <remarks/>
    public string address_1 {
        get {
            return this.address_1Field;
        }
        set {
            this.address_1Field = value;
        }
    }
    
    /// <remarks/>
    public string address_2 {
        get {
            return this.address_2Field;
        }
        set {
            this.address_2Field = value;
        }
    }
    
    /// <remarks/>
    public string address_3 {
        get {
            return this.address_3Field;
        }
        set {
            this.address_3Field = value;
        }
    }
    
    /// <remarks/>
    public string city {
        get {
            return this.cityField;
        }
        set {
            this.cityField = value;
        }
    }
    
    /// <remarks/>
    public string state_province {
        get {
            return this.state_provinceField;
        }
        set {
            this.state_provinceField = value;
        }
    }
    
    /// <remarks/>
    public string zip_postal_code {
        get {
            return this.zip_postal_codeField;
        }
        set {
            this.zip_postal_codeField = value;
        }
    }
    
    /// <remarks/>
    public string country {
        get {
            return this.countryField;
        }
        set {
            this.countryField = value;
        }
    }
    
    /// <remarks/>
    public string phone {
        get {
            return this.phoneField;
        }
        set {
            this.phoneField = value;
        }
    }
    
    /// <remarks/>
    public string fax {
        get {
            return this.faxField;
        }
        set {
            this.faxField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool faxSpecified {
        get {
            return this.faxFieldSpecified;
        }
        set {
            this.faxFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tax_item_expense {
    
    private string tx_idField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public string tx_id {
        get {
            return this.tx_idField;
        }
        set {
            this.tx_idField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class expense_item_disc_cred {
    
    private disc_cred_exp disc_credField;
    
    private string disc_cred_noteField;
    
    private disc_cred_type disc_cred_typeField;
    
    private decimal disc_cred_percentField;
    
    private bool disc_cred_percentFieldSpecified;
    
    private decimal disc_cred_amountField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public disc_cred_exp disc_cred {
        get {
            return this.disc_credField;
        }
        set {
            this.disc_credField = value;
        }
    }
    
    /// <remarks/>
    public string disc_cred_note {
        get {
            return this.disc_cred_noteField;
        }
        set {
            this.disc_cred_noteField = value;
        }
    }
    
    /// <remarks/>
    public disc_cred_type disc_cred_type {
        get {
            return this.disc_cred_typeField;
        }
        set {
            this.disc_cred_typeField = value;
        }
    }
    
    /// <remarks/>
    public decimal disc_cred_percent {
        get {
            return this.disc_cred_percentField;
        }
        set {
            this.disc_cred_percentField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool disc_cred_percentSpecified {
        get {
            return this.disc_cred_percentFieldSpecified;
        }
        set {
            this.disc_cred_percentFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public decimal disc_cred_amount {
        get {
            return this.disc_cred_amountField;
        }
        set {
            this.disc_cred_amountField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class expense {
    
    private string charge_dateField;
    
    private bool charge_dateFieldSpecified;
    
    private string tk_idField;
    
    private tk_level tk_levelField;
    
    private bool tk_levelFieldSpecified;
    
    private string work_locationField;
    
    private string charge_descField;
    
    private string task_codeField;
    
    private string expense_codeField;
    
    private charge_type charge_typeField;
    
    private decimal unitsField;
    
    private decimal rateField;
    
    private decimal base_amountField;
    
    private decimal item_disc_cred_amountField;
    
    private decimal total_amountField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;
    
    private expense_item_disc_cred[] expense_item_disc_credField;
    
    private tax_item_expense[] tax_item_expenseField;

    /// <remarks/>
    public string charge_date {
        get {
            return this.charge_dateField;
        }
        set {
            this.charge_dateField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool charge_dateSpecified {
        get {
            return this.charge_dateFieldSpecified;
        }
        set {
            this.charge_dateFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string tk_id {
        get {
            return this.tk_idField;
        }
        set {
            this.tk_idField = value;
        }
    }
    
    /// <remarks/>
    public tk_level tk_level {
        get {
            return this.tk_levelField;
        }
        set {
            this.tk_levelField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool tk_levelSpecified {
        get {
            return this.tk_levelFieldSpecified;
        }
        set {
            this.tk_levelFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string work_location {
        get {
            return this.work_locationField;
        }
        set {
            this.work_locationField = value;
        }
    }
    
    /// <remarks/>
    public string charge_desc {
        get {
            return this.charge_descField;
        }
        set {
            this.charge_descField = value;
        }
    }
    
    /// <remarks/>
    public string task_code {
        get {
            return this.task_codeField;
        }
        set {
            this.task_codeField = value;
        }
    }
    
    /// <remarks/>
    public string expense_code {
        get {
            return this.expense_codeField;
        }
        set {
            this.expense_codeField = value;
        }
    }
    
    /// <remarks/>
    public charge_type charge_type {
        get {
            return this.charge_typeField;
        }
        set {
            this.charge_typeField = value;
        }
    }
    
    /// <remarks/>
    public decimal units {
        get {
            return this.unitsField;
        }
        set {
            this.unitsField = value;
        }
    }
    
    /// <remarks/>
    public decimal rate {
        get {
            return this.rateField;
        }
        set {
            this.rateField = value;
        }
    }
    
    /// <remarks/>
    public decimal base_amount {
        get {
            return this.base_amountField;
        }
        set {
            this.base_amountField = value;
        }
    }
    
    /// <remarks/>
    public decimal item_disc_cred_amount {
        get {
            return this.item_disc_cred_amountField;
        }
        set {
            this.item_disc_cred_amountField = value;
        }
    }
    
    /// <remarks/>
    public decimal total_amount {
        get {
            return this.total_amountField;
        }
        set {
            this.total_amountField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("expense_item_disc_cred")]
    public expense_item_disc_cred[] expense_item_disc_cred {
        get {
            return this.expense_item_disc_credField;
        }
        set {
            this.expense_item_disc_credField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax_item_expense")]
    public tax_item_expense[] tax_item_expense {
        get {
            return this.tax_item_expenseField;
        }
        set {
            this.tax_item_expenseField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class extend_header {
    
    private string vendorField;
    
    private string appField;
    
    private string sequenceField;
    
    private System.DateTime dateField;
    
    private bool dateFieldSpecified;
    
    private extend_data[] extend_dataField;

    /// <remarks/>
    public string vendor {
        get {
            return this.vendorField;
        }
        set {
            this.vendorField = value;
        }
    }
    
    /// <remarks/>
    public string app {
        get {
            return this.appField;
        }
        set {
            this.appField = value;
        }
    }
    
    /// <remarks/>
    public string sequence {
        get {
            return this.sequenceField;
        }
        set {
            this.sequenceField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime date {
        get {
            return this.dateField;
        }
        set {
            this.dateField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool dateSpecified {
        get {
            return this.dateFieldSpecified;
        }
        set {
            this.dateFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("extend_data")]
    public extend_data[] extend_data {
        get {
            return this.extend_dataField;
        }
        set {
            this.extend_dataField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class extend_data {
    
    private string ext_nameField;
    
    private string[] ext_valueField;

    /// <remarks/>
    public string ext_name {
        get {
            return this.ext_nameField;
        }
        set {
            this.ext_nameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ext_value")]
    public string[] ext_value {
        get {
            return this.ext_valueField;
        }
        set {
            this.ext_valueField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tax_item_fee {
    
    private string tx_idField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public string tx_id {
        get {
            return this.tx_idField;
        }
        set {
            this.tx_idField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class fee_item_disc_cred {
    
    private disc_cred_fee disc_credField;
    
    private string disc_cred_noteField;
    
    private disc_cred_type disc_cred_typeField;
    
    private decimal discount_percentField;
    
    private bool discount_percentFieldSpecified;
    
    private decimal disc_cred_amountField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public disc_cred_fee disc_cred {
        get {
            return this.disc_credField;
        }
        set {
            this.disc_credField = value;
        }
    }
    
    /// <remarks/>
    public string disc_cred_note {
        get {
            return this.disc_cred_noteField;
        }
        set {
            this.disc_cred_noteField = value;
        }
    }
    
    /// <remarks/>
    public disc_cred_type disc_cred_type {
        get {
            return this.disc_cred_typeField;
        }
        set {
            this.disc_cred_typeField = value;
        }
    }
    
    /// <remarks/>
    public decimal discount_percent {
        get {
            return this.discount_percentField;
        }
        set {
            this.discount_percentField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool discount_percentSpecified {
        get {
            return this.discount_percentFieldSpecified;
        }
        set {
            this.discount_percentFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public decimal disc_cred_amount {
        get {
            return this.disc_cred_amountField;
        }
        set {
            this.disc_cred_amountField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class fee {
    
    private string charge_dateField;
    
    private string tk_idField;
    
    private tk_level tk_levelField;
    
    private string fee_work_locationField;
    
    private string charge_descField;
    
    private string task_codeField;
    
    private string task_activityField;
    
    private charge_type charge_typeField;
    
    private decimal unitsField;
    
    private decimal rateField;
    
    private decimal base_amountField;
    
    private decimal item_disc_cred_amountField;
    
    private decimal total_amountField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;
    
    private fee_item_disc_cred[] fee_item_disc_credField;
    
    private tax_item_fee[] tax_item_feeField;

    /// <remarks/>
    public string charge_date {
        get {
            return this.charge_dateField;
        }
        set {
            this.charge_dateField = value;
        }
    }
    
    /// <remarks/>
    public string tk_id {
        get {
            return this.tk_idField;
        }
        set {
            this.tk_idField = value;
        }
    }
    
    /// <remarks/>
    public tk_level tk_level {
        get {
            return this.tk_levelField;
        }
        set {
            this.tk_levelField = value;
        }
    }
    
    /// <remarks/>
    public string fee_work_location {
        get {
            return this.fee_work_locationField;
        }
        set {
            this.fee_work_locationField = value;
        }
    }
    
    /// <remarks/>
    public string charge_desc {
        get {
            return this.charge_descField;
        }
        set {
            this.charge_descField = value;
        }
    }
    
    /// <remarks/>
    public string task_code {
        get {
            return this.task_codeField;
        }
        set {
            this.task_codeField = value;
        }
    }
    
    /// <remarks/>
    public string task_activity {
        get {
            return this.task_activityField;
        }
        set {
            this.task_activityField = value;
        }
    }
    
    /// <remarks/>
    public charge_type charge_type {
        get {
            return this.charge_typeField;
        }
        set {
            this.charge_typeField = value;
        }
    }
    
    /// <remarks/>
    public decimal units {
        get {
            return this.unitsField;
        }
        set {
            this.unitsField = value;
        }
    }
    
    /// <remarks/>
    public decimal rate {
        get {
            return this.rateField;
        }
        set {
            this.rateField = value;
        }
    }
    
    /// <remarks/>
    public decimal base_amount {
        get {
            return this.base_amountField;
        }
        set {
            this.base_amountField = value;
        }
    }
    
    /// <remarks/>
    public decimal item_disc_cred_amount {
        get {
            return this.item_disc_cred_amountField;
        }
        set {
            this.item_disc_cred_amountField = value;
        }
    }
    
    /// <remarks/>
    public decimal total_amount {
        get {
            return this.total_amountField;
        }
        set {
            this.total_amountField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("fee_item_disc_cred")]
    public fee_item_disc_cred[] fee_item_disc_cred {
        get {
            return this.fee_item_disc_credField;
        }
        set {
            this.fee_item_disc_credField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax_item_fee")]
    public tax_item_fee[] tax_item_fee {
        get {
            return this.tax_item_feeField;
        }
        set {
            this.tax_item_feeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tksum {
    
    private string tk_idField;
    
    private string tk_lnameField;
    
    private string tk_fnameField;
    
    private tk_level tk_levelField;
    
    private decimal tk_rateField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;

    /// <remarks/>
    public string tk_id {
        get {
            return this.tk_idField;
        }
        set {
            this.tk_idField = value;
        }
    }
    
    /// <remarks/>
    public string tk_lname {
        get {
            return this.tk_lnameField;
        }
        set {
            this.tk_lnameField = value;
        }
    }
    
    /// <remarks/>
    public string tk_fname {
        get {
            return this.tk_fnameField;
        }
        set {
            this.tk_fnameField = value;
        }
    }
    
    /// <remarks/>
    public tk_level tk_level {
        get {
            return this.tk_levelField;
        }
        set {
            this.tk_levelField = value;
        }
    }
    
    /// <remarks/>
    public decimal tk_rate {
        get {
            return this.tk_rateField;
        }
        set {
            this.tk_rateField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tax_matter_disc_cred {
    
    private string tx_idField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public string tx_id {
        get {
            return this.tx_idField;
        }
        set {
            this.tx_idField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class matter_disc_cred {
    
    private disc_cred_matter disc_credField;
    
    private string disc_cred_noteField;
    
    private disc_cred_type disc_cred_typeField;
    
    private disc_cred_category disc_cred_categoryField;
    
    private decimal discount_percentField;
    
    private bool discount_percentFieldSpecified;
    
    private decimal disc_cred_amountField;
    
    private bool disc_cred_amountFieldSpecified;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;
    
    private tax_matter_disc_cred[] tax_matter_disc_credField;

    /// <remarks/>
    public disc_cred_matter disc_cred {
        get {
            return this.disc_credField;
        }
        set {
            this.disc_credField = value;
        }
    }
    
    /// <remarks/>
    public string disc_cred_note {
        get {
            return this.disc_cred_noteField;
        }
        set {
            this.disc_cred_noteField = value;
        }
    }
    
    /// <remarks/>
    public disc_cred_type disc_cred_type {
        get {
            return this.disc_cred_typeField;
        }
        set {
            this.disc_cred_typeField = value;
        }
    }
    
    /// <remarks/>
    public disc_cred_category disc_cred_category {
        get {
            return this.disc_cred_categoryField;
        }
        set {
            this.disc_cred_categoryField = value;
        }
    }
    
    /// <remarks/>
    public decimal discount_percent {
        get {
            return this.discount_percentField;
        }
        set {
            this.discount_percentField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool discount_percentSpecified {
        get {
            return this.discount_percentFieldSpecified;
        }
        set {
            this.discount_percentFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public decimal disc_cred_amount {
        get {
            return this.disc_cred_amountField;
        }
        set {
            this.disc_cred_amountField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool disc_cred_amountSpecified {
        get {
            return this.disc_cred_amountFieldSpecified;
        }
        set {
            this.disc_cred_amountFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax_matter_disc_cred")]
    public tax_matter_disc_cred[] tax_matter_disc_cred {
        get {
            return this.tax_matter_disc_credField;
        }
        set {
            this.tax_matter_disc_credField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tax_summary {
    
    private string tx_idField;
    
    private decimal tax_total_detail_feesField;
    
    private decimal total_tax_on_feesField;
    
    private decimal tax_total_detail_expenseField;
    
    private decimal total_tax_on_expenseField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;

    /// <remarks/>
    public string tx_id {
        get {
            return this.tx_idField;
        }
        set {
            this.tx_idField = value;
        }
    }
    
    /// <remarks/>
    public decimal tax_total_detail_fees {
        get {
            return this.tax_total_detail_feesField;
        }
        set {
            this.tax_total_detail_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal total_tax_on_fees {
        get {
            return this.total_tax_on_feesField;
        }
        set {
            this.total_tax_on_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal tax_total_detail_expense {
        get {
            return this.tax_total_detail_expenseField;
        }
        set {
            this.tax_total_detail_expenseField = value;
        }
    }
    
    /// <remarks/>
    public decimal total_tax_on_expense {
        get {
            return this.total_tax_on_expenseField;
        }
        set {
            this.total_tax_on_expenseField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class matter {
    
    private string cl_matter_idField;
    
    private string lf_matter_idField;
    
    private string matter_nameField;
    
    private string matter_descField;
    
    private contact_info lf_managing_contactField;
    
    private contact_info lf_contactField;
    
    private contact_info cl_contactField;
    
    private matter_billing_type matter_billing_typeField;
    
    private bool matter_billing_typeFieldSpecified;
    
    private matter_final_bill matter_final_billField;
    
    private decimal matter_total_detail_feesField;
    
    private decimal matter_total_detail_expField;
    
    private decimal matter_disc_credit_feesField;
    
    private decimal matter_disc_credit_expField;
    
    private decimal matter_disc_cred_totalField;
    
    private decimal matter_perc_shar_feesField;
    
    private decimal matter_perc_shar_expField;
    
    private decimal matter_tax_on_feesField;
    
    private decimal matter_tax_on_expField;
    
    private decimal matter_net_feesField;
    
    private decimal matter_net_expField;
    
    private decimal matter_total_dueField;
    
    private int file_item_nbrField;
    
    private extend_header extend_headerField;
    
    private matter_disc_cred[] matter_disc_credField;
    
    private tax_summary[] tax_summaryField;
    
    private tksum[] tksumField;
    
    private fee[] feeField;
    
    private expense[] expenseField;

    /// <remarks/>
    public string cl_matter_id {
        get {
            return this.cl_matter_idField;
        }
        set {
            this.cl_matter_idField = value;
        }
    }
    
    /// <remarks/>
    public string lf_matter_id {
        get {
            return this.lf_matter_idField;
        }
        set {
            this.lf_matter_idField = value;
        }
    }
    
    /// <remarks/>
    public string matter_name {
        get {
            return this.matter_nameField;
        }
        set {
            this.matter_nameField = value;
        }
    }
    
    /// <remarks/>
    public string matter_desc {
        get {
            return this.matter_descField;
        }
        set {
            this.matter_descField = value;
        }
    }
    
    /// <remarks/>
    public contact_info lf_managing_contact {
        get {
            return this.lf_managing_contactField;
        }
        set {
            this.lf_managing_contactField = value;
        }
    }
    
    /// <remarks/>
    public contact_info lf_contact {
        get {
            return this.lf_contactField;
        }
        set {
            this.lf_contactField = value;
        }
    }
    
    /// <remarks/>
    public contact_info cl_contact {
        get {
            return this.cl_contactField;
        }
        set {
            this.cl_contactField = value;
        }
    }
    
    /// <remarks/>
    public matter_billing_type matter_billing_type {
        get {
            return this.matter_billing_typeField;
        }
        set {
            this.matter_billing_typeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool matter_billing_typeSpecified {
        get {
            return this.matter_billing_typeFieldSpecified;
        }
        set {
            this.matter_billing_typeFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public matter_final_bill matter_final_bill {
        get {
            return this.matter_final_billField;
        }
        set {
            this.matter_final_billField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_total_detail_fees {
        get {
            return this.matter_total_detail_feesField;
        }
        set {
            this.matter_total_detail_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_total_detail_exp {
        get {
            return this.matter_total_detail_expField;
        }
        set {
            this.matter_total_detail_expField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_disc_credit_fees {
        get {
            return this.matter_disc_credit_feesField;
        }
        set {
            this.matter_disc_credit_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_disc_credit_exp {
        get {
            return this.matter_disc_credit_expField;
        }
        set {
            this.matter_disc_credit_expField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_disc_cred_total {
        get {
            return this.matter_disc_cred_totalField;
        }
        set {
            this.matter_disc_cred_totalField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_perc_shar_fees {
        get {
            return this.matter_perc_shar_feesField;
        }
        set {
            this.matter_perc_shar_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_perc_shar_exp {
        get {
            return this.matter_perc_shar_expField;
        }
        set {
            this.matter_perc_shar_expField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_tax_on_fees {
        get {
            return this.matter_tax_on_feesField;
        }
        set {
            this.matter_tax_on_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_tax_on_exp {
        get {
            return this.matter_tax_on_expField;
        }
        set {
            this.matter_tax_on_expField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_net_fees {
        get {
            return this.matter_net_feesField;
        }
        set {
            this.matter_net_feesField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_net_exp {
        get {
            return this.matter_net_expField;
        }
        set {
            this.matter_net_expField = value;
        }
    }
    
    /// <remarks/>
    public decimal matter_total_due {
        get {
            return this.matter_total_dueField;
        }
        set {
            this.matter_total_dueField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    public extend_header extend_header {
        get {
            return this.extend_headerField;
        }
        set {
            this.extend_headerField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("matter_disc_cred")]
    public matter_disc_cred[] matter_disc_cred {
        get {
            return this.matter_disc_credField;
        }
        set {
            this.matter_disc_credField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tax_summary")]
    public tax_summary[] tax_summary {
        get {
            return this.tax_summaryField;
        }
        set {
            this.tax_summaryField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("tksum")]
    public tksum[] tksum {
        get {
            return this.tksumField;
        }
        set {
            this.tksumField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("fee")]
    public fee[] fee {
        get {
            return this.feeField;
        }
        set {
            this.feeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("expense")]
    public expense[] expense {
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
[System.Xml.Serialization.XmlTypeAttribute()]
public class contact_info {
    
    private string contact_lnameField;
    
    private string contact_fnameField;
    
    private string contact_idField;
    
    private string contact_phoneField;
    
    private string contact_faxField;
    
    private string contact_emailField;

    /// <remarks/>
    public string contact_lname {
        get {
            return this.contact_lnameField;
        }
        set {
            this.contact_lnameField = value;
        }
    }
    
    /// <remarks/>
    public string contact_fname {
        get {
            return this.contact_fnameField;
        }
        set {
            this.contact_fnameField = value;
        }
    }
    
    /// <remarks/>
    public string contact_id {
        get {
            return this.contact_idField;
        }
        set {
            this.contact_idField = value;
        }
    }
    
    /// <remarks/>
    public string contact_phone {
        get {
            return this.contact_phoneField;
        }
        set {
            this.contact_phoneField = value;
        }
    }
    
    /// <remarks/>
    public string contact_fax {
        get {
            return this.contact_faxField;
        }
        set {
            this.contact_faxField = value;
        }
    }
    
    /// <remarks/>
    public string contact_email {
        get {
            return this.contact_emailField;
        }
        set {
            this.contact_emailField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class client {
    
    private string cl_idField;
    
    private string cl_lf_idField;
    
    private string cl_nameField;
    
    private address_info cl_addressField;
    
    private contact_info client_contactField;
    
    private string cl_tax_idField;
    
    private int file_item_nbrField;
    
    private invoice[] invoiceField;

    /// <remarks/>
    public string cl_id {
        get {
            return this.cl_idField;
        }
        set {
            this.cl_idField = value;
        }
    }
    
    /// <remarks/>
    public string cl_lf_id {
        get {
            return this.cl_lf_idField;
        }
        set {
            this.cl_lf_idField = value;
        }
    }
    
    /// <remarks/>
    public string cl_name {
        get {
            return this.cl_nameField;
        }
        set {
            this.cl_nameField = value;
        }
    }
    
    /// <remarks/>
    public address_info cl_address {
        get {
            return this.cl_addressField;
        }
        set {
            this.cl_addressField = value;
        }
    }
    
    /// <remarks/>
    public contact_info client_contact {
        get {
            return this.client_contactField;
        }
        set {
            this.client_contactField = value;
        }
    }
    
    /// <remarks/>
    public string cl_tax_id {
        get {
            return this.cl_tax_idField;
        }
        set {
            this.cl_tax_idField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("invoice")]
    public invoice[] invoice {
        get {
            return this.invoiceField;
        }
        set {
            this.invoiceField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class invoice {
    
    private string inv_idField;
    
    private string inv_dateField;
    
    private string inv_due_dateField;
    
    private bool inv_due_dateFieldSpecified;
    
    private string inv_currencyField;
    
    private string inv_descField;
    
    private string inv_start_dateField;
    
    private string inv_end_dateField;
    
    private decimal inv_total_taxField;
    
    private decimal inv_total_net_dueField;
    
    private int file_item_nbrField;
    
    private matter[] matterField;

    /// <remarks/>
    public string inv_id {
        get {
            return this.inv_idField;
        }
        set {
            this.inv_idField = value;
        }
    }
    
    /// <remarks/>
    public string inv_date {
        get {
            return this.inv_dateField;
        }
        set {
            this.inv_dateField = value;
        }
    }
    
    /// <remarks/>
    public string inv_due_date {
        get {
            return this.inv_due_dateField;
        }
        set {
            this.inv_due_dateField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool inv_due_dateSpecified {
        get {
            return this.inv_due_dateFieldSpecified;
        }
        set {
            this.inv_due_dateFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string inv_currency {
        get {
            return this.inv_currencyField;
        }
        set {
            this.inv_currencyField = value;
        }
    }
    
    /// <remarks/>
    public string inv_desc {
        get {
            return this.inv_descField;
        }
        set {
            this.inv_descField = value;
        }
    }
    
    /// <remarks/>
    public string inv_start_date {
        get {
            return this.inv_start_dateField;
        }
        set {
            this.inv_start_dateField = value;
        }
    }
    
    /// <remarks/>
    public string inv_end_date {
        get {
            return this.inv_end_dateField;
        }
        set {
            this.inv_end_dateField = value;
        }
    }
    
    /// <remarks/>
    public decimal inv_total_tax {
        get {
            return this.inv_total_taxField;
        }
        set {
            this.inv_total_taxField = value;
        }
    }
    
    /// <remarks/>
    public decimal inv_total_net_due {
        get {
            return this.inv_total_net_dueField;
        }
        set {
            this.inv_total_net_dueField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("matter")]
    public matter[] matter {
        get {
            return this.matterField;
        }
        set {
            this.matterField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute()]
public class tax {
    
    private string tx_idField;
    
    private string tax_id_numberField;
    
    private string tax_typeField;
    
    private decimal tax_rate_percentField;
    
    private bool tax_rate_percentFieldSpecified;
    
    private string taxing_jurisdictionField;
    
    private int file_item_nbrField;

    /// <remarks/>
    public string tx_id {
        get {
            return this.tx_idField;
        }
        set {
            this.tx_idField = value;
        }
    }
    
    /// <remarks/>
    public string tax_id_number {
        get {
            return this.tax_id_numberField;
        }
        set {
            this.tax_id_numberField = value;
        }
    }
    
    /// <remarks/>
    public string tax_type {
        get {
            return this.tax_typeField;
        }
        set {
            this.tax_typeField = value;
        }
    }
    
    /// <remarks/>
    public decimal tax_rate_percent {
        get {
            return this.tax_rate_percentField;
        }
        set {
            this.tax_rate_percentField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool tax_rate_percentSpecified {
        get {
            return this.tax_rate_percentFieldSpecified;
        }
        set {
            this.tax_rate_percentFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string taxing_jurisdiction {
        get {
            return this.taxing_jurisdictionField;
        }
        set {
            this.taxing_jurisdictionField = value;
        }
    }
    
    /// <remarks/>
    public int file_item_nbr {
        get {
            return this.file_item_nbrField;
        }
        set {
            this.file_item_nbrField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum tk_level {
    
    /// <remarks/>
    Partner,
    
    /// <remarks/>
    Associate,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Of Counsel")]
    Of_Counsel,
    
    /// <remarks/>
    Paralegal,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Legal Assistant")]
    Legal_Assistant,
    
    /// <remarks/>
    Secretary,
    
    /// <remarks/>
    Clerk,
    
    /// <remarks/>
    Librarian,
    
    /// <remarks/>
    Other,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Non-Lawyer")]
    Non_Lawyer,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum charge_type {
    
    /// <remarks/>
    U,
    
    /// <remarks/>
    F,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum disc_cred_type {
    
    /// <remarks/>
    P,
    
    /// <remarks/>
    F,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum disc_cred_category {
    
    /// <remarks/>
    applies_fees,
    
    /// <remarks/>
    applies_exp,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum disc_cred_exp {
    
    /// <remarks/>
    D,
    
    /// <remarks/>
    C,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum disc_cred_fee {
    
    /// <remarks/>
    D,
    
    /// <remarks/>
    C,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum disc_cred_matter {
    
    /// <remarks/>
    D,
    
    /// <remarks/>
    C,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum matter_billing_type {
    
    /// <remarks/>
    TM,
    
    /// <remarks/>
    FF,
    
    /// <remarks/>
    CT,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute()]
public enum matter_final_bill {
    
    /// <remarks/>
    Y,
    
    /// <remarks/>
    N,
}
