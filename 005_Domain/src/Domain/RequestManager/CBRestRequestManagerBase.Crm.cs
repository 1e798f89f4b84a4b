using Models;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using Mesa;
using MesaUtilities.PracticePacksModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {

        #region New CRM Save Methods



        #region CRM Object Save



        /// <summary>
        /// Creates an object record for an attached file.
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="name">Name</param>
        /// <param name="fileSize">File size</param>
        /// <param name="parentId">Parent Id</param>
        /// <param name="parentType">Parent type</param>
        /// <param name="fieldsToSet">Field values to set.</param>
        /// <returns>CBItemListInfo</returns>
        public CBItemListInfo CreateAttachmentRecord(string filePath, string name, long fileSize, string parentId, int parentType, CBKeyValuePairCollection fieldsToSet)
        {
            #region Validate Input

            // Only when the parent is itself an attachment does the parent id double as the object
            // id, so the save targets that attachment record. For any other parent type the object
            // id stays empty.
            string objectIdString = string.Empty;
            if (parentType == (int)ObjectType.CE_Attachment)
                objectIdString = parentId;
            // The file name is used only when no name was given and a path exists. For example,
            // "C:\docs\report.pdf" gives "report.pdf". If both are empty, name stays as passed and
            // is still written for non-attachment parents.
            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(filePath))
                name = Path.GetFileName(filePath);
            #endregion

            #region Set Fields

            var fields = new CBKeyValuePairCollection();

            // Caller fields go in first, and the name, path and size entries are appended after
            // them. A caller value for one of those fields therefore sits alongside the value
            // added below.
            if (!NorleNiaBase.CollectionIsNullOrEmpty(fieldsToSet))
                fields.AddRange(fieldsToSet);

            // The name field is sent only when the parent is not an attachment. When saving
            // against an existing attachment, any name change must come in through fieldsToSet.
            if (parentType != (int)ObjectType.CE_Attachment)
            {
                var fieldId = NorleNiaBase.GetFieldId((int)ObjectType.CE_Attachment, GenericFields.Name);
                fields.Add(fieldId, name);
            }

            var pathFieldId = NorleNiaBase.GetFieldId((int)ObjectType.CE_Attachment, AttachmentFields.FilePath);
            fields.Add(pathFieldId, filePath);

            var fileSizeFieldId = NorleNiaBase.GetFieldId((int)ObjectType.CE_Attachment, AttachmentFields.FileSize);
            // The size is sent as text in invariant digit form for a long, e.g. 2048 becomes
            // "2048".
            fields.Add(fileSizeFieldId, fileSize.ToString());

            #endregion

            #region Save Object

            var objectInfo = new CBObjectInfo
            {
                ObjectId = objectIdString,
                ObjectType = (int)ObjectType.CE_Attachment,
                ParentId = parentId,
                ParentType = parentType
            };

            var objectData = this.SaveObject(objectInfo, fields, true);

            #endregion

            // The returned item always carries the attachment type, whatever parentType was. Its
            // id and name come from what the save returned.
            return new CBItemListInfo
            {
                objectId = NorleNiaBase.ParseGuid(objectData.ID),
                objectType = (int)ObjectType.CE_Attachment,
                Name = objectData.Name,
            };

            #endregion
        }



        #endregion







        #region Object Delete/Relate





        /// <summary>
        /// Deletes the CRM object.
        /// </summary>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="onlyValidate"></param>
        public void DeleteObject(Guid objectId, bool onlyValidate = false)
        {
            var deleteMessage = string.Empty;
            // The message is discarded. The delete is sent as confirmed, with validation-only left
            // to the caller.
            this.DeleteObject(objectId, out deleteMessage, true, onlyValidate);
        }


        /// <summary>
        /// Deletes the CRM object.
        /// </summary>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="deleteMessage">An out parameter with delete message text; 
        /// will be populated only after using onlyValidate = TRUE</param>
        /// <param name="confirmedDelete">Whether or not the delete has been confirmed</param>
        /// <param name="onlyValidate">Whether or not to do only validation on the delete</param>
        /// <returns></returns>
        public bool DeleteObject(Guid objectId, out string deleteMessage, bool confirmedDelete = true, bool onlyValidate = false)
        {
            var requestMethod = new RequestMethod
            {
                MethodName = "Set_MesaObjectDelete",
                RequestType = RequestType.Set
            };

            var request = this.GetRequest(requestMethod);

            request.Add(objectId);
            // Both flags follow the id in this fixed order.
            request.Add(confirmedDelete);
            request.Add(onlyValidate);

            var response = this.Request(request);

            this.HandleResponse(response);

            // The message is read from the first response value. ParseString turns whatever is
            // there into the returned string.
            deleteMessage = NorleNiaBase.ParseString(response.Get(0));

            // The result only reports whether the server sent back a non-empty message. It does
            // not tell whether anything was deleted.
            return (!string.IsNullOrEmpty(deleteMessage));
        }

        /// <summary>
        /// Deletes the specified CRM objects.
        /// </summary>
        /// <param name="objectIds">The object ids to delete.</param>
        public void DeleteObjects(List<Guid> objectIds)
        {
            var deleteMessage = string.Empty;
            // The message is discarded, and the overload's defaults send the delete as confirmed
            // and not in the background.
            this.DeleteObjects(objectIds, out deleteMessage);
        }

        /// <summary>
        /// Deletes the specified CRM objects.
        /// </summary>
        /// <param name="objectIds">The object ids to delete.</param>
        /// <param name="deleteMessage">The delete message.</param>
        /// <param name="confirmedDelete">Whether or not the delete has been confirmed.</param>
        /// <param name="isDeleteBackground">Whether the delete should be scheduled to run in the background</param>
        /// <returns></returns>
        public bool DeleteObjects(List<Guid> objectIds, out string deleteMessage,
            bool confirmedDelete = true, bool isDeleteBackground = false)
        {
            // A null or empty list returns false with an empty message and sends no request.
            if (NorleNiaBase.CollectionIsNullOrEmpty(objectIds))
            {
                deleteMessage = string.Empty;
                return false;
            }

            // The builder is sized to the exact result length: each Guid in the default format is
            // 36 characters, plus one comma between neighbours. For 3 ids that is 3 * 36 + 2 =
            // 110. The empty check above guarantees Count is at least 1, because with 0 the
            // capacity would be -1 and the constructor would throw.
            var objectIdsCsv = new StringBuilder(objectIds.Count * 36 + (objectIds.Count - 1));
            // The first id goes in without a leading comma, so the loop starts at index 1 and
            // prefixes each later id with a comma, e.g. "a,b,c".
            objectIdsCsv.Append(objectIds[0].ToString());

            for (var index = 1; index < objectIds.Count; index++)
            {
                objectIdsCsv.AppendFormat(",{0}", objectIds[index].ToString());
            }

            // The private overload takes confirmedDelete before the out parameter, a different
            // order from this public one, so arguments are passed by name position here, not
            // copied across.
            return this.DeleteObjects(objectIdsCsv.ToString(), confirmedDelete, out deleteMessage, isDeleteBackground);
        }

        /// <summary>
        /// Deletes the specified CRM objects.
        /// </summary>
        /// <param name="objectIdsCsv">The CSV string of objects ids to delete.</param>
        /// <param name="confirmedDelete">Whether or not the delete has been confirmed.</param>
        /// <param name="deleteMessage">The delete message.</param>
        /// <param name="isDeleteBackground">Whether the delete should be scheduled to run in the background</param>
        /// <returns></returns>
        private bool DeleteObjects(string objectIdsCsv, bool confirmedDelete, out string deleteMessage, bool isDeleteBackground = false)
        {
            var requestMethod = new RequestMethod
            {
                MethodName = "Set_MesaObjectDeleteMultiple",
                RequestType = RequestType.Set
            };

            var request = this.GetRequest(requestMethod);

            request.Add(objectIdsCsv);
            // The confirm and background flags follow the CSV in this fixed order.
            request.Add(confirmedDelete);
            request.Add(isDeleteBackground);

            var response = this.Request(request);

            this.HandleResponse(response);

            deleteMessage = NorleNiaBase.ParseString(response.Get(0));

            // As in the single-object delete, true means a message came back, not that the delete
            // ran.
            return (!string.IsNullOrEmpty(deleteMessage));
        }




        /// <summary>
        /// CheckPracticePacksExportPassword
        /// </summary>
        /// <param name="userPWToCheck">Password to validate with the server password store</param>
        /// <returns>Error response</returns>
        public string CheckPracticePacksExportPassword(string userPWToCheck)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_CheckPracticePacksExportPassword" });
            request.Add(userPWToCheck);
            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast returns null when the first response value is not a string.
            return response.Get(0) as string;
        }

        /// <summary>
        /// ExportAllSchema
        /// </summary>
        /// <param name="removeInvalidQueries">Should queries be scripted if validation fails</param>
        /// <returns>A scripted version of all CRM Export packages</returns>
        public string ExportAllSchema(bool removeInvalidQueries)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_ExportAllSchema" });
            request.Add(removeInvalidQueries);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// ExportSpecifiedSchema
        /// </summary>
        /// <param name="requiredSchema">Specifies what required schemafrom an existing Import Settings Model to export</param>
        /// <returns>Data model of scripted schema</returns>
        public ImportSettingsModel ExportSpecifiedSchema(PracticePacksExportRequirementsModel requiredSchema)
        {
            var request = this.GetRequest("Get_ExportSpecifiedSchema", RequestType.Get);
            request.Add(requiredSchema);
            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast returns null when the first response value is not an
            // ImportSettingsModel.
            return response.Get(0) as ImportSettingsModel;
        }

        /// <summary>
        /// Get message about related objects, references, and linked objects for confirmed deletions.
        /// </summary>
        /// <param name="objectIds">CSV list of object ids</param>
        /// <returns>"Are you sure you want to delete this Task?" or "Are you sure you want to delete these 59 Tasks?"</returns>
        public string GetDeleteConfirmationMessages(string objectIds)
        {
            var request = this.GetRequest("Get_GetDeleteConfirmationMessages", RequestType.Get);
            request.Add(objectIds);
            var response = this.Request(request);
            this.HandleResponse(response);
            // ParseString turns the first response value into the confirmation text.
            return NorleNiaBase.ParseString(response.Get(0));
        }

        /// <summary>
        /// ForceDeleteUser 
        /// </summary>
        /// <param name="userId">GUID for user that needs to be deleted</param>
        public void ForceDeleteUser(Guid userId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_ForceDeleteUser", RequestType = RequestType.Set });
            request.Add(userId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Main method to get different collisions from sending pp model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetObjectCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetObjectCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Get field collisions from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetFieldCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetFieldCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Get query collisions from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetQueryCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetQueryCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        
        /// <summary>
        /// Get doc merge templates from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetDocMergeTemplateCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetDocMergeTemplateCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        
        /// <summary>
        /// GetEmailMergeTemplateCollisions from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetEmailMergeTemplateCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetEmailMergeTemplateCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        
        /// <summary>
        /// GetWorkflowCollisions from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetWorkflowCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetWorkflowCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        
        /// <summary>
        /// GetFormLayoutCollisions from sending a model
        /// </summary>
        /// <param name="modelXml">The ExportPackage that should be serialized using 'SerializeObject'</param>
        /// <returns>A serialized object report that should be deserialized using modelXml = 'DeserializeObject'</returns>
        public string GetFormLayoutCollisions(string modelXml)
        {
            var request = this.GetRequest("Get_GetFormLayoutCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// GetImportSettingsModelBySchemaId
        /// Returns the serialized import settings model for the schema.
        /// </summary>
        /// <param name="schemaId">Schema unique identifier</param>
        /// <returns>A serialized PracticePacksModels.ImportSettingsModel or null, which should be deserialized using modelXml = DeserializeObject&lt;ImportSettingsModel&gt;(response.Get(0) as string);</returns>
        public string GetImportSettingsModelBySchemaId(string schemaId)
        {
            var request = this.GetRequest("Get_GetImportSettingsModelBySchemaId", RequestType.Get);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast yields null when no model is stored for the schema or the value is not
            // a string.
            return response.Get(0) as string;
        }

        /// <summary>
        /// Get an Original Import Settings Model based on schema id, and do not clean up
        /// This is a safe approach to get the model so it can be checked for collisions before starting to clean up.
        /// </summary>
        /// <param name="schemaId">Schema unique identifier</param>
        /// <returns>Serialized ImportSettingsModel</returns>
        public string GetOriginalImportSettingsModelBySchemaId(string schemaId)
        {
            var request = this.GetRequest("Get_GetOriginalImportSettingsModelBySchemaId", RequestType.Get);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Save an import settings model
        /// </summary>
        /// <param name="modelXml">ImportSettingsModel.SerializeObject</param>
        /// <param name="schemaId">Schema unique identifier</param>
        public void SaveImportSettingsModel(string modelXml, string schemaId)
        {
            var request = this.GetRequest("Set_SaveImportSettingsModel", RequestType.Set);
            request.Add(modelXml);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Save an import settings model piece by piece as creations or overwrites
        /// </summary>
        /// <param name="modelXmlPiece">A scripted model piece</param>
        /// <param name="schemaId">Package schemaId</param>
        /// <param name="isFirstSave">Should first overwrite or append (create)</param>
        public void SavePieceOfImportSettingsModel(string modelXmlPiece, string schemaId, bool isFirstSave)
        {
            var request = this.GetRequest("Set_SavePieceOfImportSettingsModel", RequestType.Set);
            request.Add(modelXmlPiece);
            request.Add(schemaId);
            // The flag goes after the piece and schema id. Per the summary, the first piece
            // overwrites and later ones append, so pieces must be sent in order with only the
            // first flagged.
            request.Add(isFirstSave);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// WriteImportSettingsModelFromOriginal
        /// </summary>
        /// <param name="schemaId">Schema unique identifier</param>
        public void WriteImportSettingsModelFromOriginal(string schemaId)
        {
            var request = this.GetRequest("Set_WriteImportSettingsModelFromOriginal", RequestType.Set);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// DeleteImportSettingsModel
        /// </summary>
        /// <param name="schemaId">Schema unique identifier</param>
        public void DeleteImportSettingsModel(string schemaId)
        {
            var request = this.GetRequest("Set_DeleteImportSettingsModel", RequestType.Set);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }



        /// <summary>
        /// Links or unlinks the Main Object to all of the objects indicated in the CSV list.
        /// </summary>
        /// <param name="mainObject">The object to relate the others to. Can be null.</param>
        /// <param name="link">Determines whether or not the items are to be linked or unlinked from the Main Object.</param>
        /// <param name="objectsToLink">The CSV list of GUIDs to link to the Main Object.</param>
        /// <remarks>Set mainObject to Guid.Empty to link no objects.</remarks>
        public void LinkObjects(Guid mainObject, bool link, params Guid[] objectsToLink)
        {
            // Throws for a null or zero-length array. Guid.Empty entries are filtered later, not
            // here.
            if (NorleNiaBase.CollectionIsNullOrEmpty(objectsToLink))
                throw new ArgumentException("No objects were specified to link.", "objectsToLink");

            var objectBuilder = new StringBuilder();

            for (var i = 0; i < objectsToLink.Length; i++)
            {
                // Guid.Empty entries are dropped. An array holding only Guid.Empty gets past the
                // argument check but sends no request at all.
                if (objectsToLink[i] == Guid.Empty)
                {
                    continue;
                }

                if (objectBuilder.Length > 0)
                    objectBuilder.Append(",");

                objectBuilder.Append(objectsToLink[i]);

                // A batch is flushed once the CSV reaches 7900 characters. Each id is 36
                // characters plus a separating comma, so the limit is first reached at the 214th
                // id: 214 * 36 + 213 = 7917 characters. No single request carries more than 214
                // ids, and any remainder is sent after the loop.
                if (objectBuilder.Length >= 7900)
                {
                    this.LinkObjects(mainObject, objectBuilder.ToString(), link);
                    // Clearing the length empties the buffer, so the separator check above finds
                    // it empty and the next batch does not start with a comma.
                    objectBuilder.Length = 0;
                }
            }

            // Sends whatever is left after the last full batch. When the id count is an exact
            // batch multiple, or every id was empty, nothing remains and nothing is sent.
            if (objectBuilder.Length > 0)
                this.LinkObjects(mainObject, objectBuilder.ToString(), link);
        }

        /// <summary>
        /// Links or unlinks the Main Objects to all of the objects indicated in the CSV list.
        /// </summary>
        /// <param name="mainObject">The object to relate the others to. Can be null.</param>
        /// <param name="link">Determines whether or not the items are to be linked or unlinked from the Main Object.</param>
        /// <param name="objectsToLink">The CSV list of GUIDs to link to the Main Object.</param>
        /// <remarks>Set mainObject to Guid.Empty to link no objects.</remarks>
        private void LinkObjects(Guid mainObject, string objectsToLink, bool link)
        {
            // An empty or null CSV sends nothing, so a call with no ids is a silent no-op rather
            // than a server round trip.
            if (!string.IsNullOrEmpty(objectsToLink))
            {
                var requestMethod = new RequestMethod
                {
                    MethodName = "Set_MesaObjectRelateManyToMany",
                    RequestType = RequestType.Set
                };

                var request = this.GetRequest(requestMethod);

                request.Add(mainObject);
                request.Add(objectsToLink);
                request.Add(link);

                var response = this.Request(request);

                this.HandleResponse(response);
            }
        }

        /// <summary>
        /// Links or unlinks new objects to entire result set, not just current page
        /// </summary>
        /// <param name="resultId">ResultingObjectId used to locate the multi-select list that is currently being viewed</param>
        /// <param name="link">Determines whether or not the items are to be linked or unlinked from the Main Objects.</param>
        /// <param name="isDuplicateCheck">IsDuplicateCheck for unlink. Only relevant to Contacts, used to report unlink errors to user.</param>
        /// <param name="objectsToLink">The array of GUIDs to link to the Main Objects.</param>
        public void LinkMultipleObjects(Guid resultId, bool link, bool isDuplicateCheck, string[] objectsToLink)
        {
            // Throws for a null or empty array before any request is built.
            if (NorleNiaBase.CollectionIsNullOrEmpty(objectsToLink))
            {
                throw new ArgumentException("No objects were specified to link.", "objectsToLink");
            }

            const string methodName = "Set_MesaObjectRelateResultToMany";
            var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });

            request.Add(resultId);
            // The whole array goes in one request with no batching or empty filtering, unlike
            // LinkObjects.
            request.Add(objectsToLink);
            request.Add(link);
            request.Add(isDuplicateCheck);

            var response = this.Request(request);

            this.HandleResponse(response);
        }
        #endregion

        /// <summary>
        /// Validates the replace multi select field values.
        /// </summary>
        /// <param name="resultId">The result id.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="parentFieldType">Type of the parent field.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="selectedValue">The selected value.</param>
        /// <param name="universalDateTime">Value of Global Time To Change To.</param>
        /// <param name="resetAll">Whether or not to reset all values.</param>
        /// <returns>A MultiSelectValidationResult containing the number of objects replaced from a total, a message as to any validation that failed to replace improperly selected values and the number of improperly selected values, or the appropriate non-validation cases.</returns>
        public MultiSelectValidationResult ValidateAndReplaceMultipleFields(Guid resultId, int rowCount, int objectType,
            int parentFieldType, int itemType, string selectedValue, string universalDateTime, bool resetAll)
        {
            // A value is required unless resetAll is set. With resetAll true, a null or empty
            // selectedValue is accepted and sent as is.
            if (!resetAll && string.IsNullOrEmpty(selectedValue))
            {
                throw new ArgumentException("Updated value missing. Select 'Reset this field to empty' checkbox to set empty value.", "selectedValue");
            }

            var request = this.GetRequest(new RequestMethod
            {
                MethodName = "Set_ValidateAndReplaceMultipleFields",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(parentFieldType);
            request.Add(itemType);
            request.Add(selectedValue); 
            request.Add(universalDateTime);

            var response = this.Request(request);

            this.HandleResponse(response);

            // The `as` cast yields null if the first response value is not a
            // MultiSelectValidationResult.
            return response[0] as MultiSelectValidationResult;
        }

        /// <summary>
        /// Replaces the multiple field values.
        /// </summary>
        /// <param name="resultId">The result id.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="parentFieldType">Type of the parent field.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="selectedValue">The selected value.</param>
        /// <param name="universalDateTime">Value of Global Time To Change To.</param>
        /// <param name="resetAll">Whether or not to reset all values.</param>
        public void ReplaceMultipleFields(Guid resultId, int rowCount, int objectType, int parentFieldType, int itemType,
            string selectedValue, string universalDateTime, bool resetAll)
        {
            // Same rule as the validating variant: an empty value is only allowed when resetting.
            if (!resetAll && string.IsNullOrEmpty(selectedValue))
            {
                throw new ArgumentException("Updated value missing. Select 'Reset this field to empty' checkbox to set empty value.", "selectedValue");
            }

            var request = this.GetRequest(new RequestMethod
            {
                MethodName = "Set_ReplaceMultipleFields",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(parentFieldType);
            request.Add(itemType);
            request.Add(selectedValue);
            request.Add(universalDateTime);

            var response = this.Request(request);

            this.HandleResponse(response);
        }

        /// <summary>
        /// Multi-selects the set layout id.
        /// </summary>
        /// <param name="resultId">The result id.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="layoutId">The layout id.</param>
        public void MultiSelectSetLayoutId(Guid resultId, int rowCount, int objectType, int layoutId)
        {
            var request = this.GetRequest(new RequestMethod
            {
                MethodName = "Set_MultiSelectSetLayoutId",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(layoutId);

            var response = this.Request(request);

            this.HandleResponse(response);
        }

        /// <summary>
        /// Set_UpdateField1AndStoreInField2
        /// </summary>
        /// <param name="resultId"></param>
        /// <param name="field1Type"></param>
        /// <param name="field2Type"></param>
        /// <param name="newField1Value"></param>
        public void Set_UpdateField1AndStoreInField2(Guid resultId, int field1Type, int field2Type, object newField1Value)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_UpdateField1AndStoreInField2", RequestType = RequestType.Set });

            request.Add(resultId);
            request.Add(field1Type);
            request.Add(field2Type);
            // The value goes in as a plain object, so its runtime type decides how it is sent.
            request.Add(newField1Value);


            var response = this.Request(request);

            this.HandleResponse(response);
        }


        /// <summary>
        /// Sets update Billing.
        /// </summary>
        /// <param name="resultId">The result id.</param>
        /// <param name="objectType">Type of the object.</param>
        public void Set_UpdateBillingTablesByResultSet(Guid resultId, int objectType)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_UpdateBillingTablesByResultSet", RequestType = RequestType.Set });

            request.Add(resultId);
            request.Add(objectType);


            var response = this.Request(request);

            this.HandleResponse(response);
        }

        #region Maintain Mail Servers

        /// <summary>
        /// Attempt to send an empty test email
        /// It will go to the from and reply to destinations
        /// </summary>
        /// <param name="settings">email settings</param>
        /// <param name="serverLevel">If this is a test for the server level email settings</param>
        public void SendTestEmail(UserMailServerSettings settings, bool serverLevel = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_SendTestEmail", RequestType = RequestType.Set });

            request.Add(settings);
            // The server-level flag follows the settings, in the order the server method takes
            // them.
            request.Add(serverLevel);
            
            var response = this.Request(request);
            
            this.HandleResponse(response);
        }



        /// <summary>
        /// SetDefaultMailServerSettings
        /// </summary>
        /// <param name="settings">email settings</param>
        /// <param name="updatePassword">should we also update the password</param>
        public void SetDefaultMailServerSettings(UserMailServerSettings settings, bool updatePassword = false)
        {
                var request = this.GetRequest(new RequestMethod { MethodName = "Set_SaveDefaultMailServerSettings", RequestType = RequestType.Set });

                request.Add(settings);
                // The password flag goes after the settings and defaults to false, so callers must
                // opt in to change the stored password.
                request.Add(updatePassword);
                var response = this.Request(request);
                this.HandleResponse(response);
        }



        /// <summary>
        /// Gets the default mail server settings.
        /// </summary>
        /// <returns>UserMailServerSettings containing the current default mail server settings.</returns>
        public UserMailServerSettings GetDefaultMailServerSettings()
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetDefaultMailServerSettings" });

            var response = this.Request(request);

            // The `as` cast yields null if the first response value is not UserMailServerSettings.
            var result = response[0] as UserMailServerSettings;
            return result;
        }
        #endregion



        /// <summary>
        /// Get all ObjectIds for lists, contacts or Prospects by the value in a given field, from the results returned on the current page.
        /// </summary>
        /// <param name="resultId">The resultId which is returned when the list is retrieved and specifies which object type is being viewed.</param>
        /// <param name="fields">A string array of field identifiers for the fields to filter on.</param>
        /// <returns>An array of Guid ids.</returns>
        public Guid[] GetObjectIdsByFieldValueFromFilteredList(Guid resultId, string[] fields)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_ObjectIdsByFieldValueFromFilteredList" });

            request.Add(resultId);
            request.Add(fields);

            var response = this.Request(request);

            this.HandleResponse(response);

            // There are three outcomes: null when the response has no payload or the XML does not
            // parse, an empty array when the "Objects" table has no rows, and otherwise one id per
            // row in row order.
            var idSet = new DataSet();
            if (response.Get(0) != null)
            {
                idSet = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
                if (idSet != null)
                {
                    var ids = idSet.Tables["Objects"];
                    DataRow id = null;
                    var results = new Guid[ids.Rows.Count];

                    for (int rowIndex = 0; rowIndex < ids.Rows.Count; rowIndex++)
                    {
                        id = ids.Rows[rowIndex];
                        if (id != null)
                        {
                            // The first column must hold Guid values, because the unboxing cast
                            // throws on any other type. A slot whose row was skipped stays
                            // Guid.Empty.
                            results[rowIndex] = (Guid)id[0];
                        }
                    }

                    return results;
                }
            }

            return null;
        }


        /// <summary>
        /// Gets the Field Value from a stored procedure, incorrectly returned in a parameter instead of a resultset
        /// Will not throw exceptions when given invalid input
        /// </summary>
        /// <param name="objectId">Guid</param>
        /// <param name="objectType">Type of object (int)</param>
        /// <param name="itemType">Type of Field (int)</param>
        /// <returns>Object (depends on the field type)</returns>
        public object GetFieldValue(Guid objectId, int objectType, int itemType)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_FieldValue" });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(itemType);

            var response = this.Request(request);

            this.HandleResponse(response);

            // The value is taken from the first entry of the echoed request parameters, not from
            // the response payload. The cast throws if parms is not an object array.
            return ((object[])response.RequestParameters.parms)[0];
        }

        #region Recent List

        /// <summary>
        /// Gets the recent list.
        /// </summary>
        /// <returns></returns>
        public ListItem[] GetRecentList()
        {
            var requestMethod = new RequestMethod
            {
                MethodName = "Crm2_GetRecentItems",
            };

            var request = this.GetRequest(requestMethod);
            var response = this.Request(request);

            this.HandleResponse(response);

            // GetArray reads the first response value as the recent item list.
            return response.GetArray<ListItem>(0);
        }

        #endregion

        #region Layout/Field Layout

        /// <summary>
        /// Get a specific field's cell from the Layout Management Cell Palette.
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="propertyValues"></param>
        /// <returns></returns>
        public CBFormCell GetFieldCellLayout(string fieldId,
            FormLayoutPropertiesDTO[] propertyValues)
        {
            var requestMethod = new RequestMethod { MethodName = "Crm_GetFieldCellLayout" };
            var request = this.GetRequest(requestMethod);

            request.Add(fieldId);
            request.Add(propertyValues);

            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast returns null if the first response value is not a CBFormCell.
            return response[0] as CBFormCell;
        }

        #endregion

        #region Enterprise LinkedIn Integration

        /// <summary>
        /// Get LinkedIn member record
        /// </summary>
        /// <param name="contactId"></param>
        /// <param name="secureUrls"></param>
        /// <returns></returns>
        public LinkedInMember GetLinkedInMember(Guid contactId, bool secureUrls)
        {
            var requestMethod = new RequestMethod { MethodName = "Crm_GetLinkedInMember" };
            var request = this.GetRequest(requestMethod);

            request.Add(contactId);
            request.Add(secureUrls);
            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast yields null when the first response value is not a LinkedInMember.
            return response.Get(0) as LinkedInMember;
        }

        /// <summary>
        /// Find LinkedIn Members
        /// </summary>
        /// <param name="contactId"></param>
        /// <param name="secureUrls"></param>
        /// <returns></returns>
        public LinkedInMember[] FindLinkedInMember(Guid contactId, bool secureUrls)
        {
            var requestMethod = new RequestMethod { MethodName = "Crm_FindLinkedInMembers" };
            var request = this.GetRequest(requestMethod);

            request.Add(contactId);
            request.Add(secureUrls);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<LinkedInMember>(0);
        }

        /// <summary>
        /// Get LinkedIn Company Record
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="secureUrls"></param>
        /// <returns></returns>
        public LinkedInCompany GetLinkedInCompany(Guid companyId, bool secureUrls)
        {
            var requestMethod = new RequestMethod { MethodName = "Crm_GetLinkedInCompany" };
            var request = this.GetRequest(requestMethod);

            request.Add(companyId);
            request.Add(secureUrls);
            var response = this.Request(request);
            this.HandleResponse(response);
            // The `as` cast yields null when the first response value is not a LinkedInCompany.
            return response.Get(0) as LinkedInCompany;
        }

        /// <summary>
        /// Find LinkedIn Company Records
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="secureUrls"></param>
        /// <returns></returns>
        public LinkedInCompany[] FindLinkedInCompany(Guid companyId, bool secureUrls)
        {
            var requestMethod = new RequestMethod { MethodName = "Crm_FindLinkedInCompanies" };
            var request = this.GetRequest(requestMethod);

            request.Add(companyId);
            request.Add(secureUrls);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<LinkedInCompany>(0);
        }

        #endregion

        #region Test Connection



        /// <summary>
        /// Determines whether this instance is connected to Mesa server 
        /// </summary>
        /// <returns>true if success, false otherwise.</returns>
        public bool IsLoggedIn()
        {
            // Check the session.
            if (this._sessionId == Guid.Empty)
            {
                return false;
            }

            var requestMethod = new RequestMethod
            {
                MethodName = "Get_GetServerSetting",
            };

            var request = this.GetRequest(requestMethod);
            // The setting is requested only to probe whether the session still works. Its value is
            // never read.
            request.Add("EnterpriseServerId");
            var response = this.Request(request);

            // The call goes through without HandleResponse, so server errors come back here
            // instead of being thrown. Only error code 52 or error text containing "no sql
            // response" (matched in lower case) counts as logged out. Any other error, or a
            // successful reply, returns true.
            return
                response.ErrorCode != 52 && // session invalid
                !(!string.IsNullOrEmpty(response.ErrorText) && response.ErrorText.ToLower().Contains("no sql response"));
        }

        #endregion

        #region User Permissions

        /// <summary>
        /// Determines whether the currently logged in user has the specified permissions.
        /// </summary>
        /// <param name="permission"></param>
        /// <returns>
        /// 	<c>true</c> if the currently logged in user has the specified permissions; otherwise, <c>false</c>.
        /// </returns>
        public bool HasPermissions(UserPermissions permission)
        {
            var requestMethod = new RequestMethod
            {
                MethodName = "Get_VerifyUserPermission",
            };

            var request = this.GetRequest(requestMethod);
            // The permission is sent as its integer value, so renumbering UserPermissions changes
            // what is checked.
            request.Add((int)permission);
			var response = this.Request(request);
			this.HandleResponse(response);
			
			// An unreadable or missing value counts as no permission.
			return NorleNiaBase.ParseBoolean(response[0], false);
        }


        /// <summary>
        /// Gets User Paid Feature License from parameter setting by licence type number.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns>licence status</returns>
		public bool GetUserPaidFeatureLicense(int licenseType)
		{
			var requestMethod = new RequestMethod
			{
				MethodName = "Get_GetUserPaidFeatureLicense",
			};

			var request = this.GetRequest(requestMethod);
			request.Add(licenseType);
			var response = this.Request(request);
			this.HandleResponse(response);

			// An unreadable or missing value counts as unlicensed.
			return NorleNiaBase.ParseBoolean(response[0], false);
		}



		/// <summary>
		/// Gets User Per-User Permission from parameter setting by key
		/// </summary>
		/// <param name="permissionkey"></param>
		/// <param name="permissionSubKey"></param>
		/// <returns>licence status</returns>
		public bool GetPerUserPermission(string permissionkey, string permissionSubKey)
		{
			var requestMethod = new RequestMethod
			{
				MethodName = "Get_GetPerUserPermission",
			};

			var request = this.GetRequest(requestMethod);			
			request.Add(permissionkey);
            request.Add(permissionSubKey);
			var response = this.Request(request);
			this.HandleResponse(response);

			// An unreadable or missing value counts as not permitted.
			return NorleNiaBase.ParseBoolean(response[0], false);
		}
		#endregion

		#region Mark as Inactive/Active

		/// <summary>
		/// Sets the CRM object as reference and not inactive, or inactive.
		/// </summary>
		/// <param name="objectId">The object ID.</param>
		/// <param name="inactive">Whether or not the item is to be inactive.</param>
		public void SetTemplateInactive(Guid objectId, bool inactive)
		{
			const string methodName = "Set_MemorizedItemDetailInactive";

			var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });

			request.Add(objectId);
			// As with SetInactive, one call handles both directions through the flag.
			request.Add(inactive);

			var response = this.Request(request);

			this.HandleResponse(response);
		}

		/// <summary>
		/// Sets the CRM object as not inactive in the Tabular View depending on a boolean value upon save.
		/// </summary>
		/// <param name="objectId">The object ID.</param>
		/// <param name="inactive">Whether or not the item is to be appear as inactive in the Tabular View.</param>
		public void SetInactive(Guid objectId, bool inactive)
		{
			const string methodName = "Set_MesaObjectSetInactive";

			var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });

			request.Add(objectId);
			// A single flag sets or clears the inactive state, so the same call both deactivates
			// and reactivates.
			request.Add(inactive);

			var response = this.Request(request);

			this.HandleResponse(response);
		}

		#endregion

		#region Activity

		/// <summary>
		/// Completes the activity.
		/// </summary>
		/// <param name="activityId">The activity id.</param>
		/// <param name="status">The status.</param>
		/// <param name="completeDate">Not formatted.  Just universal date.</param>
        /// <param name="historyText"></param>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="minorErrorsList">The minor errors list.</param>
        /// <param name="occurrenceDate"></param>
        /// <param name="onlyValidate"></param>
		/// <returns></returns>
		public bool CompleteActivity
            (Guid activityId, 
            string status,
			string completeDate, 
            string historyText,
            out string errorMessage, 
            out string[] minorErrorsList, 
            string occurrenceDate = null, 
            bool onlyValidate = false)
		{
			var requestMethod = new RequestMethod
			                    	{
			                    		MethodName = "Crm_CompleteActivity",
			                    		RequestType = RequestType.Set
			                    	};

			var request = this.GetRequest(requestMethod);

			request.Add(activityId);
			request.Add(status);
            // historyText is sent before completeDate, the reverse of their order in the method
            // signature. The server receives them by position, so keep this order.
            request.Add(historyText);
            request.Add(completeDate);
            request.Add(occurrenceDate);
			// The flag is passed through as given. Per the parameter summary, only the validation
			// path fills the error outputs meaningfully.
			request.Add(onlyValidate);

			var response = this.Request(request);

			this.HandleResponse(response);

            // The result is spread over three response slots: slot 0 is the validation flag, slot
            // 1 the error text, slot 2 the minor errors. A missing or unparsable flag reads as
            // false.
            var validate = NorleNiaBase.ParseBoolean(response[0], false);
            errorMessage = NorleNiaBase.ParseString(response[1], false);
            

			// GetArray reads slot 2 as the minor error strings.
			minorErrorsList = response.GetArray<string>(2);

			return validate;
		}

		/// <summary>
		/// Reopens the activity.
		/// </summary>
		/// <param name="activityId">The activity id.</param>
		public void ReopenActivity(Guid activityId)
		{
			var requestMethod = new RequestMethod
			{
				MethodName = "Crm_ReopenActivity",
				RequestType = RequestType.Set
			};

			var request = this.GetRequest(requestMethod);

			request.Add(activityId);

			var response = this.Request(request);

			this.HandleResponse(response);
		}

		#endregion

		#region Related Filter

		/// <summary>
		/// Gets the RelatedFilter information for the specified object type.
		/// </summary>
		/// <param name="objectType"></param>
		/// <returns></returns>
		public RelatedFilterModel GetRelatedFilter(int objectType)
		{
			var requestMethod = new RequestMethod
			{
				MethodName = "Crm_TabularViewGetFilter",
			};

			var request = this.GetRequest(requestMethod);

			request.Add(objectType);

			var response = this.Request(request);

			this.HandleResponse(response);

			// The three flags come back in fixed response slots 0, 1 and 2 and map to inactive,
			// from-linked and completed. Each one falls back to false if missing or unparsable.
			// ObjectType echoes the argument rather than a server value.
			return new RelatedFilterModel()
			{
				ObjectType = objectType,
				ShowInactive = NorleNiaBase.ParseBoolean(response[0], false),
				ShowFromLinked = NorleNiaBase.ParseBoolean(response[1], false),
				ShowCompleted = NorleNiaBase.ParseBoolean(response[2], false)
			};
		}

		/// <summary>
		/// Sets the RelatedFilter information for the specified object type.
		/// </summary>
		/// <param name="filter"></param>
		public void SetRelatedFilter(RelatedFilterModel filter)
		{
			// A null filter is ignored silently; no request is sent.
			if (filter == null) return;

			var requestMethod = new RequestMethod
			{
				MethodName = "Crm_TabularViewSetFilter",
				RequestType = RequestType.Set
			};

			var request = this.GetRequest(requestMethod);

			// The flags are written in the same slot order that GetRelatedFilter reads them back.
			request.Add(filter.ObjectType);
			request.Add(filter.ShowInactive);
			request.Add(filter.ShowFromLinked);
			request.Add(filter.ShowCompleted);

			var response = this.Request(request);

			this.HandleResponse(response);
		}

		#endregion

		#region HomePageManagement

		/// <summary>
		/// Gets the home page layout.
		/// </summary>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="layoutId">The layout ID identifier.</param>
		/// <returns>The layout.</returns>
		public IFormLayout GetHomePageLayout(int objectType, int layoutId)
		{
			const string methodName = "Crm_GetHomePageLayout";

			var request = this.GetRequest(new RequestMethod { MethodName = methodName });

			request.Add(objectType);
			request.Add(layoutId);

			var response = this.Request(request);

			this.HandleResponse(response);

			// The `as` cast yields null if the first response value is not a layout.
			return response[0] as IFormLayout;
		}

		/// <summary>
		/// Saves the given layout to the server's store of layout data.
		/// </summary>
        /// <param name="layout">The layout to save.</param>
		/// <returns>The pageId of the layout saved.</returns>
		public int SaveHomePageLayout(IFormLayout layout)
		{
			const string methodName = "Crm_SaveHomePageLayout";

			var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });

			request.Add(layout);

			var response = this.Request(request);

			this.HandleResponse(response);

			// Returns -1 when the server value cannot be read as an integer, so callers can tell a
			// failed save from a real page id.
			return NorleNiaBase.ParseInteger(response[0], -1);
		}

		/// <summary>
		/// Gets the home page layout list.
		/// </summary>
		/// <returns></returns>
		public IFormLayout[] GetHomePageLayoutList()
		{
			var request = this.GetRequest("Crm_GetHomePageLayoutList");

			var response = this.Request(request);

			this.HandleResponse(response);

			return response.GetArray<IFormLayout>(0);
		}

        /// <summary>
        /// Checks the find results exists.
        /// </summary>
        public void CheckFindResultsExists()
        {
            const string methodName = "Crm_CheckFindResultsExists";
            // Sent as a set request with no arguments. Only HandleResponse reacts to the result,
            // so a failure surfaces as an exception from there.
            var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });
            var response = this.Request(request);
            this.HandleResponse(response);
        }

		#endregion

		#region Tabular Views

		/// <summary>
		/// Gets custom view information for the given object type.
		/// </summary>
		/// <param name="objectType">The object type to get views for.</param>
		/// <param name="viewType">Whether to get Company Related, All Contacts/Prospects Related, or Individual Related custom views.</param>
		/// <returns>An array of CustomViewInfo structures containing the views for the object type/view type combination if present.</returns>
		public CustomViewInfo[] GetCustomViews(int objectType, TabularViewType viewType)
		{
			const string methodName = "Crm2_GetCustomViews";

			var request = this.GetRequest(new RequestMethod { MethodName = methodName });

			request.Add(objectType);
			// The enum goes over the wire as its integer value, so renumbering TabularViewType
			// changes what the server receives.
			request.Add((int)viewType);

			var response = this.Request(request);

			this.HandleResponse(response);

            // GetArray reads the first response value as an array of views.
            return response.GetArray<CustomViewInfo>(0);
		}

        #endregion

        #region Data View

        /// <summary>
        /// Gets the stored queries for a specific object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="getPublicQueries">If true, only gets the public queries for the object.</param>
        /// <returns>A list of the queries available.</returns>
        public StoredQueryInfo[] GetStoredQueries(int objectType, bool getPublicQueries)
        {
            const string methodName = "Get_DataViewQueryList";

            var request = this.GetRequest(new RequestMethod { MethodName = methodName });

            request.Add(objectType);
            request.Add(getPublicQueries);

            var response = this.Request(request);

            this.HandleResponse(response);

            return response.GetArray<StoredQueryInfo>(0);
        }

        #endregion

        #region CRM Charts / Widgets

        /// <summary>
        /// Gets all the CRM charts by object type.
        /// </summary>
        /// <param name="objectType">Object types</param>
        /// <returns>Returns the list of the charts created by object type</returns>
        public MesaChartSettingsBase[] GetAllChartsByObjectType(int objectType)
        {
            const string methodName = "Get_AllChartsByObjectType";

            var request = this.GetRequest(new RequestMethod { MethodName = methodName });

            request.Add(objectType);

            var response = this.Request(request);

            this.HandleResponse(response);

            return response.GetArray<MesaChartSettingsBase>(0);
        }

        /// <summary>
        /// Gets the chart settings base.
        /// </summary>
        /// <param name="chartId">The chart identifier.</param>
        /// <returns>Return the chart settings</returns>
        public MesaChartSettingsBase GetChartSettingsBase(Guid chartId)
        {
            const string methodName = "Get_GetChartSettingsBase";

            var request = this.GetRequest(new RequestMethod { MethodName = methodName });

            request.Add(chartId);

            var response = this.Request(request);

            this.HandleResponse(response);

            // The `as` cast yields null if the first response value is not chart settings.
            return response.Get(0) as MesaChartSettingsBase;
        }

        #endregion

        /// <summary>
        /// Saves custom views for the last object type/view type combination.
        /// </summary>
        /// <param name="objectType">The object type the custom views are associated with.</param>
        /// <param name="viewType">Whether to get Company Related, All Contacts/Prospects Related, or Individual Related custom views.</param>
        /// <param name="customViewList">A list of CustomViewInfo structures to add in case they don't exist, otherwise update or delete them as necessary</param>
        /// <param name="isDefaultList">IsDefaultList</param>
        public void SaveCustomViews(int objectType, TabularViewType viewType,
                                    CustomViewInfo[] customViewList, bool isDefaultList)
        {
            const string methodName = "Crm_TabularViewSave";

            var request = this.GetRequest(new RequestMethod { MethodName = methodName, RequestType = RequestType.Set });

            request.Add(objectType);
            // The enum goes in as an integer, matching GetCustomViews.
            request.Add((int)viewType);
            // The whole list goes in one request. Per the summary, the server adds, updates or
            // deletes views from it, so the list is treated as the full set for this object type
            // and view type.
            request.Add(customViewList);
            request.Add(isDefaultList);

            var response = this.Request(request);

            this.HandleResponse(response);
        }

        #region Dashboard Widgets

        /// <summary>
        /// Add chart widget to the client portal and/or dashboard
        /// </summary>
        /// <param name="formLayoutId">formLayoutId</param>
        /// <param name="chartId">chartId</param>
        public void AddChartWidgetToDashboard(int formLayoutId, Guid chartId)
        {
            var request = this.GetRequest("Crm_AddChartWidgetToDashboard", RequestType.Set);
            request.Add(formLayoutId);
            request.Add(chartId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Add formula widget to the client portal and/or dashboard
        /// </summary>
        /// <param name="formLayoutId">formLayoutId</param>
        /// <param name="formulaId">formulaId</param>
        public void AddFormulaWidgetToDashboard(int formLayoutId, int formulaId)
        {
            var request = this.GetRequest("Crm_AddFormulaWidgetToDashboard", RequestType.Set);
            request.Add(formLayoutId);
            request.Add(formulaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Adds calendar widget to dashboard
        /// </summary>
        /// <param name="formLayoutId">Dashboard formlayout id</param>
        /// <param name="isAppointmentWidget">Is appointment widget</param>
        public void AddCalendarWidgetToDashboard(int formLayoutId, bool isAppointmentWidget)
        {
            var request = this.GetRequest("Crm_AddCalendarWidgetToDashboard", RequestType.Set);
            request.Add(formLayoutId);
            // The flag picks the kind of calendar widget. The same layout id may receive either
            // kind.
            request.Add(isAppointmentWidget);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Validate if widget can be added to dashboard
        /// </summary>
        /// <param name="formLayoutId">formLayoutId</param>
        /// <param name="chartId">chartId</param>
        /// <param name="formulaId">formulaId</param>
        /// <param name="isAppointmentsWidget">Is appointment widget</param>
        /// <returns>Returns validation message</returns>
        public string ValidateAddWidgetToDashboard(int formLayoutId, Guid chartId, int formulaId = -1, bool isAppointmentsWidget = false)
        {
            // chartId is always sent, even for formula or calendar checks. formulaId defaults to
            // -1 when no formula is involved.
            var request = this.GetRequest("Get_ValidateAddWidgetToDashboard", RequestType.Get);
            request.Add(formLayoutId);
            request.Add(chartId);
            request.Add(formulaId);
            request.Add(isAppointmentsWidget);
            var response = this.Request(request);
            this.HandleResponse(response);
            // ParseString turns the first response value into the validation message.
            return NorleNiaBase.ParseString(response.Get(0));
        }

        #endregion

        #region Search

        /// <summary>
        /// Gets the ObjectTypeSearch settings for the passed in object type.
        /// </summary>
        /// <param name="objectType">Object type list of ObjectTypeSearch to retrieve.</param>
        /// <param name="isGlobalConflictCheck">Indicates whether this search is only for the globalConflictCheck</param>
        /// <returns>ObjectTypeSearchSetting containing the list of field settings and a value indicating whether or not to use a custom list view.</returns>
        public ObjectSearchSettings GetObjectTypeSearchSettings(int objectType, bool isGlobalConflictCheck = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetObjectTypeSearchSettings" });

            request.Add(objectType);
            request.Add(isGlobalConflictCheck);
            var response = this.Request(request);

            this.HandleResponse(response);

            // The `as` cast returns null if the first response value is not ObjectSearchSettings.
            return response.Get(0) as ObjectSearchSettings;
        }

        /// <summary>
        /// Sorts the search criteria object types.
        /// </summary>
        /// <param name="sortedObjectTypes">The sorted object types.</param>
        public void SortSearchObjects(int[] sortedObjectTypes)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_UpdateObjectTypeSearchOrder", RequestType = RequestType.Set });

            // The array order is the new search order, so callers must pass the types already
            // sorted.
            request.Add(sortedObjectTypes);

            var response = this.Request(request);

            this.HandleResponse(response);
        }

        /// <summary>
        /// Saves the field search settings by object type.
        /// </summary>
        /// <param name="objectType">Object Type to update.</param>
        /// <param name="fieldIds">Field IDs in order to update.</param>
        public void SaveFieldSearchSettings(int objectType, string[] fieldIds)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_SaveFieldSearchSettings", RequestType = RequestType.Set });

            request.Add(objectType);
            // The field ids are sent in array order, which per the summary is the order they are
            // saved in.
            request.Add(fieldIds);

            var response = this.Request(request);

            this.HandleResponse(response);
        }

        #endregion
    }
}
