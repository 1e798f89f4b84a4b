using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Models
{
    /// <summary>
    /// A job of the job board: its id and the displayed values of its fields, by item type
    /// </summary>
    public class Job
    {
        public Guid Id { get; set; }
        public Dictionary<int, string> Fields { get; set; }

        public Job(BasicObject jobObject)
        {
            Id = jobObject.ObjectId;
            Fields = new Dictionary<int, string>();
            foreach (var field in jobObject.Fields ?? new List<BasicField>())
            {
                Fields[field.ItemType] = field.DisplayValue;
            }
        }
    }
}
