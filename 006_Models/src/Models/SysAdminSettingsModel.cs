/*
 * Holds settings groups, a key-to-info dictionary and user pairs; the constructor creates only the
 * dictionary, so Groups and Users start null.
 */
using MesaUtilities;
using System.Collections.Generic;

namespace Models
{
	public class SysAdminSettingsModel
	{
		public CBSettingsGroup[] Groups { get; set; }
		public Dictionary<string, string> AdditionalInfoForKeys { get; set; }
		public CBKeyValuePairCollection Users { get; set;}

		public SysAdminSettingsModel()
		{
			AdditionalInfoForKeys = new Dictionary<string, string>();
		}
	}
}
