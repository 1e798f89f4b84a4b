namespace MesaUtilities
{
    /// <summary>
    /// One stored override of an e-billing layout key (a row of EBillSetting.Settings):
    /// where the key's value comes from (a text, a CB server setting or a field of the invoice or of its line items)
    /// and the longest value the receiving system accepts
    /// </summary>
    public class EbillSettingsValue
    {
        public string Key { get; set; }
        public string TextValue { get; set; }
        public string TorlaroSettingKey { get; set; }
        /// <summary>The object type the field belongs to: the invoice (30) or its billing entries (32)</summary>
        public int ObjectType { get; set; }
        public string FieldId { get; set; }
        public int? MaxLength { get; set; }
    }
}
