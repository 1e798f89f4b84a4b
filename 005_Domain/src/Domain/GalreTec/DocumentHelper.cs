/*
 * Collects the documents (object type 17) linked to a given object and returns them sorted by
 * name. A filtered result set is built for the object, read page by page with a fixed field list
 * plus the positive-typed columns of the documents grid settings, and each row is mapped into a
 * DocumentsFile. The request manager and page settings are fixed at construction, and the
 * server-side result set is cleared once paging ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MesaUtilities;

using Models;

namespace Domain.GalreTec {
    public class DocumentHelper {
        private readonly ICBRequestManager _requestManager;
        private Models.DocumentsPageSettings _settings;

        public Models.DocumentsPageSettings Settings
        {
            get
            {
                return this._settings;
            }
        }

        public DocumentHelper(ICBRequestManager requestManager, Models.DocumentsPageSettings settings)
        {
            this._requestManager = requestManager;
            this._settings = settings;
        }

        #region API Methods

        //Retrieves using the filter result to sort and return list of documents files. Needs the file grids to get additioanl fields to add to to the documents file list
        public List<Models.DocumentsFile> GetAttachmentRecords(NameGuidType objectInfo, int activeStatus, bool? fromLinked = null)
        {
            List<Models.DocumentsFile> allDocuments = new List<Models.DocumentsFile>();

            // The filter asks for type 17 items tied to the object's id, passing activeStatus and
            // fromLinked through.
            FilterResult filterResult = _requestManager.FilterItemList(17, -1, -1, objectInfo.GuidId,
                                                                        -1, activeStatus, fromLinked, -1, "", false, 0);

            // if we are looking for a folder, we need to add that record to the filter results then it will be included in the rowcount
            if(objectInfo.Type == 17)
            {
                var folderList = new List<Guid>();
                folderList.Add(objectInfo.GuidId);
                _requestManager.UploadResultSet(filterResult.ResultsId, folderList);
                // RowCount is raised by hand to count the uploaded folder id, so the paging loop
                // reaches it.
                filterResult.RowCount++;
            }

            if(filterResult.RowCount > 0)
            {
                // Pages are requested at 1-based StartIndex values 1, 101, 201 and so on while
                // StartIndex does not exceed RowCount; a RowCount of 250 takes three requests.
                int pageSize = 100;

                var req = new ObjectListRequest()
                {
                    ResultsId = filterResult.ResultsId,
                    StartIndex = 1,
                    PageSize = pageSize,
                    ObjectType = 17,
                    Fields = new List<int> { 1408, 1410, 
                        1414, 1235, 1417, 1111, 1000242},
                    PropertyFields = new List<ObjectField> { ObjectField.ObjectID, ObjectField.Name, ObjectField.Description }
                };

                //include the columns that were configured by the user for this grid in this request
                List<GridColumn> gridColumns = new List<GridColumn>();
                var gridSettings = this.Settings.DocumentsGridSettings;
                if (!NorleNiaBase.CollectionIsNullOrEmpty(gridSettings.Columns))
                {
                    for (int i = 0; i < gridSettings.Columns.Count; i++)
                    {
                        GridColumn currentColumn = gridSettings.Columns[i];
                        // Only columns with a positive ItemType are kept, and their ItemType
                        // values are appended to the requested fields without removing duplicates
                        // of the fixed list.
                        bool isValidField = currentColumn.ItemType > 0;

                        if (isValidField)
                            gridColumns.Add(currentColumn);
                    }
                }
                if (gridColumns.Count > 0) 
                {
                    req.Fields.AddRange(gridColumns.Select(a => a.ItemType).ToList());
                }

                while (req.StartIndex <= filterResult.RowCount)
                {
                    ObjectListResult objList = _requestManager.ObjectListRequest(req);
                    // A null or empty page adds nothing, but StartIndex still advances, so the
                    // loop still ends.
                    if (objList != null && !NorleNiaBase.CollectionIsNullOrEmpty(objList.Objects))
                    {
                        foreach (BasicObject basObj in objList.Objects)
                        {
                            Models.DocumentsFile retDoc = GetAttachmentObject(objectInfo, basObj, gridColumns);

                            if (retDoc != null)
                                allDocuments.Add(retDoc);
                        }
                    }

                    req.StartIndex += pageSize;
                }

                //clean up temp caching
                _requestManager.ClearResultSet(filterResult.ResultsId);
            }

            // Rows from every page are sorted together by Name with the default string comparer.
            allDocuments = allDocuments.OrderBy(a => a.Name).ToList();

            return allDocuments;
        }

        /// <summary>
        /// Returns null for a null row; the link fields come from objectInfo rather than the row,
        /// and category, size and date are parsed from fields 1000242, 1414 and 1111.
        /// </summary>
        private Models.DocumentsFile GetAttachmentObject(NameGuidType objectInfo, BasicObject BasicObject, List<GridColumn> additionalFields = null)
        {
            Models.DocumentsFile retVal = null;

            if(BasicObject != null)
            {
                retVal = new Models.DocumentsFile();

                retVal.Id = BasicObject.ObjectId;
                retVal.Name = BasicObject.Name;
                retVal.ObjectType = 17;
                retVal.Category = NorleNiaBase.ParseString(BasicObject.GetDataValue(1000242));
                retVal.FileSize = NorleNiaBase.ParseInteger(BasicObject.GetDataValue(1414));
                retVal.LinkedToId = objectInfo.GuidId;
                retVal.LinkedToName = objectInfo.Name;
                retVal.FileDate = NorleNiaBase.ParseString(BasicObject.GetDataValue(1111));

            }
            return retVal;
        }
        #endregion
    }
}
