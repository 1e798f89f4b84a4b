using System;
using System.Xml.Serialization;

namespace MesaUtilities
{
    #region LEDES XML
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxml
    {

        private ledesxmlFirm firmField;

        private ledesxmlClient[] clientField;

        public ledesxmlFirm firm
        {
            get => this.firmField;
            set => this.firmField = value;
        }

        [System.Xml.Serialization.XmlElementAttribute("client")]
        public ledesxmlClient[] client
        {
            get => this.clientField;
            set => this.clientField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirm
    {

        private string lf_tax_idField;

        private string lf_idField;

        private string lf_nameField;

        private ledesxmlFirmLf_address lf_addressField;

        private ledesxmlFirmLf_remit_address lf_remit_addressField;

        private string lf_billing_contact_lnameField;

        private string lf_billing_contact_fnameField;

        private string lf_billing_contact_idField;

        private string lf_billing_contact_phoneField;

        private string lf_billing_contact_faxField;

        private string lf_billing_contact_emailField;

        private string source_appField;

        private string app_versionField;

        private ledesxmlFirmExtend_header extend_headerField;

        public string lf_tax_id
        {
            get => this.lf_tax_idField;
            set => this.lf_tax_idField = value;
        }

        public string lf_id
        {
            get => this.lf_idField;
            set => this.lf_idField = value;
        }

        public string lf_name
        {
            get => this.lf_nameField;
            set => this.lf_nameField = value;
        }

        public ledesxmlFirmLf_address lf_address
        {
            get => this.lf_addressField;
            set => this.lf_addressField = value;
        }

        public ledesxmlFirmLf_remit_address lf_remit_address
        {
            get => this.lf_remit_addressField;
            set => this.lf_remit_addressField = value;
        }

        public string lf_billing_contact_lname
        {
            get => this.lf_billing_contact_lnameField;
            set => this.lf_billing_contact_lnameField = value;
        }

        public string lf_billing_contact_fname
        {
            get => this.lf_billing_contact_fnameField;
            set => this.lf_billing_contact_fnameField = value;
        }

        public string lf_billing_contact_id
        {
            get => this.lf_billing_contact_idField;
            set => this.lf_billing_contact_idField = value;
        }

        public string lf_billing_contact_phone
        {
            get => this.lf_billing_contact_phoneField;
            set => this.lf_billing_contact_phoneField = value;
        }

        public string lf_billing_contact_fax
        {
            get => this.lf_billing_contact_faxField;
            set => this.lf_billing_contact_faxField = value;
        }

        public string lf_billing_contact_email
        {
            get => this.lf_billing_contact_emailField;
            set => this.lf_billing_contact_emailField = value;
        }

        public string source_app
        {
            get => this.source_appField;
            set => this.source_appField = value;
        }

        public string app_version
        {
            get => this.app_versionField;
            set => this.app_versionField = value;
        }

        public ledesxmlFirmExtend_header extend_header
        {
            get => this.extend_headerField;
            set => this.extend_headerField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmLf_address
    {

        private ledesxmlFirmLf_addressAddress_info address_infoField;

        public ledesxmlFirmLf_addressAddress_info address_info
        {
            get => this.address_infoField;
            set => this.address_infoField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmLf_addressAddress_info
    {

        private string address_1Field;

        private string address_2Field;

        private string cityField;

        private string state_provinceField;

        private string zip_postal_codeField;

        private string phoneField;

        private string faxField;

        public string address_1
        {
            get => this.address_1Field;
            set => this.address_1Field = value;
        }

        public string address_2
        {
            get => this.address_2Field;
            set => this.address_2Field = value;
        }

        public string city
        {
            get => this.cityField;
            set => this.cityField = value;
        }

        public string state_province
        {
            get => this.state_provinceField;
            set => this.state_provinceField = value;
        }

        public string zip_postal_code
        {
            get => this.zip_postal_codeField;
            set => this.zip_postal_codeField = value;
        }

        public string phone
        {
            get => this.phoneField;
            set => this.phoneField = value;
        }

        public string fax
        {
            get => this.faxField;
            set => this.faxField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmLf_remit_address
    {

        private ledesxmlFirmLf_remit_addressAddress_info address_infoField;

        public ledesxmlFirmLf_remit_addressAddress_info address_info
        {
            get => this.address_infoField;
            set => this.address_infoField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmLf_remit_addressAddress_info
    {

        private string address_1Field;

        private string address_2Field;

        private string cityField;

        private string state_provinceField;

        private string zip_postal_codeField;

        private string phoneField;

        private string faxField;

        public string address_1
        {
            get => this.address_1Field;
            set => this.address_1Field = value;
        }

        public string address_2
        {
            get => this.address_2Field;
            set => this.address_2Field = value;
        }

        public string city
        {
            get => this.cityField;
            set => this.cityField = value;
        }

        public string state_province
        {
            get => this.state_provinceField;
            set => this.state_provinceField = value;
        }

        public string zip_postal_code
        {
            get => this.zip_postal_codeField;
            set => this.zip_postal_codeField = value;
        }

        public string phone
        {
            get => this.phoneField;
            set => this.phoneField = value;
        }

        public string fax
        {
            get => this.faxField;
            set => this.faxField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmExtend_header
    {

        private ledesxmlFirmExtend_headerExtend_data extend_dataField;

        private string vendorField;

        private string appField;

        private byte sequenceField;

        private uint dateField;

        public ledesxmlFirmExtend_headerExtend_data extend_data
        {
            get => this.extend_dataField;
            set => this.extend_dataField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string vendor
        {
            get => this.vendorField;
            set => this.vendorField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string app
        {
            get => this.appField;
            set => this.appField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte sequence
        {
            get => this.sequenceField;
            set => this.sequenceField = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint date
        {
            get => this.dateField;
            set => this.dateField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlFirmExtend_headerExtend_data
    {

        private string ext_nameField;

        private byte ext_valueField;

        public string ext_name
        {
            get => this.ext_nameField;
            set => this.ext_nameField = value;
        }

        public byte ext_value
        {
            get => this.ext_valueField;
            set => this.ext_valueField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlClient
    {

        private string cl_idField;

        private string cl_lf_idField;

        private string cl_nameField;

        private ledesxmlClientCl_address cl_addressField;

        private string cl_emailField;

        private string cl_contact_lnameField;

        private string cl_contact_fnameField;

        private string cl_tax_idField;

        private ledesxmlClientInvoice invoiceField;

        public string cl_id
        {
            get => this.cl_idField;
            set => this.cl_idField = value;
        }

        public string cl_lf_id
        {
            get => this.cl_lf_idField;
            set => this.cl_lf_idField = value;
        }

        public string cl_name
        {
            get => this.cl_nameField;
            set => this.cl_nameField = value;
        }

        public ledesxmlClientCl_address cl_address
        {
            get => this.cl_addressField;
            set => this.cl_addressField = value;
        }

        public string cl_email
        {
            get => this.cl_emailField;
            set => this.cl_emailField = value;
        }

        public string cl_contact_lname
        {
            get => this.cl_contact_lnameField;
            set => this.cl_contact_lnameField = value;
        }

        public string cl_contact_fname
        {
            get => this.cl_contact_fnameField;
            set => this.cl_contact_fnameField = value;
        }

        public string cl_tax_id
        {
            get => this.cl_tax_idField;
            set => this.cl_tax_idField = value;
        }

        public ledesxmlClientInvoice invoice
        {
            get => this.invoiceField;
            set => this.invoiceField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlClientCl_address
    {

        private ledesxmlClientCl_addressAddress_info address_infoField;

        public ledesxmlClientCl_addressAddress_info address_info
        {
            get => this.address_infoField;
            set => this.address_infoField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlClientCl_addressAddress_info
    {
        private string address_1Field;

        private string address_2Field;

        private string cityField;

        private string state_provinceField;

        private string zip_postal_codeField;

        private string phoneField;

        private string faxField;

        public string address_1
        {
            get => this.address_1Field;
            set => this.address_1Field = value;
        }

        public string address_2
        {
            get => this.address_2Field;
            set => this.address_2Field = value;
        }

        public string city
        {
            get => this.cityField;
            set => this.cityField = value;
        }

        public string state_province
        {
            get => this.state_provinceField;
            set => this.state_provinceField = value;
        }

        public string zip_postal_code
        {
            get => this.zip_postal_codeField;
            set => this.zip_postal_codeField = value;
        }

        public string phone
        {
            get => this.phoneField;
            set => this.phoneField = value;
        }

        public string fax
        {
            get => this.faxField;
            set => this.faxField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ledesxmlClientInvoice
    {

        private string inv_idField;

        private string inv_dateField;

        private string inv_due_dateField;

        private string inv_currencyField;

        private string inv_start_dateField;

        private string inv_end_dateField;

        private string inv_descField;

        private string inv_payment_termsField;

        private decimal inv_generic_discountField;

        private bool inv_generic_discountFieldSpecified;

        private decimal inv_total_net_dueField;

        private ledesxmlClientInvoiceMatter matterField;

        public string inv_id
        {
            get => this.inv_idField;
            set => this.inv_idField = value;
        }

        public string inv_date
        {
            get => this.inv_dateField;
            set => this.inv_dateField = value;
        }

        public string inv_due_date
        {
            get => this.inv_due_dateField;
            set => this.inv_due_dateField = value;
        }

        public string inv_currency
        {
            get => this.inv_currencyField;
            set => this.inv_currencyField = value;
        }

        public string inv_start_date
        {
            get => this.inv_start_dateField;
            set => this.inv_start_dateField = value;
        }

        public string inv_end_date
        {
            get => this.inv_end_dateField;
            set => this.inv_end_dateField = value;
        }

        public string inv_desc
        {
            get => this.inv_descField;
            set => this.inv_descField = value;
        }

        public string inv_payment_terms
        {
            get => this.inv_payment_termsField;
            set => this.inv_payment_termsField = value;
        }

        public decimal inv_generic_discount
        {
            get => this.inv_generic_discountField;
            set => this.inv_generic_discountField = value;
        }

        public decimal inv_total_net_due
        {
            get => this.inv_total_net_dueField;
            set => this.inv_total_net_dueField = value;
        }

        public ledesxmlClientInvoiceMatter matter
        {
            get => this.matterField;
            set => this.matterField = value;
        } 
    }


    #endregion LEDES XML
}
