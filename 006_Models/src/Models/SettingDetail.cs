namespace Models
{
    /// <summary>
    /// How the job board shows one field: its label, item type, where it is shown and its styles
    /// </summary>
    public class SettingDetail
    {
        public string Label { get; set; }
        public int ItemType { get; set; }
        public bool ShowInFind { get; set; }
        public bool ShowInDetail { get; set; }
        public string LabelStyle { get; set; }
        public string ValueStyle { get; set; }

        public SettingDetail(string label, int itemType, bool showInFind, bool showInDetail, string labelStyle, string valueStyle)
        {
            Label = label;
            ItemType = itemType;
            ShowInFind = showInFind;
            ShowInDetail = showInDetail;
            LabelStyle = labelStyle;
            ValueStyle = valueStyle;
        }
    }
}
