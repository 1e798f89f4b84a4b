using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Web;

namespace Models
{
	public class ListFilterResults
	{
		public string ResultsId { get; set; }

		public int RowCount { get; set; }

		public int ScrollIndex { get; set; }

		/// <summary>
		/// The two-argument form passes -1 as scrollIndex.
		/// </summary>
		public ListFilterResults(Guid resultsId, int rowCount) : this(resultsId, rowCount, -1) { }

		public ListFilterResults(Guid resultsId, int rowCount, int scrollIndex)
		{
			//Only set if there is a value
			if (resultsId != Guid.Empty)
			{ 
				// An empty Guid leaves ResultsId null.
				this.ResultsId = resultsId.ToString();
			}
			//Make sure the value is 0 or greater
			if (rowCount < 0)
			{
				rowCount = 0;
			}
			this.RowCount = rowCount;
			// scrollIndex is stored unchecked, so -1 passes through.
			this.ScrollIndex = scrollIndex;
		}
	}
}
