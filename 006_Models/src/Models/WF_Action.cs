/*
 * Describes one workflow action shown to a user: its kind, status and action ids, label, form
 * flag, task, main object, workflow id and key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using MesaUtilities;

namespace Models
{
    public class WF_Action
    {
        public WorkflowActionType UserActionType { get; set; }
        public int StatusId { get; set; }
        public int ActionId { get; set; }
        public string Label { get; set; }
        public bool HasForm { get; set; }
		public Guid TaskId { get; set; }
		public string TaskName { get; set; }
		public Guid MainObjectId { get; set; }
        public int WorkflowId { get; set; }
        public string ActionKey { get; set; }
    }
}
