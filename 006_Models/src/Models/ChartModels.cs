/*
 * Plain holders for chart results: one bundles the processed and raw data tables, chart settings,
 * legacy flag, chart model and report; the other carries a result set id and count.
 */
using Mesa;
using MesaUtilities;
using System;
using System.Data;

namespace Models
{
	public class CBChartResponse
	{
		public DataTable ChartDataTable { get; set; }
		public DataTable ChartRawDataTable { get; set; }
		public MesaChartSettingsBase ChartSettings { get; set; }
		public bool IsLegacyChart { get; set; }
		public CBChartModel CBChartModel { get; set; }
		public Report BasicReport { get; set; }
	}

	public class CBChartFindResultsResponse
	{
		public Guid resultSetId { get; set; }
		public int resultsCount { get; set; }
	}
}
