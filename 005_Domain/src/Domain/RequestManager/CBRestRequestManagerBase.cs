/*
 * Wraps server operations for QuickBooks, Stripe settings, Plaid online banking, iManage, login,
 * device verification and item lists as positional API calls. Most methods follow the same path:
 * GetRequest builds a CBAPIRequest stamped with the current session id and SSO access token,
 * arguments are added in the exact order the server method reads them, Request sends it,
 * HandleResponse gets the response, and values are then read back by index and parsed through
 * NorleNiaBase helpers. Request throws in this class, so a derived class must override it to
 * supply the transport. All calls share the UserData state set by the constructor, Login or
 * SetUserDataWithSSOUserProfile and cleared by Logout, so a session must exist before non-login
 * calls carry one.
 */
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mesa;
using MesaUtilities;
using MesaUtilities.LicenseModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Integrations

        /// <summary>
        /// Sends the object type and id and returns the first response value as a QuickbooksResult,
        /// or null when that value is of another type.
        /// </summary>
        public QuickbooksResult QuickbooksCompare(int ObjectType, Guid ObjectId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_CompareWithQuickbooks.ToString()});
            request.Add(ObjectType);
            request.Add(ObjectId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as QuickbooksResult;
        }


        /// <summary>
        /// The QuickBooks id is optional: with an empty id the request carries two arguments, and
        /// with a non-empty id it carries three, so the server tells the cases apart by argument
        /// count.
        /// </summary>
        public QuickbooksResult QuickbooksAdd(int ObjectType, Guid ObjectId, string QuickbooksId = "")
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Set_AddToQuickbooks.ToString()});
            request.Add(ObjectType);
            request.Add(ObjectId);
            if (!String.IsNullOrEmpty(QuickbooksId))
            {
                request.Add(QuickbooksId);
            }

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response[0] as QuickbooksResult;
        }


        /// <summary>
        /// The classification is sent as the only argument, and the account list is read from
        /// response slot 0 as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] QuickbooksAccounts(qbClassification qb)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Get_QuickbooksAccounts.ToString()});
            request.Add(qb);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        public CBKeyValuePair[] QuickbooksTaxCodes()
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Get_QuickbooksTaxCodes.ToString()});

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Uses the Run request type and returns the Guid parsed from the first response value, for
        /// the mass push of billing codes from the given result set.
        /// </summary>
        public Guid MassPushQB_BillingCodes(Guid resultsId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Run_MassPushQB_BillingCodes.ToString(), RequestType = RequestType.Run});
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        #endregion Integrations

        #region Payment Gateway

        /// <summary>
        /// Sends the whole settings object as a single Set argument and returns nothing; the
        /// response is only passed to HandleResponse.
        /// </summary>
        public void SetStripeSettings(StripeSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {RequestType = RequestType.Set, MethodName = RequestMethods.Set_SetStripeSettings.ToString()});
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion Payment Gateway

        #region Online Banking (Plaid), 2020-06

        /// <summary>
        /// Uses the shorthand GetRequest overload, which makes a Get request, and passes false as
        /// the ParseBoolean fallback for the first response value.
        /// </summary>
        public bool GetOnlineBankingEnabled()
        {
            CBAPIRequest request = GetRequest(RequestMethods.Get_GetOnlineBankingEnabled.ToString());
            var response = Request(request);
            HandleResponse(response);
            var ret = NorleNiaBase.ParseBoolean(response.Get(0), false);
            return ret;
        }

        /// <summary>
        /// Returns the server's copy of the item from slot 0 rather than the argument, so callers
        /// should use the returned instance.
        /// </summary>
        public MesaUtilities.EntityFramework.PlaidItem PlaidAccountConnect(MesaUtilities.EntityFramework.PlaidItem item)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Set_PlaidAccountConnect.ToString(), RequestType = RequestType.Set});
            request.Add(item);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as MesaUtilities.EntityFramework.PlaidItem;
        }

        /// <summary>
        /// Logs the outgoing request body under the request link Guid so it can be paired with the
        /// matching response logged by LogPlaidResponse.
        /// </summary>
        public void LogPlaidRequest(Guid requestlink, string requestContent)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = RequestMethods.Set_LogPlaidRequset.ToString(), RequestType = RequestType.Set });
            request.Add(requestlink);
            request.Add(requestContent);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The arguments are added as requestId, content, isError, then requestlink, which differs
        /// from the parameter order; the server reads them by position, so this sequence must be
        /// kept.
        /// </summary>
        public void LogPlaidResponse(string requestId, string responseContent, Guid requestlink, bool isError = true)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = RequestMethods.Set_LogPlaidResponse.ToString(), RequestType = RequestType.Set });
            request.Add(requestId);
            request.Add(responseContent);
            request.Add(isError);
            request.Add(requestlink);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Same shape as PlaidAccountConnect but calls the reconnect method, again returning the
        /// item from response slot 0.
        /// </summary>
        public MesaUtilities.EntityFramework.PlaidItem PlaidReconnectAccounts(MesaUtilities.EntityFramework.PlaidItem item)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = RequestMethods.Set_PlaidReconnectAccounts.ToString(), RequestType = RequestType.Set });
            request.Add(item);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as MesaUtilities.EntityFramework.PlaidItem;
        }

        /// <summary>
        /// Identifies the account by its integer id and sends it as a Set request.
        /// </summary>
        public void DisconnectPlaidAccount(int accountId)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Set_PlaidAccountDisconnect.ToString(), RequestType.Set);
            request.Add(accountId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Looks up the Plaid transaction id linked to an object and returns slot 0 parsed as a
        /// string.
        /// </summary>
        public string Plaid_GetTransactionIdForObject(Guid objectId)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_GetTransactionIdForObject.ToString());
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response.Get(0), false);
        }

        /// <summary>
        /// Thirteen arguments are added in parameter order, nullable ones included, so the server
        /// always receives a fixed-length argument list; pageSize 300 and pageNumber 1 are the
        /// defaults when the caller gives none.
        /// </summary>
        public PlaidTransactionModel GetPlaidTransaction(string plaidTransactionId, bool includeMatches, bool includeNonMatches = false, string searchText = "",
            int? TransactionType = null, Guid? billableObjectId = null, DateTime? startDate = null, DateTime? endDate = null,
            string sortField = "", string sortDir = "", int pageSize = 300, int pageNumber = 1, bool findCbTransactions = false)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_GetTransaction.ToString());
            request.Add(plaidTransactionId);
            request.Add(includeMatches);
            request.Add(includeNonMatches);
            request.Add(searchText);
            request.Add(TransactionType);
            request.Add(billableObjectId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(sortField);
            request.Add(sortDir);
            request.Add(pageSize);
            request.Add(pageNumber);
            request.Add(findCbTransactions);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PlaidTransactionModel;
        }

        /// <summary>
        /// Nine arguments go out in parameter order with a default page of 500 rows.
        /// </summary>
        public List<PlaidTransactionModel> GetPlaidTransactions(int? cbAccountId, string plaidTransactionId, string sortField = "", string sortDir = "",
            CBPlaidTranStatusType statusType = CBPlaidTranStatusType.None, bool includeMatches = false, bool includeNonMatches = false, int pageSize = 500, int pageNumber = 1)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_GetTransactions.ToString());
            request.Add(cbAccountId);
            request.Add(plaidTransactionId);
            request.Add(sortField);
            request.Add(sortDir);
            request.Add(statusType);
            request.Add(includeMatches);
            request.Add(includeNonMatches);
            request.Add(pageSize);
            request.Add(pageNumber);

            var response = Request(request);
            HandleResponse(response);

            // When the server returns no array, an empty list is returned instead of null, so
            // callers can enumerate the result without a null check.
            var transactionModels = response.GetArray<PlaidTransactionModel>(0);
            if (transactionModels == null)
            {
                return new List<PlaidTransactionModel>();
            }

            return transactionModels.ToList();
        }

        /// <summary>
        /// Returns the integer account ids for a Plaid item id straight from response slot 0, with
        /// no null replacement.
        /// </summary>
        public int[] GetPlaidAccountIdsByItem(string itemId)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_GetAccountIdsByItem.ToString());
            request.Add(itemId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<int>(0);
        }

        /// <summary>
        /// The whole id array is sent as one argument; a missing or zero-length result becomes a
        /// new empty list.
        /// </summary>
        public List<PlaidTransactionExistsModel> PlaidTransactionIdsExist(string[] transactionIds)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_GetTransactionIdsExist.ToString());
            request.Add(transactionIds);

            var response = Request(request);
            HandleResponse(response);

            PlaidTransactionExistsModel[] exists = response.GetArray<PlaidTransactionExistsModel>(0);

            if (exists == null || exists.Length == 0)
            {
                return new List<PlaidTransactionExistsModel>();
            }

            return exists.ToList();
        }

        /// <summary>
        /// Wraps the single match in a one-element list so both entry points share
        /// AcceptPlaidTransactionMatches and one server method.
        /// </summary>
        public bool AcceptPlaidTransactionMatch(PlaidMatchModel transactionToMatch, bool onlyValidate = false)
        {
            List<PlaidMatchModel> temp = new List<PlaidMatchModel>();
            temp.Add(transactionToMatch);
            return AcceptPlaidTransactionMatches(temp, onlyValidate);
        }

        /// <summary>
        /// Sends the matches as an array plus the onlyValidate flag; the boolean in slot 0 is
        /// parsed with false as the fallback.
        /// </summary>
        public bool AcceptPlaidTransactionMatches(List<PlaidMatchModel> transactionsToMatch, bool onlyValidate = false)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_AcceptTransactionMatches.ToString(), RequestType.Set);
            request.Add(transactionsToMatch.ToArray());
            request.Add(onlyValidate);

            var response = Request(request);
            HandleResponse(response);

            var ret = NorleNiaBase.ParseBoolean(response.Get(0), false);
            return ret;
        }

        /// <summary>
        /// Sends all ids in one request, returning the server's boolean from slot 0 with false as
        /// the fallback.
        /// </summary>
        public bool UnmatchPlaidTransaction(string[] plaidTransactionIds)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_UnmatchPlaidTransactions.ToString(), RequestType.Set);
            request.Add(plaidTransactionIds);

            var response = Request(request);
            HandleResponse(response);

            var ret = NorleNiaBase.ParseBoolean(response.Get(0), false);
            return ret;
        }

        public bool ChangePlaidTransactionsStatus(string[] plaidTransactionIds, CBPlaidTransactionNewStatus transactionNewStatus)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Plaid_ChangeTransactionsStatus.ToString(), RequestType.Set);
            request.Add(plaidTransactionIds);
            // The status enum is cast to int before sending, so the server receives its numeric
            // value.
            request.Add((int)transactionNewStatus);

            var response = Request(request);
            HandleResponse(response);

            var ret = NorleNiaBase.ParseBoolean(response.Get(0), false);
            return ret;
        }

        #endregion Online Banking (Plaid), 2020-06

        #region iManage

        /// <summary>
        /// Stores the mapping through the generic server-setting method under the fixed key
        /// "iManage_CB_Fields", so the key must match wherever that setting is read.
        /// </summary>
        public void SaveIManageMapping(string imanageFields)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {RequestType = RequestType.Set, MethodName = RequestMethods.Set_SetServerSetting.ToString()});
            request.Add("iManage_CB_Fields");
            request.Add(imanageFields);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// No arguments are added; the server resolves the token from the session on the request,
        /// and slot 0 is returned as the token model or null.
        /// </summary>
        public IManageUserTokenModel GetImanageUserTokenByCBUserId()
        {
            CBAPIRequest request = GetRequest(RequestMethods.Get_IManageUserTokenByCBUserId.ToString(), RequestType.Get);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as IManageUserTokenModel;
        }

        /// <summary>
        /// The token, refresh token and expiry are sent in that order as a Set request.
        /// </summary>
        public void InsertUpdateImanageUserToken(string token, string refreshToken, DateTime tokenExpiration)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {RequestType = RequestType.Set, MethodName = RequestMethods.Set_InsertUpdateImanageUserToken.ToString()});
            request.Add(token);
            request.Add(refreshToken);
            request.Add(tokenExpiration);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion iManage

        #region Initial methods

        /// <summary>
        /// The private setter keeps UserData changes inside this class: the constructor, Login and
        /// SetUserDataWithSSOUserProfile replace it, and Logout clears its session fields.
        /// </summary>
        public UserData UserData { get; private set; }

        /// <summary>
        /// Builds UserData from the SSO profile, keeping the profile so AuthToken can read its
        /// access token on later requests.
        /// </summary>
        public void SetUserDataWithSSOUserProfile(SSOUserProfile userProfile)
        {
            UserData = new UserData
            {
                UserId = userProfile.CBUserID,
                UserName = userProfile.UserName,
                DisplayName = userProfile.DisplayName,
                EmailAddress = userProfile.Email,
                SessionId = userProfile.CBSessionID,
                SSOUserProfile = userProfile
            };

            // The display name copied from the profile is overwritten by the per-user registry
            // value read with the CB user id as key.
            UserData.DisplayName = GetServerRegistryValue(RegistryKeys.UserSettings, RegistrySubkeys.DisplayName, userProfile.CBUserID.ToString());

            // When the registry has no display name, a field value for the user is read instead,
            // so the result may be empty only if both sources are empty.
            if (String.IsNullOrEmpty(UserData.DisplayName))
            {
                UserData.DisplayName = NorleNiaBase.ParseString(GetFieldValue(userProfile.CBUserID, 1, 1026), false);
            }

            // Runs after UserData is set, so any request it makes carries the SSO session id and
            // token.
            SetCulture();
        }

        /// <summary>
        /// Yields Guid.Empty while no UserData exists, which is also the session id GetRequest
        /// sends in that state.
        /// </summary>
        private Guid _sessionId
        {
            get
            {
                return UserData != null ? UserData.SessionId : Guid.Empty;
            }
        }

        /// <summary>
        /// Password logins build UserData without an SSO profile, so for them this returns an empty
        /// string and requests carry no access token.
        /// </summary>
        private string AuthToken
        {
            get
            {
                if (UserData == null || UserData.SSOUserProfile == null) return String.Empty;

                return UserData.SSOUserProfile.AccessToken;
            }
        }

        // the secret shared with the server for the web admin login, from the LegacyLoginSecret app setting; sent as its SHA1 hash
        private static readonly string LEGACY_LOGIN_SECRET = NorleNiaBase.GetSafeAppSetting("LegacyLoginSecret");
        /// <summary>
        /// Holds the hashed secret for this instance once computed.
        /// </summary>
        private string _encryptedLegacyLoginSecret;

        /// <summary>
        /// Hashes the app setting lazily on first read and keeps the result; if the hash comes back
        /// empty it is computed again on the next read.
        /// </summary>
        public string EncryptedLegacyLoginSecret
        {
            get
            {
                if (String.IsNullOrEmpty(_encryptedLegacyLoginSecret))
                {
                    _encryptedLegacyLoginSecret = NorleNiaBase.EncryptSHA1(LEGACY_LOGIN_SECRET);
                }
                return _encryptedLegacyLoginSecret;
            }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// The given UserData may be null, in which case requests go out with Guid.Empty as session
        /// and an empty token until a login runs.
        /// </summary>
        public CBRestRequestManagerBase(UserData userData)
        {
            UserData = userData;
        }

        #endregion

        #region Method-level Properties

        /// <summary>
        /// Sent as the app key by the browser-based Login overloads.
        /// </summary>
        private string _applicationKey = "WebApp";
        /// <summary>
        /// Sent with every Login request as the application version.
        /// </summary>
        private string _applicationVersion = "1.0";

        #endregion


        #region IRequestManager methods
        /// <summary>
        /// Every public call funnels through this method; the base version throws
        /// NotImplementedException, so only a derived class that overrides it can talk to the
        /// server.
        /// </summary>
        public virtual CBAPIResponse Request(CBAPIRequest request)
        {
            throw new NotImplementedException("Request method must be overriden in the derived class.");
        }

        /// <summary>
        /// Shorthand for a Get request whose arguments are added in array order.
        /// </summary>
        private CBAPIResponse Request(string methodName, params object[] parameters)
        {
            return Request(methodName, RequestType.Get, parameters);
        }

        /// <summary>
        /// Builds the request, adds each parameter in array order, sends it and runs HandleResponse
        /// before returning the response.
        /// </summary>
        private CBAPIResponse Request(string methodName, RequestType requestType, params object[] parameters)
        {
            CBAPIRequest request = GetRequest(methodName, requestType);
            foreach (object param in parameters)
            {
                request.Add(param);
            }
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response;
        }

        /// <summary>
        /// Defaults the request type to Get.
        /// </summary>
        protected CBAPIRequest GetRequest(string methodName)
        {
            return GetRequest(new RequestMethod(methodName, RequestType.Get));
        }

        protected CBAPIRequest GetRequest(string methodName, RequestType requestType)
        {
            return GetRequest(new RequestMethod(methodName, requestType));
        }

        /// <summary>
        /// A null method yields a null request.
        /// </summary>
        protected CBAPIRequest GetRequest(RequestMethod method)
        {
            if (method == null)
                return null;

            Guid sessionId = Guid.Empty;
            string authToken = string.Empty;
            // Login-type requests go out with Guid.Empty and an empty token, so the pre-session
            // calls (login, authentication key, device verification, password checks) work without
            // a session; every other type, Logout included, carries the current session id and
            // access token.
            if (method.RequestType != RequestType.Login)
            {
                sessionId = _sessionId;
                authToken = AuthToken;
            }

            return new CBAPIRequest(sessionId, method, authToken);
        }
        #endregion

        #region IDomainManager methods
        /// <summary>
        /// Sends an empty auth key, unlike WebAdminLogin, and no device id.
        /// </summary>
        public Guid Login(string userName, string password, string appKey, string appLabel, out Guid userId)
        {
            string authKey = String.Empty;
            return Login(userName, password, Guid.Empty, appKey, appLabel, out userId, authKey);
        }
        /// <summary>
        /// Passes Guid.Empty as the device id and forwards to the device-aware browser overload.
        /// </summary>
        public Guid Login(string userName, string password, string browser, bool isMobile, out Guid userId)
        {
            return Login(userName, password, Guid.Empty, browser, isMobile, out userId);
        }

        /// <summary>
        /// Builds the app label from the browser and always uses the "WebApp" key from
        /// _applicationKey.
        /// </summary>
        public Guid Login(string userName, string password, Guid userDeviceId, string browser, bool isMobile, out Guid userId)
        {
            string appLabel = GetApplicationNameForLogin(browser, isMobile);

            return Login(userName, password, userDeviceId, _applicationKey, appLabel, out userId);
        }

        /// <summary>
        /// Same as a plain login except the auth key is the SHA1 hash of the legacy login secret,
        /// which the server can use to tell web admin logins apart.
        /// </summary>
        public Guid WebAdminLogin(string userName, string password, string appKey, string appLabel, out Guid userId)
        {
            string authKey = EncryptedLegacyLoginSecret;
            return Login(userName, password, Guid.Empty, appKey, appLabel, out userId, authKey);
        }

        /// <summary>
        /// The password is SHA1-hashed before sending and an empty or null password is sent as an
        /// empty string; the seven arguments must stay in this order because the server reads them
        /// by position.
        /// </summary>
        public Guid Login(string userName, string password, Guid userDeviceId, string appKey, string appLabel, out Guid userId, string authKey = "")
        {
            string encryptedPassword = String.Empty;
            if (!String.IsNullOrEmpty(password))
            {
                encryptedPassword = password.EncryptSHA1();
            }

            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_Login.ToString(), RequestType = RequestType.Login});
            request.Add(userName);
            request.Add(encryptedPassword);
            request.Add(appKey);
            request.Add(appLabel);
            request.Add(_applicationVersion);
            request.Add(userDeviceId);
            request.Add(authKey);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            object param;
            // The response holds session id, user id, display name and email in slots 0 to 3.
            param = response[0];
            Guid msessionId = NorleNiaBase.ParseGuid(param);
            param = response[1];
            userId = NorleNiaBase.ParseGuid(param);
            param = response[2];
            string displayName = NorleNiaBase.ParseString(param, false);
            param = response[3];
            string emailAddress = NorleNiaBase.ParseString(param, false);
            // Replaces UserData as a whole, so any earlier SSO profile is dropped and AuthToken
            // becomes empty after a password login.
            this.UserData = new UserData
            {
                SessionId = msessionId,
                UserId = userId,
                UserName = userName,
                DisplayName = displayName,
                EmailAddress = emailAddress
            };
            // Runs after the new UserData is in place, so the culture setting is read with the new
            // session.
            SetCulture();
            return msessionId;
        }

        // Created this method so UI code can make sure consistent application label is sent to API
        private string GetApplicationNameForLogin(string browser, bool isMobile = false)
        {
            // For example browser "Chrome" with isMobile true gives "Torlaro for Web - Chrome
            // (mobile)", with isMobile false "Torlaro for Web - Chrome", and an empty browser
            // gives "Torlaro for Web" whatever isMobile is.
            string appLabel = string.Empty;

            if (!String.IsNullOrEmpty(browser))
            {
                if (isMobile)
                {
                    appLabel = String.Format("Torlaro for Web - {0} (mobile)", browser);
                }
                else
                {
                    appLabel = String.Format("Torlaro for Web - {0}", browser);
                }
            }
            else
            {
                appLabel = "Torlaro for Web";
            }
            return appLabel;
        }

        /// <summary>
        /// Reads the default culture server setting and falls back to "en-US" when it is empty.
        /// </summary>
        public void SetCulture()
        {
            var cultureName = GetServerSetting("Culture_DefaultCulture");
            if (string.IsNullOrEmpty(cultureName)) cultureName = "en-US";
            // DefaultThreadCurrentCulture is process-wide and applies to threads that have not set
            // their own culture, so every user of this process shares it; an unknown culture name
            // makes the CultureInfo constructor throw.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo(cultureName);
        }

        /// <summary>
        /// Forwards an empty server name.
        /// </summary>
        public string GetAuthenticationKey(out string errorMessage)
        {
            return GetAuthenticationKey(string.Empty, out errorMessage);
        }

        /// <summary>
        /// Sent as a Login-type request, so no session is needed; slot 0 holds the key and slot 1
        /// the server's error message.
        /// </summary>
        public string GetAuthenticationKey(string cbServerName, out string errorMessage)
        {
            errorMessage = string.Empty;
            var request = GetRequest(RequestMethods.Crm_GetAuthenticationKey.ToString(), RequestType.Login);
            request.Add(cbServerName);
            var response = Request(request);
            HandleResponse(response);

            object param = response[0];
            var authKey = NorleNiaBase.ParseString(param, false);
            param = response[1];
            errorMessage = NorleNiaBase.ParseString(param, false);
            return authKey;
        }

        /// <summary>
        /// Passes true as the ParseBoolean fallback, while the other boolean reads here pass false.
        /// </summary>
        public bool GetIsSSOLoginEnabled()
        {
            var request = GetRequest(RequestMethods.Crm_GetIsSSOLoginEnabled.ToString(), RequestType.Login);
            var response = Request(request);
            HandleResponse(response);

            object param = response[0];
            return NorleNiaBase.ParseBoolean(param, true);
        }

        /// <summary>
        /// Each public overload fills either the verification code or the user settings and passes
        /// null for the other.
        /// </summary>
        public DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, bool rememberDevice)
        {
            return VerifyDevice(userDeviceId, verificationCode, null, rememberDevice);
        }

        public DeviceVerificationResults VerifyDevice(Guid userDeviceId, CBKeyValuePairCollection userSettings, bool rememberDevice)
        {
            return VerifyDevice(userDeviceId, null, userSettings, rememberDevice);
        }

        /// <summary>
        /// All four arguments are always sent, nulls included, so the argument positions stay
        /// fixed; slot 0 is parsed into the result enum, falling back to its default value.
        /// </summary>
        private DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, CBKeyValuePairCollection userSettings, bool rememberDevice)
        {
            var request = GetRequest(RequestMethods.Crm_VerifyDevice.ToString(), RequestType.Login);
            request.Add(userDeviceId);
            request.Add(verificationCode);
            request.Add(userSettings);
            request.Add(rememberDevice);

            var response = Request(request);
            HandleResponse(response);

            object param = response[0];
            return NorleNiaBase.ParseEnumerator<DeviceVerificationResults>(param, default(DeviceVerificationResults));
        }

        /// <summary>
        /// Asks the server to send a code to the device by the chosen method; nothing is returned.
        /// </summary>
        public void SendDeviceVerificationCode(Guid userDeviceId, DeviceVerificationMethodTypes deviceVerificationMethodType)
        {
            var request = GetRequest(RequestMethods.Crm_SendDeviceVerificationCode.ToString(), RequestType.Login);
            request.Add(userDeviceId);
            request.Add(deviceVerificationMethodType);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the available verification methods for the device from slot 0.
        /// </summary>
        public DeviceVerificationMethod[] GetDeviceVerificationMethods(Guid userDeviceId)
        {
            var request = GetRequest(RequestMethods.Crm_GetDeviceVerificationMethods.ToString(), RequestType.Login);
            request.Add(userDeviceId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<DeviceVerificationMethod>(0);
        }

        /// <summary>
        /// Sent before a session exists, so the user is identified by the id argument alone.
        /// </summary>
        public bool NotChangedPass(Guid userId)
        {
            var request = GetRequest(RequestMethods.Crm_NotChangedPassword.ToString(), RequestType.Login);
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);

            object param = response[0];
            return NorleNiaBase.ParseBoolean(param, false);
        }

        public void HasUpdatedPassword(Guid userId)
        {
            var request = GetRequest(RequestMethods.Crm_HasUpdatedPassword.ToString(), RequestType.Login);
            request.Add(userId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Hashes the password the same way Login does before sending, so the server compares
        /// hashes; an empty password is sent as an empty string.
        /// </summary>
        public bool VerifyInitialPass(Guid userId, string pass)
        {
            var request = GetRequest(RequestMethods.Crm_VerifyInitialPass.ToString(), RequestType.Login);

            string encPass = String.Empty;
            if (!String.IsNullOrEmpty(pass))
            {
                encPass = pass.EncryptSHA1();
            }

            request.Add(userId);
            request.Add(encPass);

            var response = Request(request);
            HandleResponse(response);

            object param = response[0];
            return NorleNiaBase.ParseBoolean(param, false);
        }

        /// <summary>
        /// Returns the settings array for the device from slot 0 as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] GetFirstTimeLoginSettings(Guid userDeviceId)
        {
            CBAPIRequest request = GetRequest(RequestMethods.Crm_GetFirstTimeLoginSettings.ToString(), RequestType.Login);
            request.Add(userDeviceId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Does nothing when there is no session; a non-empty _sessionId also means UserData is not
        /// null, so the later assignments cannot fail on it.
        /// </summary>
        public void Logout()
        {
            if (_sessionId != Guid.Empty)
            {
                CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Logout_Logout.ToString(), RequestType = RequestType.Logout});

                // The response is not passed to HandleResponse, and the local session is cleared
                // afterwards.
                Request(request);

                // Clearing the profile as well as the session makes later requests go out with an
                // empty token too.
                UserData.SessionId = Guid.Empty;
                UserData.SSOUserProfile = null;
            }
        }

        public void Admin_LogoutAllUsers()
        {
            // Uses the Admin request type, which carries the current session and token, and
            // ignores the response.
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Admin_LogoutAllUsers.ToString(), RequestType = RequestType.Admin});

            Request(request);
        }

        /// <summary>
        /// Returns slot 0 parsed as a string.
        /// </summary>
        public string GetLoggedInUserConnectionString()
        {
            CBAPIRequest request = GetRequest(RequestMethods.Get_GetLoggedInUserConnectionString.ToString());

            var response = Request(request);
            HandleResponse(response);

            object param = response.Get(0);
            return NorleNiaBase.ParseString(param, false);
        }

        public FilterResult FilterItemList(int objectType, int fieldToSearch, string searchValue, int offset = 0)
        {
            // Builds a one-condition stored query: the chosen lookup field of the object type must
            // contain the search value, with a single-step chain on that same field.
            StoredQuery query = new StoredQuery {ObjectType = objectType,Conditions = new List<SearchCondition>()
            {
                new SearchCondition {Operator = SearchOperatorType.Contains, SearchValue = searchValue,Field = new SearchField{FieldType = FieldType.ItemFindName,ObjectType = objectType,
                        ItemType = fieldToSearch,Chain = new List<SearchChainItem>{new SearchChainItem{ObjectType = objectType,LookupFieldType = fieldToSearch}}}},
            }};

            var response = this.RunStoredQueryByQuery(query, offset);

            FilterResult ret = new FilterResult();
            // With no response or zero results the default FilterResult is returned unchanged.
            if (response != null && response.resultsCount > 0)
            {
                ret.ResultsId = response.resultSetId;
                ret.RowCount = response.resultsCount;
            }

            return ret;
        }

        /// <summary>
        /// These overloads fill the ids they do not take with -1 and parentId with Guid.Empty
        /// before calling the full overload.
        /// </summary>
        public FilterResult FilterItemList(int objectType)
        {
            return FilterItemList(objectType, -1, -1, Guid.Empty, -1, -1);
        }

        public FilterResult FilterItemList(int objectType, int customViewId)
        {
            return FilterItemList(objectType, customViewId, -1, Guid.Empty, -1, -1);
        }

        public FilterResult FilterItemList(int objectType, int subType, Guid parentId)
        {
            return FilterItemList(objectType, -1, -1, parentId, subType, -1);
        }

        public FilterResult FilterItemList(int objectType, Guid parentId)
        {
            return FilterItemList(objectType, -1, -1, parentId, -1, -1);
        }

        public FilterResult FilterItemList(int objectType, int customViewId, int gridId, Guid parentId, int subType = -1, int activeStatus = -1,
            bool? fromLinked = null, int queryId = -1, string searchQuery = "", bool limitResults = false, int offset = 0)
        {
            // Arguments are sent in server order, not parameter order: parentId precedes gridId
            // and a constant true is inserted fifth, so reordering breaks the call.
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm2_FilterItemList.ToString()});
            request.Add(objectType);
            request.Add(customViewId);
            request.Add(parentId);
            request.Add(gridId);
            request.Add(true);
            request.Add(activeStatus);
            request.Add(fromLinked);
            request.Add(subType);
            request.Add(queryId);
            request.Add(searchQuery);
            request.Add(limitResults);
            request.Add(offset);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 is the result set id and slot 1 the row count, which becomes -1 when it
            // cannot be parsed.
            FilterResult ret = new FilterResult
            {
                ResultsId = NorleNiaBase.ParseGuid(response[0]),
                RowCount = NorleNiaBase.ParseInteger(response[1], -1)
            };

            // WasLimited is read only when the server returned a third value.
            if (response.Count > 2)
            {
                ret.WasLimited = NorleNiaBase.ParseBoolean(response[2], false);
            }

            return ret;
        }

        /// <summary>
        /// Sorts a stored result set on the server by one field; nothing is returned.
        /// </summary>
        public void SortItemList(Guid resultsId, int objectType, string sortFieldId, SortDirection sortDirection, bool skipActivityFormat = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_ReportingSortResults.ToString(), RequestType = RequestType.Set});
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(sortFieldId);
            request.Add(sortDirection);
            request.Add(skipActivityFormat);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// recordsetID goes out as an argument and is overwritten with the id from slot 0, so
        /// callers can page the same set on later calls; rowCount is only written, never sent.
        /// </summary>
        public DataSet Get_Recordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize,
            ref int rowCount, Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2, DateTime startDate, DateTime endDate,
            int activeStatus, string sortByArgs, string sortOrderArgs)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Get_Recordset.ToString()});
            request.Add(objectID);
            request.Add(objectType);
            request.Add(itemList);
            request.Add(recordsetID);
            request.Add(startRow);
            request.Add(pageSize);
            request.Add(relatedTo);
            request.Add(parentChain);
            request.Add(fromLinked);
            request.Add(filterID);
            request.Add(filterID2);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(activeStatus);
            request.Add(sortByArgs);
            request.Add(sortOrderArgs);

            var response = Request(request);
            HandleResponse(response);

            recordsetID = NorleNiaBase.ParseGuid(response[0]);

            var ret = new DataSet();
            // Slot 1 is XML that is converted to the returned DataSet, replacing the empty one
            // created above.
            ret = response.Get(1).ToString().XmlToDataSet();

            // The row count falls back to 0 here, unlike the -1 used by FilterItemList.
            rowCount = NorleNiaBase.ParseInteger(response[2], 0);

            return ret;
        }

        /// <summary>
        /// Sends all sort fields and directions as one key/value collection.
        /// </summary>
        public void SortItemListMulti(Guid resultsId, int objectType, CBKeyValuePairCollection sortByAndOrderArgs)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_ReportingSortResultsMulti.ToString(), RequestType = RequestType.Set});
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(sortByAndOrderArgs);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the Guid in slot 0 after the insert or update.
        /// </summary>
        public Guid MesaObjectInsertUpdate(int mesaObjType, string mesaObjName, Guid currUserId, Guid mesaObjId, int subType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Set_MesaObjectInsertUpdate.ToString(), RequestType = RequestType.Set});
            request.Add(mesaObjType);
            request.Add(mesaObjName);
            request.Add(currUserId);
            request.Add(mesaObjId);
            request.Add(subType);

            var response = Request(request);

            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sends the changes as an XML string and returns slot 0 as a string.
        /// </summary>
        public string Set_SaveObjectForOutlook(Guid objectId, int objectType, string dsChangesXML)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Set_SaveObjectForOutlook.ToString(), RequestType = RequestType.Set});
            request.Add(objectId);
            request.Add(objectType);
            request.Add(dsChangesXML);

            var response = Request(request);

            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// The request carries the current session as usual and the session to check as its
        /// argument.
        /// </summary>
        public bool CheckIsValidSession(Guid sessionId)
        {
            var request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_CheckIsValidSession.ToString(), RequestType = RequestType.Get});
            request.Add(sessionId);
            var response = Request(request);

            HandleResponse(response);
            return NorleNiaBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Slot 0 holds the id of the partitioned result set and slot 1 its row count, written to
        /// rowCount with -1 when it cannot be parsed.
        /// </summary>
        public Guid FilterResultsByPartition(Guid searchId, int partition, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod {MethodName = RequestMethods.Crm_FilterResultsByPartition.ToString()});
            request.Add(searchId);
            request.Add(partition);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            object param = response[0];
            Guid results = NorleNiaBase.ParseGuid(param);
            param = response[1];
            rowCount = NorleNiaBase.ParseInteger(param, -1);

            return results;
        }

        #endregion

    }
}
