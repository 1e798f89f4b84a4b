using System;
using System.Runtime.Serialization;

namespace Mesa
{
    /// <summary>
    /// Charting
    /// </summary>
    [DataContract(Namespace = "www.Torlaro.com")]
    public class MesaChartSettingsBase
    {
        /// <summary>
        /// Properties are plain get/set values with no validation, so any combination of ChartType,
        /// FusionChartType and IsLegacyChart can be stored.
        /// </summary>
        [DataMember]
        public System.Guid ChartId { get; set; }
        [DataMember]
        public string ChartName { get; set; }
        [DataMember]
        public ChartType ChartType { get; set; }
        [DataMember]
        public string FusionChartType { get; set; }
        [DataMember]
        public bool IsLegacyChart { get; set; }
        [DataMember]
        public bool HasSeries { get; set; }
        [DataMember]
        public Int32 ObjectType { get; set; }
        [DataMember]
        public string ErrorText { get; set; }
        [DataMember]
        public System.Guid CreatorId { get; set; }
        [DataMember]
        public string CreatorName { get; set; }
        /// <summary>
        /// CanCurrentUserEdit and CanCurrentUserDelete are whatever the producer set; nothing here
        /// checks or enforces them.
        /// </summary>
        [DataMember]
        public bool CanCurrentUserEdit { get; set; }
        [DataMember]
        public bool CanCurrentUserDelete { get; set; }
        [DataMember]
        public string ChartSummary { get; set; }
    }
}
