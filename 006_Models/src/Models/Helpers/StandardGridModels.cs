/*
 * The same request, response, row, settings, state and filter shapes as the CB-prefixed grid
 * types, but with Standard-prefixed names and element types, so the two sets are not
 * interchangeable. A request carries the result set, paging window, grid state and changed rows,
 * and a response built from it echoes the paging values back beside the rows and settings.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{
	public class StandardGridDataRequest
	{
		/// <summary>
		/// Fields and Changes are not created here and stay null until set; PageIndex, Total and
		/// both flags start at zero or false.
		/// </summary>
		public StandardGridDataRequest()
		{
			GridState = new StandardGridState();
			PageSize = 30;	// Default to a page size of 30
			StartIndex = -1;	// Default to no start indexes
		}

		public Guid ResultsId { get; set; }
		public Guid ParentId { get; set; }
		public int ObjectType { get; set; }
		public List<int> Fields { get; set; }
		public StandardGridState GridState { get; set; }
		public int PageIndex { get; set; }
		public int StartIndex { get; set; }
		public int PageSize { get; set; }
		public int Total { get; set; }
		public bool BasicData { get; set; }
		public bool SaveGridState { get; set; }

		public List<StandardGridRow> Changes { get; set; }
	}

	public class StandardGridDataResponse
	{
		/// <summary>
		/// All four collections are always created. A null request returns early and leaves
		/// ResultsId as Guid.Empty and every paging value as 0, including StartIndex; otherwise
		/// ResultsId, PageIndex, StartIndex, PageSize and Total are copied from the request.
		/// </summary>
		public StandardGridDataResponse(StandardGridDataRequest dataRequest = null)
		{
			BasicData = new List<BasicObject>();
			Data = new List<StandardGridRow>();
			GridSettings = new StandardGridSettings();
			FilterObjects = new List<BasicObject>();

			if (dataRequest == null)
			{
				return;
			}

			ResultsId = dataRequest.ResultsId;
			PageIndex = dataRequest.PageIndex;
			StartIndex = dataRequest.StartIndex;
			PageSize = dataRequest.PageSize;
			Total = dataRequest.Total;
		}

		public Guid ResultsId { get; set; }
		public List<BasicObject> BasicData { get; set; }
		public List<StandardGridRow> Data { get; set; }
		public StandardGridSettings GridSettings { get; set; }
		public List<BasicObject> FilterObjects { get; set; }

		public int PageIndex { get; set; }
		public int StartIndex { get; set; }
		public int PageSize { get; set; }
		public int Total { get; set; }
	}

	public class StandardGridRow
	{
		public Guid ObjectId { get; set; }
		public List<StandardGridRowItem> RowItems { get; set; }
		public int ChangeStatus { get; set; }
	}

	public class StandardGridRowItem : BasicField
	{
		public string FieldName { get; set; }
	}

	public class StandardGridSettings
	{
		public StandardGridSettings()
		{
			GridFieldInfo = new List<StandardGridFieldInformation>();
			GridState = new StandardGridState();
		}

		public bool WebPhoneEnabled { get; set; }

		public List<StandardGridFieldInformation> GridFieldInfo { get; set; }
		public StandardGridState GridState { get; set; }
	}

	public class StandardGridState
	{
		public StandardGridState()
		{
			GroupByColumns = new List<string>();
			Filters = new List<StandardGridFilter>();
		}

		/// <summary>
		/// Same as the parameterless constructor plus the registry key; sort column and direction
		/// stay null either way.
		/// </summary>
		public StandardGridState(string registryKey)
		{
			GroupByColumns = new List<string>();
			Filters = new List<StandardGridFilter>();

			RegistryKey = registryKey;
		}

		public string RegistryKey { get; set; }
		public List<string> GroupByColumns { get; set; }
		public string SortByColumn { get; set; }
		public string SortByDirection { get; set; }
		public List<StandardGridFilter> Filters { get; set; }
	}

	public class StandardGridFieldInformation
	{
		public GridColumn GridColumn { get; set; }
		public FieldInformation FieldInformation { get; set; }
	}

	public class StandardGridFilter
	{
		public string FieldId { get; set; }
		public int LookupType { get; set; }
		public int Operator { get; set; }
		public string[] Values { get; set; }
	}
}
