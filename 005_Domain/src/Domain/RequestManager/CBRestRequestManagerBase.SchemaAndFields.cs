/*
 * Forwards domain calls for schema, field, search, security, file, prebill, portal and secure chat
 * data to a remote API, each method following the same sequence. A method builds a CBAPIRequest
 * through GetRequest from a server method name, optionally with a request type, then adds its
 * arguments in the order the server reads them. It sends the request with Request and passes the
 * CBAPIResponse to HandleResponse before reading any results. Results are read by slot position,
 * so request argument order and response slot indexes must match the server method exactly. Most
 * values go through NorleNiaBase parse helpers with a fallback, and XML slots are converted to
 * DataSets.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
  public partial class CBRestRequestManagerBase : ICBRequestManager
  {
    
    public void PrebillFinalApproval(Guid invoiceId, string approvedString)
    {
      // The invoice id must be added before the approval string because the server reads the
      // arguments by position.
      var request = GetRequest(new RequestMethod { MethodName = "Set_PrebillFinalApproval", RequestType = RequestType.Set });
      request.Add(invoiceId);
      request.Add(approvedString);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Asks for a count without sending any arguments; the parse falls back to 0 when slot 0 is
    /// missing or cannot be read as an integer.
    /// </summary>
    public int GetPrebillLicenseActiveCount()
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetPrebillLicenseActiveCount" });
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseInteger(response[0], 0);
    }

    public void UpdatePrebillApprovalLicenseUsers(List<Guid> users)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Set_UpdatePrebillApprovalLicenseUsers", RequestType = RequestType.Set });
      // The whole list is added as a single argument rather than one argument per user.
      request.Add(users);
      var response = Request(request);
      HandleResponse(response);
    }
    /// <summary>
    /// Sends the invoice id, then the current user id, and reads a flag from slot 0 that defaults
    /// to false when it cannot be parsed.
    /// </summary>
    public System.Boolean CheckForOutsideApprovals(System.Guid invoiceId, System.Guid currentUserId)
    {
      CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_CheckForOutsideApprovals" });
      request.Add(invoiceId);
      request.Add(currentUserId);
      CBAPIResponse response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    public SecureChatDefinition[] GetSecureChatList(Guid userId, Guid objectId)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatList" });
      method.Add(userId);
      method.Add(objectId);
      var response = Request(method);
      HandleResponse(response);
      // Slot 0 is returned as an array of chat definitions with no conversion to a list and no
      // empty fallback.
      return response.GetArray<SecureChatDefinition>(0);
    }

    public SecureChatMessages FindSecureChatIdSenderId(string phoneNumber, string plivoNumber)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Get_FindSecureChatIdSenderId" });
      method.Add(phoneNumber);
      method.Add(plivoNumber);
      var response = Request(method);
      HandleResponse(response);
      // This is a direct cast rather than `as`, so a slot of another type throws
      // InvalidCastException instead of returning null.
      return (SecureChatMessages)response[0];
    }

    public void StoreSMSInSecureChatMessages(SecureChatMessages smsInfo)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Set_StoreSMSInSecureChatMessages", RequestType = RequestType.Set });
      method.Add(smsInfo);
      var response = Request(method);
      HandleResponse(response);
    }

		/// <summary>
		/// Reports failure through the return value instead of throwing: an empty string means
		/// success, and otherwise it holds the exception message. The setting text and the last
		/// update time come back through the ref parameters.
		/// </summary>
		public string GetUserSettings(int settingsType, ref string settingreturn, ref DateTime lastUpdate)
		{
      // Both outputs are reset before the call, so on failure callers see an empty setting and
      // DateTime.MinValue rather than whatever values they passed in.
      settingreturn = "";
      lastUpdate = DateTime.MinValue;

      string errorMessage = string.Empty;

			// The try block also wraps HandleResponse, so a server error becomes the returned
			// message. If the date parse throws after the setting string was read, settingreturn
			// keeps that string.
			try
			{
				var method = GetRequest(new RequestMethod { MethodName = "Get_GetUserSettings" });
        method.Add(settingsType);
        var response = Request(method);
        HandleResponse(response);
				settingreturn = NorleNiaBase.ParseString(response[0], false);
        lastUpdate = NorleNiaBase.ParseDate(response[1]);
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}

			return errorMessage;
    }
    
    /// <summary>
    /// The `as` cast yields null when slot 0 is missing or is not a SchemaObject.
    /// </summary>
    public MesaUtilities.SchemaObject GetSchemaObject(int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetSchemaObject" });
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as SchemaObject;
    }

    public System.Data.DataSet MesaObjectGetCompleteObject(System.Guid mesaObjId)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_MesaObjectGetCompleteObject" });
      request.Add(mesaObjId);
      var response = Request(request);
      HandleResponse(response);
      // Starts with an empty DataSet so callers receive an empty set rather than null when slot 0
      // holds nothing. Otherwise the slot's text is converted from XML.
      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
      return retVal;
    }

    /// <summary>
    /// The object ids and relationship types are each sent as one string and passed through
    /// unchanged.
    /// </summary>
    public System.Data.DataSet MesaObjectGetRelatedObjectByRelationships(string objectIds, string relationshipTypes)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_MesaObjectGetRelatedObjectByRelationships" });
      request.Add(objectIds);
      request.Add(relationshipTypes);
      var response = Request(request);
      HandleResponse(response);
      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
      return retVal;
    }

    /// <summary>
    /// The seven search arguments are added in a fixed order that the server reads by position, so
    /// a new argument must go in the same place on both sides. The result follows the same
    /// empty-DataSet rule as the other XML-returning methods.
    /// </summary>
    public System.Data.DataSet GetObjectFindItems(string searchObjectTypes, int itemType, int maxCount, int wildCardInfo, string find, int sysItemTypeSet, bool findInactive)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetObjectFindItems" });
      request.Add(searchObjectTypes);
      request.Add(itemType);
      request.Add(maxCount);
      request.Add(wildCardInfo);
      request.Add(find);
      request.Add(sysItemTypeSet);
      request.Add(findInactive);
      var response = Request(request);
      HandleResponse(response);
      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
      return retVal;
    }


    /// <summary>
    /// Works like GetObjectFindItems but for a single object type, sending four positional
    /// arguments.
    /// </summary>
    public System.Data.DataSet GetObjectFindBulk(int mesaObjType, int itemType, string find, bool findInactive)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetObjectFindBulk" });
      request.Add(mesaObjType);
      request.Add(itemType);
      request.Add(find);
      request.Add(findInactive);
      var response = Request(request);
      HandleResponse(response);
      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
      return retVal;
    }

    /// <summary>
    /// Reads one chunk of a file. The current MesaFile and the requested byte count are sent, and
    /// three slots come back: slot 0 is the data, slot 1 is a count that falls back to 0, and slot
    /// 2 is a MesaFile that replaces the caller's object. A caller making repeated calls therefore
    /// sends the object returned by the previous call.
    /// </summary>
    public int FileRead(ref MesaFile downloadFile, ref byte[] buffer, int bytesToRead)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_FileRead", RequestType = RequestType.Get });
      request.Add(downloadFile);
      request.Add(bytesToRead);
      var response = Request(request);
      HandleResponse(response);
      // `as` leaves the buffer null when slot 0 is not a byte array, for example when the server
      // sends no data.
      buffer = response[0] as byte[];
      int retVal = NorleNiaBase.ParseInteger(response[1], 0);
      downloadFile = response[2] as MesaFile;
      return retVal;
    }

    /// <summary>
    /// The server name differs from the C# name, and a flag that cannot be parsed counts as not
    /// authorized.
    /// </summary>
    public Boolean GetAuthorizedEdit(Guid objectId, int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_IsAuthorized_Edit" });
      request.Add(objectId);
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);

    }
    /// <summary>
    /// allowRights is sent as a plain integer after the object id and type; a false or missing slot
    /// 0 gives false.
    /// </summary>
    public bool IsAuthorized(Guid objectId, int objectType, int allowRights)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_IsAuthorized" });
      request.Add(objectId);
      request.Add(objectType);
      request.Add(allowRights);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    /// <summary>
    /// Gets bulk security for given objects
    /// </summary>
    /// <param name="securityToCheck">Records to check security against</param>
    /// <returns>A list with all of the parameters from the securityToCheck with non-secure objects removed</returns>
    public List<UserActionRecordSecurityModel> GetIsAuthorizedBulk(List<UserActionRecordSecurityModel> securityToCheck)
    {
      // Build and send the request object
      CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetIsAuthorizedBulk" });
      // The list is sent as an array, and the server's filtered records come back as an array in
      // slot 0.
      request.Add(securityToCheck.ToArray());
      CBAPIResponse response = Request(request);

      // Handle the response
      HandleResponse(response);

      UserActionRecordSecurityModel[] validSecurityRecordsArray = response.GetArray<UserActionRecordSecurityModel>(0);
      // A null array is turned into an empty list, so callers can always enumerate the result.
      if (validSecurityRecordsArray != null) {
        return validSecurityRecordsArray.ToList();
      } else {
        return new List<UserActionRecordSecurityModel>();
      }
    }

    /// <summary>
    /// Parsed as a long with 0 as the fallback, so a missing value reads as a limit of 0.
    /// </summary>
    public long GetEmailSizeLimit()
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetEmailSizeLimit" });
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseLong(response[0], 0);
    }

    public NameGuidType GetNameGuidType(Guid objectid)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Get_GetNameGuidType" });
      method.Add(objectid);
      var response = Request(method);
      HandleResponse(response);
      // Returns null when slot 0 is not a NameGuidType.
      return response[0] as MesaUtilities.NameGuidType;
    }
    /// <summary>
    /// Sends the attachment description with nextByteToRead, so each call asks for the attachment
    /// from a given byte. The MesaFile comes back from slot 0, or null if the slot holds another
    /// type.
    /// </summary>
    public MesaFile EmailAttachmentDownload(EmailAttachmentInfo attachmentToDownload, long nextByteToRead)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Get_EmailAttachmentDownload" });
      method.Add(attachmentToDownload);
      method.Add(nextByteToRead);
      var response = Request(method);
      HandleResponse(response);
      return response[0] as MesaFile;
    }

    /// <summary>
    /// Looks up one schema item by object type and item type; a slot of another type gives null.
    /// </summary>
    public MesaUtilities.SchemaItem ItemGet(int objectType, int itemType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemGet" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as SchemaItem;
    }

    /// <summary>
    /// Resolves a schema item from its field id string instead of from the two type numbers.
    /// </summary>
    public  MesaUtilities.SchemaItem ItemGetFromFieldId(string fieldId)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemGetFromFieldId" });
      request.Add(fieldId);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as SchemaItem;
    }
    /// <summary>
    /// Falls back to -1, not 0, when the control name cannot be matched or parsed.
    /// </summary>
    public int ItemTypeByCtrlName(string ctrlName, int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemTypeByCtrlName" });
      request.Add(ctrlName);
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseInteger(response[0], -1);
    }

    /// <summary>
    /// Any value in slot 0 that cannot be read as a boolean means the subtype is not valid.
    /// </summary>
    public bool IsValidSubType(int objectType, int subType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_IsValidSubType" });
      request.Add(objectType);
      request.Add(subType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    public string SubTypeNameGet(int objectType, int subType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_SubTypeNameGet" });
      request.Add(objectType);
      request.Add(subType);
      var response = Request(request);
      HandleResponse(response);
      // Passing false as the second argument of ParseString is done the same way in every string
      // read in this code.
      return NorleNiaBase.ParseString(response[0], false);
    }

    /// <summary>
    /// The two optional parent arguments are always added, even when null, so the server always
    /// receives four positional values.
    /// </summary>
    public string BuildFieldId(int objectType, int subType, int? parentType = null, int? parentField = null)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_BuildFieldId" });
      request.Add(objectType);
      request.Add(subType);
      request.Add(parentType);
      request.Add(parentField);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseString(response[0], false);
    }

    public  string ItemLabelGet(int objectType, int itemType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemLabelGet" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseString(response[0], false);
    }
    /// <summary>
    /// Unlike the parse helpers used elsewhere, this unboxes slot 0 directly, so a null or non-int
    /// slot throws instead of falling back.
    /// </summary>
    public int ItemCtrlTypeGet(int objectType, int itemType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemCtrlTypeGet" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      return (int)response[0];
    }

    /// <summary>
    /// Each out value starts at -1 and is then read from slots 0 to 2, each falling back to -1 on
    /// its own. For example, a response of [5, 12, null] gives objectType 5, itemType 12 and
    /// parentItemType -1.
    /// </summary>
    public void ParseFieldId(string fieldId, out int objectType, out int itemType, out int parentItemType)
    {
      objectType = -1;
      itemType = -1;
      parentItemType = -1;
      var request = GetRequest(new RequestMethod { MethodName = "Get_ParseFieldId" });
      request.Add(fieldId);
      var response = Request(request);
      HandleResponse(response);
      objectType = NorleNiaBase.ParseInteger(response[0], -1);
      itemType = NorleNiaBase.ParseInteger(response[1], -1);
      parentItemType = NorleNiaBase.ParseInteger(response[2], -1);
    }

    /// <summary>
    /// The table name comes from slot 0 and the column name from slot 1, with empty strings as the
    /// starting values.
    /// </summary>
    public void ItemGetTableInformation(int objectType, int itemType, out string tableName, out string columnName)
    {
      tableName = string.Empty;
      columnName = string.Empty;
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemGetTableInformation" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      tableName = NorleNiaBase.ParseString(response[0], false);
      columnName = NorleNiaBase.ParseString(response[1], false);
    }

    /// <summary>
    /// The slots do not follow the out parameter order: slot 0 holds the returned success flag, and
    /// slots 1 to 3 hold the object type, the field type and the chain. For example, [true, 4, 9,
    /// "a.b"] returns true with fieldObjectType 4, fieldType 9 and chain "a.b".
    /// </summary>
    public bool ParseReportingField(string reportField, out int fieldObjectType, out int fieldType, out string chain)
    {
      fieldObjectType = -1;
      fieldType = -1;
      chain = string.Empty;
      var request = GetRequest(new RequestMethod { MethodName = "Get_ParseReportingField" });
      request.Add(reportField);
      var response = Request(request);
      HandleResponse(response);
      fieldObjectType = NorleNiaBase.ParseInteger(response[1], -1);
      fieldType = NorleNiaBase.ParseInteger(response[2], -1);
      chain = NorleNiaBase.ParseString(response[3], false);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    /// <summary>
    /// Returns true only when slot 0 parses as true.
    /// </summary>
    public bool IsDateWithTime(int objectType, int itemType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_IsDateWithTime" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    public FieldType FieldTypeGet(int objectType, int itemType)
    {
      // Uses the overload of GetRequest that takes the method name and request type directly
      // instead of a RequestMethod object.
      var request = GetRequest("Get_FieldTypeGet", RequestType.Get);
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      FieldType? retVal = (FieldType)response[0];
      return retVal ?? default(FieldType);
    }

    /// <summary>
    /// Copies the array into a new list, so a null or empty slot 0 gives an empty list rather than
    /// null.
    /// </summary>
    public List<SchemaItem> GetLookupFields(int objectType, int lookupType)
    {
      var request = GetRequest("Get_GetLookupFields", RequestType.Get);
      request.Add(objectType);
      request.Add(lookupType);
      var response = Request(request);
      HandleResponse(response);
      SchemaItem[] items = response.GetArray<SchemaItem>(0);
      List<SchemaItem> retVal = new List<SchemaItem>();
      if (items != null && items.Length > 0)
        retVal.AddRange(items);
      return retVal;
    }

    /// <summary>
    /// Follows the same array-to-list rule as GetLookupFields, with only the object type sent.
    /// </summary>
    public List<SchemaItem> GetObjectFormItems(int objectType)
    {
      var request = GetRequest("Get_GetObjectFormItems", RequestType.Get);
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      SchemaItem[] items = response.GetArray<SchemaItem>(0);
      List<SchemaItem> retVal = new List<SchemaItem>();
      if (items != null && items.Length > 0)
        retVal.AddRange(items);
      return retVal;
    }

    /// <summary>
    /// The `as` cast gives null when no date format object is returned.
    /// </summary>
    public Mesa.CBDateFormat GetDefaultDateFormat(int objectType, int itemType)
    {
      var request = GetRequest("Get_GetDefaultDateFormat", RequestType.Get);
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as Mesa.CBDateFormat;
    }

    public PluginInfo GetPluginInfoById(int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetPluginInfoById" });
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as PluginInfo;
    }

    /// <summary>
    /// The server method is named Get_ReadFormulas, and the result is always a list, empty when
    /// nothing comes back.
    /// </summary>
    public List<FormulaModel> ReadForumlas(int objectType, int itemType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ReadFormulas" });
      request.Add(objectType);
      request.Add(itemType);
      var response = Request(request);
      HandleResponse(response);
      FormulaModel[] items = response.GetArray<FormulaModel>(0);
      List<FormulaModel> retVal = new List<FormulaModel>();
      if (items != null && items.Length > 0)
        retVal.AddRange(items);
      return retVal;
    }

    /// <summary>
    /// Converts slot 0 from XML and returns the first table, or null when XmlToDataSet returns
    /// null. There is no empty-DataSet fallback for slot 0 here.
    /// </summary>
    public System.Data.DataTable Get_GetAppRegistry()
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetAppRegistry" });
      var response = Request(request);
      HandleResponse(response);
      var ds = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
      return ds?.Tables[0];
    }

    /// <summary>
    /// Sends four positional arguments and converts slot 0 from XML without the null check that the
    /// search methods use.
    /// </summary>
    public System.Data.DataSet UsersGetRoles(int type, string nameSearchString, bool findInactive, bool getFullRoleDetails)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_UsersGetRoles" });
      request.Add(type);
      request.Add(nameSearchString);
      request.Add(findInactive);
      request.Add(getFullRoleDetails);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
    }

    /// <summary>
    /// Reads default values for one user and object type; allFields is sent as the third positional
    /// argument.
    /// </summary>
    public System.Data.DataSet GetDefaultValues(Guid userId, int objectType, bool allFields)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetDefaultValues" });
      request.Add(userId);
      request.Add(objectType);
      request.Add(allFields);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.XmlToDataSet(response.Get(0).ToString());
    }

    /// <summary>
    /// Integer ids from slot 0 are copied into a new list; a null or empty array gives an empty
    /// list.
    /// </summary>
    public List<int> ItemsGetByCtsType(int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemsGetByCtsType", RequestType = RequestType.Get });
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      List<int> retVal = new List<int>();
      int[] items = response.GetArray<int>(0);
      if (items != null && items.Any())
        retVal.AddRange(items);
      return retVal;
    }

    /// <summary>
    /// Sends the item value as an untyped object after the object type and item type, and parses
    /// the returned id with ParseGuid.
    /// </summary>
    public Guid MesaObjectGetObjectByItemValue(int mesaObjectType, int itemType, object itemValue)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_MesaObjectGetObjectByItemValue", RequestType = RequestType.Get });
      request.Add(mesaObjectType);
      request.Add(itemType);
      request.Add(itemValue);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseGuid(response[0]);
    }

    public bool Get_ItemExists(int objectType, int itemType, Guid objectId, bool isBulkType)
    {
      // nameof makes the server method name the same as this member's name, so renaming the method
      // also changes the call that is sent.
      var request = GetRequest(new RequestMethod { MethodName = nameof(Get_ItemExists), RequestType = RequestType.Get });
      request.Add(objectType);
      request.Add(itemType);
      request.Add(objectId);
      request.Add(isBulkType);
      var response = Request(request);
      HandleResponse(response);
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    /// <summary>
    /// Calls the server method Get_ItemValuesGet despite the C# name, and returns null if slot 0 is
    /// of another type.
    /// </summary>
    public SchemaItemDropDownValues GetAllDropDownValues(int objectType)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_ItemValuesGet", RequestType = RequestType.Get });
      request.Add(objectType);
      var response = Request(request);
      HandleResponse(response);
      return response[0] as SchemaItemDropDownValues;
    }

    /// <summary>
    /// canEdit starts as false and is then read from slot 1, while slot 0 holds the XML data.
    /// </summary>
    public System.Data.DataSet GetObjectData(Guid objectId, out Boolean canEdit)
    {
      canEdit = false;
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetObjectData", RequestType = RequestType.Get });
      request.Add(objectId);
      var response = Request(request);
      HandleResponse(response);
      canEdit =NorleNiaBase.ParseBoolean( response[1], false);
      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());

      return retVal;
    }

    /// <summary>
    /// Pages through lookup results. The current lookupId and the paging arguments are sent;
    /// rowCount is not sent, only overwritten. After the call, slot 1 gives rowCount, falling back
    /// to 0, and slot 2 replaces lookupId, so a caller that keeps the returned id sends it on the
    /// next page request.
    /// </summary>
    public System.Data.DataSet LookupGetObjectsOutlook(ref Guid lookupId, int objectType, int startRow, int pageSize, string search, bool bAsc, bool bGetLastRow, ref int rowCount)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_LookupGetObjectsOutlook", RequestType = RequestType.Get });
      request.Add(lookupId);
      request.Add(objectType);
      request.Add(startRow);
      request.Add(pageSize);
      request.Add(search);
      request.Add(bAsc);
      request.Add(bGetLastRow);
      var response = Request(request);
      HandleResponse(response);

      System.Data.DataSet retVal = new System.Data.DataSet();
      if (response.Get(0) != null)
        retVal = NorleNiaBase.XmlToDataSet(response.Get(0).ToString());

      rowCount = NorleNiaBase.ParseInteger(response[1], 0);
      lookupId = NorleNiaBase.ParseGuid(response[2]);

      return retVal;
    }

    /// <summary>
    /// The parent object is related to every entry in relationString in one call.
    /// </summary>
    public void MesaObjectSetMultipleRelationships(Guid parentObject, string relationString)
    {
      var request = GetRequest("Set_MesaObjectSetMultipleRelationships", RequestType.Set);
      request.Add(parentObject);
      request.Add(relationString);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Sends only the maximum date, so the server decides which entries fall before it.
    /// </summary>
    public void AuditLogClearLog(System.DateTime maxDate)
    {
      var request = GetRequest("Set_AuditLogClearLog", RequestType.Set);
      request.Add(maxDate);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Sets one field value across the objects listed in objectIds; the value is sent untyped as
    /// the last positional argument.
    /// </summary>
    public void SetFieldValues(string objectIds, int objectType, int parentFieldType, int itemType, object value)
    {
      var request = GetRequest("Set_SetFieldValues", RequestType.Set);
      request.Add(objectIds);
      request.Add(objectType);
      request.Add(parentFieldType);
      request.Add(itemType);
      request.Add(value);
      var response = Request(request);
      HandleResponse(response);
    }

    public void MesaObjectSetSubType(Guid mesaObjId, int subType)
    {
      var request = GetRequest("Set_MesaObjectSetSubType", RequestType.Set);
      request.Add(mesaObjId);
      request.Add(subType);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// The relate flag is sent after both ids and selects whether the objects are related or
    /// unrelated.
    /// </summary>
    public void MesaObjectRelate(Guid mesaObjId1, Guid mesaObjId2, bool relate)
    {
      var request = GetRequest("Set_MesaObjectRelate", RequestType.Set);
      request.Add(mesaObjId1);
      request.Add(mesaObjId2);
      request.Add(relate);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Sends no arguments; HandleResponse is still needed to surface server errors.
    /// </summary>
    public void UsersCreateContacts()
    {
      var request = GetRequest("Set_UsersCreateContacts", RequestType.Set);
      var response = Request(request);
      HandleResponse(response);
    }

    public void ObjectSetAs(int objectType, int itemType, Guid parentObjectID, Guid objectID)
    {
      var request = GetRequest("Set_ObjectSetAs", RequestType.Set);
      request.Add(objectType);
      request.Add(itemType);
      request.Add(parentObjectID);
      request.Add(objectID);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Sent as a Set request even though it returns data, a CBKeyValuePair from slot 0, or null if
    /// the slot holds another type.
    /// </summary>
    public CBKeyValuePair CheckForPortalFolder(Guid objectId)
    {
      var request = GetRequest("Set_CheckForPortalFolder", RequestType.Set);
      request.Add(objectId);
      var response = Request(request);
      HandleResponse(response);
      return response.Get(0) as CBKeyValuePair;
    }

    public void SetPortalFileRevisionNumber(Guid objectId)
    {
      // Sends only the object id, so the server determines the new revision number.
      var request = GetRequest("Set_PortalFileRevisionNumber", RequestType.Set);

      request.Add(objectId);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Returns the member array from slot 0 for the given chat, sending the sender's id second.
    /// </summary>
    public SecureChatMember[] FindOtherSecureChatMembers(Guid chatGuid, Guid senderGuid)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Get_FindOtherSecureChatMembers" });
      method.Add(chatGuid);
      method.Add(senderGuid);
      var response = Request(method);
      HandleResponse(response);
      return response.GetArray<SecureChatMember>(0);
    }

    /// <summary>
    /// Sends four positional arguments, with senderId last even though userId is first.
    /// </summary>
    public void CreateSecureChatSMSNotification(Guid userId, Guid chatGuid, string textMessage, Guid senderId)
    {
      var method = GetRequest(new RequestMethod { MethodName = "Set_CreateSecureChatSMSNotification", RequestType = RequestType.Set });
      method.Add(userId);
      method.Add(chatGuid);
      method.Add(textMessage);
      method.Add(senderId);

      var response = Request(method);
      HandleResponse(response);
    }

    public SecureChatThreadInformation GetSecureThreadMessagesAndMembers(Guid chatGuid, Guid userId)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureThreadMessagesAndMembers" });
      request.Add(chatGuid);
      request.Add(userId);
      var response = Request(request);
      HandleResponse(response);
      // A direct cast, so a slot 0 value of another type throws InvalidCastException.
      return (SecureChatThreadInformation)response[0];
    }

    public bool GetSecureChatMuted(Guid userId, Guid chatGuid)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMuted" });
      request.Add(userId);
      request.Add(chatGuid);
      var response = Request(request);
      HandleResponse(response);
      // Muted status falls back to false when slot 0 is missing or cannot be parsed.
      return NorleNiaBase.ParseBoolean(response[0], false);
    }

    public void SetSecureChatMuted(Guid userId, Guid chatGuid, bool chatMuted)
    {
      var request = GetRequest(new RequestMethod { MethodName = "Set_SetSecureChatMuted", RequestType = RequestType.Set });
      request.Add(userId);
      request.Add(chatGuid);
      request.Add(chatMuted);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// The UTC date is added before the local date, the reverse of the parameter order, because the
    /// server reads them by position in that order.
    /// </summary>
    public void SetSaveSecureChatWebMessage(Guid chatGuid, string text, string localDate, string utcDate, string url)
    {
      var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_SendSecureChatMessage" });
      request.Add(chatGuid);
      request.Add(text);
      request.Add(utcDate);
      request.Add(localDate);
      request.Add(url);
      var response = Request(request);
      HandleResponse(response);
    }

    /// <summary>
    /// Builds a three-member thread. When objectType is 3 or 4, the current object goes first with
    /// the phone number and the linked object second; otherwise the two swap places and the linked
    /// object gets the phone number. For example, objectType 3 puts currentObject in members[0],
    /// and objectType 7 puts linkedObject there. The current user is always members[2] with type 1.
    /// </summary>
    public Guid SetCreateSecureChatThread(Guid currentUser, Guid currentObject, int objectType, Guid linkedObject, int linkedObjectType, string phoneNumber)
    {
      var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_CreateSecureChatFromContact"});
      var members = new SecureChatMember[3];
      if (objectType == 3 || objectType == 4)
      {
        // Each member timestamp is DateTime.UtcNow formatted by ToString, which uses the current
        // culture's format.
        members[0] = new SecureChatMember(Guid.Empty, currentObject, objectType, DateTime.UtcNow.ToString(), phoneNumber, false, "");
        members[1] = new SecureChatMember(Guid.Empty, linkedObject, linkedObjectType, DateTime.UtcNow.ToString(), "", false, "");
      }
      else
      {
        members[0] = new SecureChatMember(Guid.Empty, linkedObject, linkedObjectType, DateTime.UtcNow.ToString(), phoneNumber, false, "");
        members[1] = new SecureChatMember(Guid.Empty, currentObject, objectType, DateTime.UtcNow.ToString(), "", false, "");
      }

      members[2] = new SecureChatMember(Guid.Empty, currentUser, 1, DateTime.UtcNow.ToString(), "", false, "");
      request.Add(members);
      var response = Request(request);
      HandleResponse(response);
      // The id of the new thread is parsed from slot 0 with ParseGuid.
      return NorleNiaBase.ParseGuid(response[0]);
    }
  }
}
