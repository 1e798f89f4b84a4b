/*
 * Flat reminder record keyed by object, user and activity ids; the next-reminder and modified
 * times travel as strings, beside email, popup and text flags, a notification status, an index and
 * priorTime with priorIncrement.
 */
using MesaUtilities;
using System;

namespace Models
{
	public class ReminderModel
	{
		public Guid objectid { get; set; }
		public Guid userid { get; set; }

		public string nextreminder { get; set; }
		public string modified { get; set; }

		public bool inactive { get; set; }
		public int notificationstatus { get; set; }
		public int indexid { get; set; }
		public bool email { get; set; }
		public bool popup { get; set; }
		public bool smsText { get; set; }
		public int priorTime { get; set; }
		public string priorIncrement { get; set; }

		public Guid activityid { get; set; }
	}
}
