/*
 * Holds the labelled bucket columns for the A/R report. Each ConfigValue carries a label, a
 * minimum, an optional maximum, a width and alignments. SetDefaultSettings appends five buckets,
 * and Copy builds a new config holding member-wise copies of each bucket.
 */
using System.Collections.Generic;
using System.Web;

namespace Models
{
    public class ARReportsConfig
    {
        public List<ConfigValue> ListOfTags { get; set; }

        public ARReportsConfig()
        {
            ListOfTags = new List<ConfigValue>();
        }

        public ARReportsConfig Copy()
        {
            ARReportsConfig ret = new ARReportsConfig();
            // ret was just constructed, so its list is always empty here and every tag is copied.
            if (ret.ListOfTags.Count == 0)
            {
                foreach (ConfigValue Config in ListOfTags)
                {
                    ret.ListOfTags.Add(Config.Copy());
                }
            }
            return ret;
        }

        /// <summary>
        /// Appends without clearing, so running it on a filled config duplicates the five tags.
        /// </summary>
        internal void SetDefaultSettings()
        {
            ListOfTags.Add(new ConfigValue("Current", 0, 29, "12%"));
            ListOfTags.Add(new ConfigValue("30-59", 30, 59, "12%"));
            ListOfTags.Add(new ConfigValue("60-89", 60, 89, "12%"));
            ListOfTags.Add(new ConfigValue("90+", 90, null, "12%"));
            // Total ends the list with minimum -1 and no maximum, unlike the range buckets before
            // it.
            ListOfTags.Add(new ConfigValue("Total", -1, null, "15%"));
        }
        public class ConfigValue
        {
            public int MinValue { get; set; }
            public int? MaxValue { get; set; }
            public string Label { get; set; }
            public string Width { get; set; }
            public string LabelAlign { get; set; }
            public string ValueAlign { get; set; }

            public ConfigValue()
            {
                LabelAlign = "center";
                ValueAlign = "right";
            }

            /// <summary>
            /// Chains to the parameterless constructor so the centre/right alignment defaults are
            /// set first.
            /// </summary>
            public ConfigValue(string Label, int min, int? max) : this()
            {
                this.Label = Label;
                MinValue = min;
                MaxValue = max;
            }
            public ConfigValue(string Label, int min, int? max, string width) : this(Label, min, max)
            {
                Width = width;
            }
            public ConfigValue Copy()
            {
                // A shallow clone is enough here because every member is an int, a nullable int or
                // an immutable string.
                return (ConfigValue)this.MemberwiseClone();
            }
        }
    }
}
