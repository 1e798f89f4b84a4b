/*
 * Serves a job-board front end: it validates application submissions (reCAPTCHA first, then
 * required fields), runs and pages job searches against a backend through ICBRequestManager, and
 * fills in missing request parameters. The constructor merges server-side job settings into the
 * search settings, and those settings then drive the search fields, the display fields fetched and
 * the model handed to the view. FilterListOfJobs builds a stored query once and writes the
 * result-set id and row count back into JobParams. Later calls carrying that id skip the query and
 * page through the stored set via GetListOfJobs, which GetJobById also uses to fetch one object by
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Models;
using MesaUtilities;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Configuration;

namespace Domain.GalreTec
{
    public class JobListHelper
    {
        /// <summary>
        /// Backend gateway used for server settings, stored queries, result-set paging and
        /// duplicate lookups.
        /// </summary>
        private ICBRequestManager _requestManager;
        /// <summary>
        /// Holds display fields, allowed domains and, after construction, the server-fetched
        /// Settings block that every search and model method reads.
        /// </summary>
        private Models.JobOrderSearchSettings _settings;
        /// <summary>
        /// Maps the JSON reply of the reCAPTCHA verification call; the JsonProperty names match the
        /// reply's "success" and "error-codes" keys.
        /// </summary>
        public class RecaptchaValidationResult
        {
            /// <summary>
            /// Starts as failed, so a reply lacking "success" is treated as a failed check.
            /// </summary>
            public RecaptchaValidationResult() { this.Succeeded = false; }
            [JsonProperty("error-codes")]
            public List<string> ErrorMessages { get; set; }
            [JsonProperty("success")]
            public bool Succeeded { get; set; }
            public string GetErrorMessagesString()
            {
                // Joins the codes with HTML line breaks for display; ErrorMessages must be
                // non-null, which JobSubmissionValid checks before calling this.
                return String.Join("<br/>", this.ErrorMessages.ToArray());
            }
        }

        /// <summary>
        /// Order matters: _settings must be assigned before its Settings property is replaced with
        /// the server copy, and the other methods read ObjectType, SearchFields and similar values
        /// from that replaced block.
        /// </summary>
        public JobListHelper(Models.CBInfo cbSettings, ICBRequestManager requestManager)
        {
            this._requestManager = requestManager;
            this._settings = cbSettings.JobOrderSearchSettings;

            // Overwrite the cb helper script settings with server settings
            this._settings.Settings = _requestManager.GetServerSettings<MesaUtilities.JobOrderSettings>();
        }

        /// <summary>
        /// Returns true only when every check passes; errMsg is reset and collects one HTML line
        /// per failure. The required-field checks run only after reCAPTCHA succeeds, so a missing
        /// or failed captcha reports just that one problem even when other fields are empty.
        /// </summary>
        public bool JobSubmissionValid(JobParams param, ref string errMsg)
        {

            bool bRtn = true;
            errMsg = string.Empty;

            // perform all validations
            if (String.IsNullOrEmpty(param.ReCaptcha))
            {
                errMsg += " -- I'm not a robot, not checked.<br />";
                bRtn = false;
            }
            else
            {
                var recaptchaResult = recaptchaValidate(param.ReCaptcha, param.ClientIp);
                if (!recaptchaResult.Succeeded)
                {
                    // When the verification reply has no error codes, the line is just "-- "
                    // followed by a break.
                    errMsg += "-- " + (recaptchaResult.ErrorMessages == null ? null : recaptchaResult.GetErrorMessagesString()) + "<br />";
                    bRtn = false;
                }
                else
                {
                    // did the user click on an apply button?
                    if (String.IsNullOrEmpty(param.id))
                    {
                        errMsg += " -- A job is not selected.<br />";
                        bRtn = false;
                    }

                    // make sure all the necessary items are completed
                    if (String.IsNullOrEmpty(param.FullName))
                    {
                        errMsg += " -- Full name is missing.<br />";
                        bRtn = false;
                    }

                    // email/phone
                    if (String.IsNullOrEmpty(param.Email))
                    {
                        errMsg += " -- Email address is missing.<br />";
                        bRtn = false;
                    }
                    else if (!Regex.IsMatch(param.Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                        RegexOptions.IgnoreCase))
                    {
                        errMsg += String.Format(" -- Email '{0}' is invalid.<br />", param.Email);
                        bRtn = false;
                    }

                    if (String.IsNullOrEmpty(param.PrimaryPhone))
                    {
                        errMsg += " -- Primary phone number is missing.<br />";
                        bRtn = false;
                    }

                    // Fails both when Resume is empty and when its first entry is null.
                    if (param.Resume.FirstOrDefault() == null)
                    {
                        errMsg += " -- Resume not selected.<br />";
                        bRtn = false;
                    }

                }

            }

            // Adds a heading before the collected lines only when at least one check failed; on
            // success errMsg stays empty.
            if (!bRtn)
            { errMsg = String.Format("Submission failed due to the following reason(s):<br />{0}", errMsg); }

            return bRtn;
        }

        public BasicObject GetJobById(JobParams param)
        {
            // Uses the single-object path of GetListOfJobs, so the result carries only the
            // configured display fields; FirstOrDefault yields null when nothing comes back.
            Guid jobId = NorleNia.ParseGuid(param.id);
            return GetListOfJobs(ref param, jobId).FirstOrDefault();
        }

        /// <summary>
        /// Wraps each object in a Job; a null list gives an empty array rather than null.
        /// </summary>
        public Job[] GetJobsFromBasicObject(List<BasicObject> basicObjects)
        {
            List<Job> returnArray = new List<Job>();
            if (basicObjects != null)
            {
                foreach (var jobObject in basicObjects)
                {
                    returnArray.Add(new Job(jobObject));
                }
            }
            return returnArray.ToArray();
        }
        /// <summary>
        /// Builds the Settings dictionary keyed by each display field's Key and copies the object
        /// types, search fields and conversion id from the server settings onto the model; a
        /// repeated Key makes Dictionary.Add throw.
        /// </summary>
        public JobsModel AddSettings(JobsModel jobsmodel)
        {

            jobsmodel.Settings = new Dictionary<string, SettingDetail>();
            foreach (var fld in _settings.DisplayFields)
            {
                jobsmodel.Settings.Add(fld.Key, new SettingDetail(fld.Label, fld.ItemType, fld.ShowInFind, fld.ShowInDetail, fld.LabelStyle, fld.ValueStyle));
            }
            jobsmodel.ObjectType = _settings.Settings.ObjectType;
            jobsmodel.ObjectToCreate = _settings.Settings.ObjectToCreate;
            jobsmodel.LinkedObject = new JobsLinkedObject() { ObjectType = _settings.Settings.LinkedObjectType };
            jobsmodel.LineItemObject = _settings.Settings.LineItemObject;
            jobsmodel.SearchFields = _settings.Settings.SearchFields;
            jobsmodel.IndeedConversionId = _settings.Settings.IndeedConversionId;
            return jobsmodel;
        }
        // find potential applicants
        public List<Guid> FindDuplicate(int objectType, string email)
        {
            var items = new List<Guid>();
            // The search always runs against object type 7, while the caller's objectType is
            // passed as the last argument of the field search.
            int objectTypeForSearch = 7;

            CBKeyValuePairCollection params1 = new CBKeyValuePairCollection();
            // The email is the only search value, keyed by the field id string "1259", and the
            // search is run as OR.
            params1.Add(1259.ToString(), email);

            // Default used when no search runs; the RowCount check below decides whether any
            // objects are fetched.
            ListFilterResults listResults = new ListFilterResults(System.Guid.Empty, -1);

            if (!MesaUtilities.NorleNia.CollectionIsNullOrEmpty(params1))
            {
                listResults = _requestManager.GetObjectsByFieldsAndValues(
                    objectTypeForSearch,
                    params1,
                    SearchType.OR,
                    objectType);
            }

            // Fetches every matching row in one page by using the row count as page size from
            // start index 1, then collects the object ids; no match gives an empty list.
            if (listResults.RowCount > 0)
            {
                ObjectListRequest listRequest = new ObjectListRequest()
                {
                    ResultsId = NorleNia.ParseGuid(listResults.ResultsId),
                    ObjectType = objectTypeForSearch,
                    StartIndex = 1,
                    PageSize = listResults.RowCount
                };

                var objListResults = _requestManager.ObjectListRequest(listRequest);

                // parse the guid and save dup object
                foreach (var temp in objListResults.Objects)
                {
                    items.Add(temp.ObjectId);
                }
            }
            return items;
        }

        /// <summary>
        /// Fixes the param data if a value is missing.
        /// </summary>
        /// <param name="param">JobParams object from the UI.</param>
        /// <param name="cbUri">url of the cb site.</param>
        /// <returns>Returns the altered or the same param based on whether values were missing</returns>
        public JobParams fixParam(JobParams param, Uri cbUri)
        {
            // parse cbID and form page values if clients are set to send those values (through settings)
            string cbId = HttpUtility.ParseQueryString(cbUri.Query).Get("cbId");
            // Takes the last path segment as the page file name, e.g. "list.aspx"; GetBasePath
            // then strips it so basePath ends at the directory with its trailing slash.
            string customFilePath = cbUri.Segments[cbUri.Segments.Length - 1];
            string basePath = GetBasePath(cbUri, customFilePath);
            string customFilePath1 = HttpUtility.ParseQueryString(cbUri.Query).Get("page");

            if (String.IsNullOrEmpty(param.lurl)) param.lurl = string.Format("{0}{1}", basePath, customFilePath);
            else param.lurl = param.lurl.Contains("http://") || param.lurl.Contains("https://") ? param.lurl : string.Format("{0}{1}", basePath, param.lurl);
            if (String.IsNullOrEmpty(param.durl)) param.durl = string.Format("{0}{1}", basePath, customFilePath);
            else param.durl = param.durl.Contains("http://") || param.durl.Contains("https://") ? param.durl : string.Format("{0}{1}", basePath, param.durl);
            if (String.IsNullOrEmpty(param.aurl)) param.aurl = string.Format("{0}{1}", basePath, customFilePath);
            else param.aurl = param.aurl.Contains("http://") || param.aurl.Contains("https://") ? param.aurl : string.Format("{0}{1}", basePath, param.aurl);
            // An id already present in param wins over the cbId query value.
            param.id = string.IsNullOrEmpty(param.id) ? cbId : param.id;
            // A missing page query value gives page 1; otherwise the value is parsed with 1 passed
            // as the fallback argument.
            param.Page = string.IsNullOrEmpty(customFilePath1) ? 1 : NorleNia.ParseInteger(customFilePath1, 1);
            return param;
        }
        /// <summary>
        /// Builds the base URL from AbsoluteUri by removing the query text, then removing the given
        /// file name when the string ends with it under ordinal comparison.
        /// </summary>
        private string GetBasePath(Uri myUri, string custFilename)
        {
            var query = myUri.Query ?? string.Empty;

            var returnPath = myUri.AbsoluteUri;
            if (!string.IsNullOrEmpty(myUri.Query))
            {
                returnPath = returnPath.Replace(query, "");
            }
            if (!string.IsNullOrEmpty(custFilename) && returnPath.EndsWith(custFilename, StringComparison.Ordinal))
            {
                returnPath = returnPath.Substring(0, returnPath.Length - custFilename.Length);
            }
            return returnPath;
        }
        /// <summary>
        /// Shorthand for a field not reached through a parent; -1 for both parent values fails the
        /// &gt; 0 test in the full overload.
        /// </summary>
        public void AddField(int objectType, int fieldToSet, string value, ref CBKeyValuePairCollection fieldList)
        {
            AddField(objectType, fieldToSet, -1, -1, value, ref fieldList);
        }
        public void AddField(int objectType, int fieldToSet, int parentObjectType, int parentField, string value, ref CBKeyValuePairCollection fieldList)
        {
            // Adds nothing when either id is not positive or the value is empty or equals "null"
            // by NorleNia.StringsAreEqual, so blank form inputs never reach the field list.
            if (fieldToSet > 0 && objectType > 0 &&
                !String.IsNullOrEmpty(value) && !NorleNia.StringsAreEqual(value, "null"))
            {
                String id = string.Empty;
                // Both parent values must be positive to build the chained four-part field id;
                // otherwise the plain object-and-field id is used.
                if (parentObjectType > 0 && parentField > 0)
                { id = NorleNia.GetFieldId(parentObjectType, parentField, objectType, fieldToSet); }
                else
                { id = NorleNia.GetFieldId(objectType, fieldToSet); }
                fieldList.Add(id, value);
            }
        }

        public bool ValidDomain(string host)
        {
            // Allows the host only when some AllowedDomains entry's Domain equals it under string
            // ==, which is an exact, case-sensitive comparison.
            if (_settings.AllowedDomains.Find(i => i.Domain == host) == null) { return false; }
            return true;
        }

        // used for search results display
        public List<BasicObject> FilterListOfJobs(ref JobParams param)
        {
            // Runs the search only on the first request, when param has no ResultsId; the
            // result-set id and row count are written back to param so later page requests take
            // the else branch and page through the same set.
            int objectType = this._settings.Settings.ObjectType;
            Guid ResultId = Guid.Empty;
            int rowCount = 0;
            // if result is not filled it means no filter was applied on the object.
            if (String.IsNullOrEmpty(param.ResultsId))
            {
                var searchFields = this._settings.Settings.SearchFields;

                // begin search field section
                StoredQuery sq;
                SearchCondition tempSC;

                // All conditions must match, and only active objects are returned.
                sq = new StoredQuery()
                {
                    ObjectType = objectType,
                    LogicalOperator = LogicalOperator.All,
                    ActiveStatusFilter = ActiveObjects.Active,
                    Conditions = new List<SearchCondition>()
                };

                // The published filter with value "1" is always present; each optional filter is
                // added only when the request gives a value and the settings map it to a field id
                // above zero.
                List<Models.JobSearchFilter> searchFilters = new List<JobSearchFilter>();

                // add the published condition.  This is the only field we know for sure that's
                //  on all job object types
                searchFilters.Add(new JobSearchFilter()
                { ItemType = searchFields.PublishedField, SearchValue = "1" });

                if ((!String.IsNullOrEmpty(param.Location)) && searchFields.LocationField > 0)
                {
                    searchFilters.Add(new JobSearchFilter()
                    { ItemType = searchFields.LocationField, SearchValue = param.Location });
                }

                if ((!String.IsNullOrEmpty(param.Keywords)) && searchFields.KeywordsField > 0)
                {
                    searchFilters.Add(new JobSearchFilter()
                    { ItemType = searchFields.KeywordsField, SearchValue = param.Keywords });
                }

                if ((!String.IsNullOrEmpty(param.Category)) && searchFields.CategoryField > 0)
                {
                    searchFilters.Add(new JobSearchFilter()
                    { ItemType = searchFields.CategoryField, SearchValue = param.Category });
                }

                if ((!String.IsNullOrEmpty(param.JobType)) && searchFields.JobTypeField > 0)
                {
                    searchFilters.Add(new JobSearchFilter()
                    { ItemType = searchFields.JobTypeField, SearchValue = param.JobType });
                }

                if ((!String.IsNullOrEmpty(param.Industry)) && searchFields.IndustryField > 0)
                {
                    searchFilters.Add(new JobSearchFilter()
                    { ItemType = searchFields.IndustryField, SearchValue = param.Industry });
                }

                foreach (var x in searchFilters)
                {
                    // Each filter becomes a Contains condition on its field, with a one-step chain
                    // looking up that same field on the job object type.
                    tempSC = new SearchCondition()
                    {
                        LogicalOperator = LogicalOperator.All,
                        Operator = SearchOperatorType.Contains,
                        SearchValue = x.SearchValue,
                        Field = new SearchField()
                        {
                            ObjectType = objectType,
                            ItemType = x.ItemType,
                            Chain = new List<SearchChainItem>()
                                    { new SearchChainItem()
                                    {
                                      ObjectType = objectType,
                                      LookupFieldType = x.ItemType
                                    }
                                 }
                        }
                    };
                    sq.Conditions.Add(tempSC);
                }

                var queryResponse = _requestManager.RunStoredQueryByQuery(sq); // get result
                ResultId = queryResponse.resultSetId;
                // The response supplies both the result-set id and its row count, which the
                // partition step below may replace.
                rowCount = queryResponse.resultsCount;

                // filter results based off partition
                if (!string.IsNullOrEmpty(param.Database))
                {
                    // A Database value that parses to a positive partition id swaps in a
                    // partition-filtered result set, updates rowCount through the out parameter,
                    // and clears the unfiltered set.
                    int partitionId = NorleNia.ParseInteger(param.Database);
                    if (partitionId > 0)
                    {
                        Guid newResultId = this._requestManager.FilterResultsByPartition(ResultId, partitionId, out rowCount);
                        this._requestManager.ClearResultSet(ResultId); // remove the old query
                        ResultId = newResultId;
                    }
                }

                param.RowCount = rowCount;
                param.ResultsId = ResultId.ToString();
            }
            else
            {
                // Reuses the stored result set; the row count is taken from param as sent back by
                // the client and is not requeried.
                rowCount = param.RowCount;
                ResultId = NorleNia.ParseGuid(param.ResultsId);
            }
            // return the list of the filtered job list.
            return GetListOfJobs(ref param, ResultId, rowCount);
        }

        // The add field list for the list of jobs is the display fields
        private List<BasicObject> GetListOfJobs(ref JobParams param, Guid resultId, int rowCount)
        {
            // Result-set mode: no object id is passed.
            return GetListOfJobs(ref param, resultId, rowCount, Guid.Empty);
        }

        private List<BasicObject> GetListOfJobs(ref JobParams param, Guid objectId)
        {
            // Single-object mode: no result set and a row count of zero.
            return GetListOfJobs(ref param, Guid.Empty, 0, objectId);
        }

        /// <summary>
        /// Fetches a page from a result set or one object by id, always requesting only the
        /// configured display fields; returns an empty list when neither input is usable or the
        /// request returns null.
        /// </summary>
        private List<BasicObject> GetListOfJobs(ref JobParams param, Guid resultId, int rowCount, Guid objectId)
        {
            var rtn = new List<BasicObject>();
            int objectType = _settings.Settings.ObjectType;
            if ((resultId != Guid.Empty && rowCount > 0) || objectId != Guid.Empty)
            {
                var objList = new ObjectListRequest();
                if (resultId != Guid.Empty && rowCount > 0)
                {
                    // The start index is 1-based: page 3 with psize 10 gives (3-1)*10+1 = 21. If
                    // that passes the row count, it steps back one page at a time and lowers
                    // param.Page to match, so with 15 rows it becomes 11 and page 2.
                    int sIndex = param.Page > 1 ? (((param.Page - 1) * param.psize) + 1) : 1; // set start index
                    while (sIndex > rowCount)
                    {
                        sIndex -= param.psize;
                        param.Page -= 1;
                    }
                    objList = new ObjectListRequest()
                    {
                        ResultsId = resultId,
                        ObjectType = objectType,
                        StartIndex = sIndex,
                        PageSize = param.psize,
                        IncludeFieldInformation = true
                    };
                }
                // Checked after the result-set branch, so when both are given the by-id request
                // replaces the paged one.
                if (objectId != Guid.Empty)
                {
                    objList = new ObjectListRequest()
                    {
                        ObjectIds = new List<Guid>() { objectId },
                        ObjectType = objectType,
                        StartIndex = 1,
                        PageSize = 1,
                        IncludeFieldInformation = true
                    };
                }
                
                var fieldsToInclude = new List<int>();
                // add all display fields to the list
                foreach (var fld in _settings.DisplayFields)
                {
                    fieldsToInclude.Add(fld.ItemType);
                }

                objList.Fields = fieldsToInclude;
                var jobList = _requestManager.ObjectListRequest(objList);
                if (jobList != null)
                {
                    rtn = jobList.Objects;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Reads the secret from the GoogleRecaptchaSecretKey app setting and posts it with the
        /// user's token and client IP as form fields to the reCAPTCHA verification service, then
        /// deserializes the JSON reply into RecaptchaValidationResult.
        /// </summary>
        public RecaptchaValidationResult recaptchaValidate(string recaptchaResponse, string clientIp)
        {
            // validate the form field captchaResponse
            var secretKey = ConfigurationManager.AppSettings["GoogleRecaptchaSecretKey"];
            using (var webClient = new WebClient())
            {
                var values = new NameValueCollection();
                values["secret"] = secretKey;
                values["response"] = recaptchaResponse;
                values["remoteip"] = clientIp;

                var recaptchaResponseResult = webClient.UploadValues("https://www.google.com/recaptcha/api/siteverify", values);
                // The reply bytes are decoded with Encoding.Default before JSON parsing.
                var resultObject = JsonConvert.DeserializeObject<RecaptchaValidationResult>(System.Text.Encoding.Default.GetString(recaptchaResponseResult));
                return resultObject;
            }

        }
    }
}
