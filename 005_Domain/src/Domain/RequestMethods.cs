/*
 * Lists the server methods a request can name, grouped by prefix (Admin, Crm2, Crm, Get, Logout,
 * Plaid, Run, Set) and ordered alphabetically by ordinal comparison.
 */
namespace Domain
{
    /// <summary>
    /// Names of CB server methods; each value's name is the method name sent on the wire
    /// </summary>
    public enum RequestMethods
    {
        /// <summary>
        /// Values are implicit, 0 to 43 in declaration order, so inserting a member renumbers every
        /// later one.
        /// </summary>
        Admin_LogoutAllUsers,
        /// <summary>
        /// Crm2_ sorts before Crm_ because '2' precedes '_' ordinally.
        /// </summary>
        Crm2_FilterItemList,
        Crm_CheckIsValidSession,
        Crm_CompareWithQuickbooks,
        Crm_FilterResultsByPartition,
        Crm_GetAuthenticationKey,
        Crm_GetDeviceVerificationMethods,
        Crm_GetFirstTimeLoginSettings,
        Crm_GetIsSSOLoginEnabled,
        Crm_HasUpdatedPassword,
        Crm_Login,
        Crm_NotChangedPassword,
        Crm_ReportingSortResults,
        Crm_ReportingSortResultsMulti,
        Crm_SendDeviceVerificationCode,
        Crm_VerifyDevice,
        Crm_VerifyInitialPass,
        Get_GetLoggedInUserConnectionString,
        Get_GetOnlineBankingEnabled,
        Get_IManageUserTokenByCBUserId,
        Get_QuickbooksAccounts,
        Get_QuickbooksTaxCodes,
        Get_Recordset,
        Logout_Logout,
        Plaid_AcceptTransactionMatches,
        Plaid_ChangeTransactionsStatus,
        Plaid_GetAccountIdsByItem,
        Plaid_GetTransaction,
        Plaid_GetTransactionIdForObject,
        Plaid_GetTransactionIdsExist,
        Plaid_GetTransactions,
        Plaid_UnmatchPlaidTransactions,
        Run_MassPushQB_BillingCodes,
        Set_AddToQuickbooks,
        Set_InsertUpdateImanageUserToken,
        /// <summary>
        /// Sent exactly as written, so the name must match the server method's spelling.
        /// </summary>
        Set_LogPlaidRequset,
        Set_LogPlaidResponse,
        Set_MesaObjectInsertUpdate,
        Set_PlaidAccountConnect,
        Set_PlaidAccountDisconnect,
        Set_PlaidReconnectAccounts,
        Set_SaveObjectForOutlook,
        Set_SetServerSetting,
        /// <summary>
        /// Last member, with implicit value 43.
        /// </summary>
        Set_SetStripeSettings
    }
}
