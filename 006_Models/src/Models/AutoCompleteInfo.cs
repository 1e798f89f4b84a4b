using Newtonsoft.Json;
using System;

/*
 * Purpose: For storing data used in auto complete controls
 */
namespace Models
{
	/// <summary>
	/// Plain holder for one entry; Id stays Guid.Empty until a caller sets it.
	/// </summary>
	public class AutoCompleteInfo
	{
		public Guid Id { get; set; }

		public int ObjectType { get; set; }

		public string Name { get; set; }
		
		public string ExtraInfo { get; set; }

		public int RowCount { get; set; }
	}
}
